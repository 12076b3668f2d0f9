/*
 * Controls the goal panel. It shows and hides through the animator's "isShow" bool and plays
 * matching sounds, and its text is looked up by text ID. Blocking greys the tab, ignores clicks
 * and pointer hover, and schedules an auto-hide. Clear starts a countdown that Update runs down,
 * and any explicit Show cancels it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Goal
/// </summary>
public class Goal : MonoBehaviour {
	#region variables
	public Image GoalImage;
	public Image GoalTab;
	public Text GoalText;
	public Button GoalButton;
	public Slider slider;
	public GameObject goalPanDown;
	public GameObject goalPanUp;
	public AudioClip clipAppearance;
	public AudioClip clipVanishing;
	private bool isBlocked;
	private bool isShow;
	private Animator animator;
	public float waitingTime = 3;
	private bool isCutscene;
	private float timerToVanish;
	private CutscenePlayer cutscenePlayer;
	#endregion

	#region unity functions
	void Awake() {
		animator = GetComponent<Animator>();
		GoalText.text = string.Empty;
		// Requires a "Cutscene" object with a CutscenePlayer in the scene; without it, Awake
		// throws.
		cutscenePlayer = GameObject.Find("Cutscene").GetComponent<CutscenePlayer>();
		goalPanDown.gameObject.SetActive(false);
		goalPanUp.gameObject.SetActive(false);
	}
	#endregion
	
	public void SetBlock(bool value) {
		isBlocked = value;
		if(isBlocked) {
			GoalTab.color = new Color(0.5f, 0.5f, 0.5f);
			Clear();
		}
		else {
			GoalTab.color = new Color(1, 1, 1);
		}
	}
	public bool IsBlock() {
		return isBlocked;
	}
	
	/// <summary>
	/// Always updates the text, but opens the panel only when it is hidden and the event is not
	/// being fast-forwarded.
	/// </summary>
	public void Print(EventArgs args) {
		PrintSilent(args);
		if(!isShow && !args.fastForward) {
			Show(true);
		}
	}
	public void PrintSilent(EventArgs args) {
		GoalText.text = ClerkGame.GetText(args.TextID);
	}
	
	public void Click() {
		if(!isBlocked) {
			Show(!isShow);
		}
	}
	
	/// <summary>
	/// Setting the timer to -1 cancels any pending auto-hide, so a manual show or hide wins over a
	/// countdown started by Clear.
	/// </summary>
	private void Show(bool value) {
		timerToVanish = -1;
		isCutscene = true;
		isShow = value;
		if(value) {
			animator.SetBool("isShow", true);
			if(null != clipAppearance) {
				Sound.Instance.Play(clipAppearance);
			}
		}
		else {
			animator.SetBool("isShow", false);
			if(null != clipVanishing) {
				Sound.Instance.Play(clipVanishing);
			}
		}
	}
	
	public void Hide() {
		Show(false);
	}
	
	/// <summary>
	/// Starts the countdown only when the panel is visible; a hidden panel has nothing to vanish.
	/// </summary>
	public void Clear() {
		if(isShow) {
			timerToVanish = waitingTime;
		}
		isCutscene = false;
	}

	public void SliderValueChange() {
		Debug.Log("SliderValueChange " + slider.value);
		var rectTransform = GetComponent<RectTransform>();
		var anchoredPosition = rectTransform.anchoredPosition;
		// Maps the slider to a vertical offset: 0 gives y -60, 0.5 gives 0 and 1 gives +60.
		rectTransform.anchoredPosition = new Vector3(anchoredPosition.x, Mathf.Lerp(-60, +60, slider.value));
	}
	
	public void OnPointerEnter()
	{
		if (IsBlock()) return;
		
		CustomCursor.SetIsInteractiveStatic(true);
	}
	
	public void OnPointerExit()
	{
		if (IsBlock()) return;
		
		CustomCursor.SetIsInteractiveStatic(false);
	}
	
	/// <summary>
	/// A timer at zero or below means no countdown is running. With waitingTime 3, the panel hides
	/// about three seconds after Clear.
	/// </summary>
	protected void Update() {
		// auto hide
		if(0 < timerToVanish) {
			timerToVanish -= Time.deltaTime;
			if(0 >= timerToVanish) {
				Show(false);
			}
		}
	}
}
