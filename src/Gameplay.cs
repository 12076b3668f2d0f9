using UnityEngine;

/// <summary>
/// Base of every gameplay. Play starts it, Complete finishes it with sound and feedback pulse
/// (both skipped on fast forward) and then sends the callback.
/// </summary>
public class Gameplay : MonoBehaviour, IAct
{
	#region enumerations
	public enum Status
	{
		NotStart,
		InProcess,
		Complete
	}
	public enum FeedbackMode
	{
		Feedback,
		NoFeedback
	}
	#endregion

	#region variables
	[Header("Gameplay")]
	public GameObject feedbackObject;       // пульсирует при завершении, иначе сам объект
	public AudioClip completeSound;

	public Status GameplayStatus { get; protected set; }
	protected FeedbackMode feedbackMode;
	protected bool isPlayComplete = true;
	protected bool isFastForward;
	// Hint path of a swipe; a gameplay without a path (ArrowFrom == ArrowTo) hints with the pulse.
	protected Vector2 ArrowFrom;
	protected Vector2 ArrowTo;

	private string callbackObject;
	private string callbackFunction;
	#endregion

	#region IAct
	public virtual void ResetState()
	{
		GameplayStatus = Status.NotStart;
	}
	public void Pause()
	{
	}
	public void Play(string callbackObject, string callbackFunction, bool fastForward)
	{
		this.callbackObject = callbackObject;
		this.callbackFunction = callbackFunction;
		isFastForward = fastForward;
		GameplayStatus = Status.InProcess;
		onPlay();
		// Fast forward passes every gameplay, also those without a fast-forward path of their own.
		if (isFastForward && Status.InProcess == GameplayStatus)
		{
			Complete();
		}
	}
	public void Play()
	{
		Play(null, null, false);
	}
	public string GetName()
	{
		return name;
	}
	#endregion

	public virtual void onPlay()
	{
	}
	public virtual void onComplete()
	{
	}

	/// <summary>
	/// The status is set before the callback, because the callback's receiver may read it.
	/// </summary>
	public void Complete()
	{
		GameplayStatus = Status.Complete;
		onComplete();
		if (!isFastForward)
		{
			if (isPlayComplete && null != completeSound)
			{
				Sound.Instance.Play(completeSound);
			}
			if (FeedbackMode.NoFeedback != feedbackMode)
			{
				DoScale();
			}
		}
		if (!string.IsNullOrEmpty(callbackObject) && !string.IsNullOrEmpty(callbackFunction))
		{
			GameObject.Find(callbackObject).SendMessage(callbackFunction);
		}
	}

	/// <summary>
	/// The gameplay is not finished: it stays in process and shows its hint.
	/// </summary>
	protected void Cancel()
	{
		ShowHint();
	}

	/// <summary>
	/// Подсказка: the arrow along the swipe path, or the feedback pulse when there is no path.
	/// </summary>
	public void ShowHint()
	{
		if (ArrowFrom != ArrowTo)
		{
			ArrowAnimator.Instance.StartAnimation(ArrowFrom, ArrowTo);
		}
		else
		{
			DoScale();
		}
	}

	protected void DoScale()
	{
		StandardAnimations.DoScale(null != feedbackObject ? feedbackObject : gameObject);
	}

	#region unity functions
	// Nothing to set up here; subclasses call these through base.
	protected void Awake()
	{
	}
	protected void OnEnable()
	{
	}
	protected void OnDisable()
	{
	}
	#endregion
}
