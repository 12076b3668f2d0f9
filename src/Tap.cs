/*
 * Handles tap-count gameplay. Each tap from the attached TapGesture increments a counter, and
 * reaching tapCount completes the object. A scale pulse is shown on completion, or on every tap
 * when enabled. The gesture handler is attached while enabled and removed when disabled.
 */
using UnityEngine;
using TouchScript.Gestures;

public class Tap : Gameplay {

	#region enumerations
	#endregion
	
	#region variables
	[Header("Tap")]
	[Range(1, 5)]
	public int tapCount = 1;
	public bool isFeedbackOnEveryTap;
	private int tapCountCurrent;
	#endregion

	public override void onPlay() {
		if(isFastForward) {
			Complete();
		}
		else {
			// With more than one tap required, the base completion feedback is turned off.
			if(1 < tapCount) {
				feedbackMode = FeedbackMode.NoFeedback;
			}
		}
	}
	public virtual void OnTapped(object obj, System.EventArgs e) {
		tapCountCurrent += 1;
		// Equality means taps after completion do not complete again until ResetState clears the
		// count. With tapCount 3, taps one and two only give feedback, and tap three completes.
		bool isComplete = tapCountCurrent == tapCount;
		if(isFeedbackOnEveryTap || isComplete) {
			var feedback = null != feedbackObject ? feedbackObject : gameObject;
			StandardAnimations.DoScale(feedback);
		}
		if(isComplete) {
			Complete();
		}
		else {
			if(isFeedbackOnEveryTap) {
				Sound.Instance.Play(completeSound);
			}
		}
	}
	
	public override void ResetState () {
		base.ResetState ();
		tapCountCurrent = 0;
	}

	#region unity functions
	/// <summary>
	/// Detaching here pairs with OnEnable, so toggling the object never stacks duplicate handlers.
	/// </summary>
	protected new void OnDisable() {
		base.OnDisable();
		GetComponent<TapGesture>().Tapped -= OnTapped;
	}
	protected new void OnEnable() {
		base.OnEnable();
		GetComponent<TapGesture>().Tapped += OnTapped;
	}
	#endregion
}
