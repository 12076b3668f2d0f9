/*
 * Shows a cutscene speech bubble as a screen-space UI element, paired with a world-space pop
 * animation object. Print fills in the text, logs it, positions it, randomly mirrors it, scales
 * the animation to the camera zoom and shows it. A tap while clickable plays the pop, and a
 * delayed sound steps through the sounds array. A coroutine then clears the text, tells
 * cutscenePlayer to advance and re-enables taps after clickDelay. Awake registers the static
 * instance, follows camera resizes, detaches the animation and starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Bubble : MonoBehaviour
{
	public static Bubble instance = null;
	public GameCamera gameCamera;
	public Text textLabel;
	public GameObject prefubAnimation;
	public GameObject textHolder;
	public CutscenePlayer cutscenePlayer;
	public GameObject buttonMissClick;
	public AudioClip[] sounds;
	public AudioClip audioMissClick;
	public SpriteRenderer bubbleHighlight;

	public float timeAnimationDelay = 0.1f;
	public float partOfText = 0.5f;
	public float soundDelay = 0.1f;
	public float clickDelay = 0.5f;
	public float highlightMissclickTime = 0.5f;
	public float highlightMissclickIntensity = 0.5f;
	public float highlightPrintTime = 0.5f;
	public float highlightPrintIntensity = 0.2f;
	private int indexSound;

	/// <summary>
	/// Takes a world point: the UI bubble and text go to its screen projection, while the animation
	/// stays at the world point itself.
	/// </summary>
	public Vector3 position
	{
		set
		{
			transform.position = Camera.main.WorldToScreenPoint(value);
			textHolder.transform.position = transform.position;
			prefubAnimation.transform.position = value;
		}
	}

	private bool isClicable = false;
	private int textId;

	public void Print(int strid, Vector3 positonNew)
	{
		textId = strid;
		textLabel.text = ClerkGame.GetText(textId);
		Historian.BubblePrint(textId);
		position = positonNew;

		Vector3 dir;
		// Random.Range with ints gives 0, 1 or 2. Each case negates x, y or both of the current
		// scale, so flips build on the previous Print.
		switch (Random.Range(0, 3))
		{
			case 0:
				dir = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				break;
			case 1:
				dir = new Vector3(transform.localScale.x, -transform.localScale.y, transform.localScale.z);
				break;
			default:
				dir = new Vector3(-transform.localScale.x, -transform.localScale.y, transform.localScale.z);
				break;
		}
		transform.localScale = dir;

		// The animation scale follows zoom: orthographicSize 7.65 gives 0.015 and 15.3 gives 0.03.
		// Sign keeps the mirroring just chosen.
		var len = 0.015f * Camera.main.orthographicSize / 7.65f;
		dir.x = len * Mathf.Sign(dir.x);
		dir.y = len * Mathf.Sign(dir.y);
		dir.z = 1;
		prefubAnimation.transform.localScale = dir;

		GetComponent<Image>().enabled = true;

		// setEnabled reactivates the label, miss-click button and animation together with the
		// bubble.
		if (!isActiveAndEnabled)
			setEnabled(true);

		// A new line takes taps at once; OnClick clears the flag for the pop animation.
		StandardAnimations.DoChangeAlpha(bubbleHighlight, highlightPrintTime, highlightPrintIntensity / 3, 0, null, false);
		isClicable = true;
	}

	public void Hide()
	{
		setEnabled(false);
	}

	public void OnClick()
	{
		if (isClicable)
		{
			Historian.BubbleClick(textId);
			isClicable = false;
			ShowAnimation();
			StartCoroutine(SoundDelay());
		}
	}

	public void OnMissClick()
	{
		StandardAnimations.DoScale(gameObject, null, false);
		StandardAnimations.DoChangeAlpha(bubbleHighlight, highlightMissclickTime, highlightMissclickIntensity, 0, null, false);
		Sound.Instance.Play(audioMissClick);
	}

	public void OnCameraSizeChanged()
	{
		var len = 0.015f * Camera.main.orthographicSize / 7.65f;
		var dir = prefubAnimation.transform.localScale;
		dir.x = len * Mathf.Sign(dir.x);
		dir.y = len * Mathf.Sign(dir.y);
		prefubAnimation.transform.localScale = dir;
	}

	void Awake()
	{
		instance = this;
		gameCamera.SizeChanged += OnCameraSizeChanged;

		var animationMB = prefubAnimation.GetComponentInChildren<GAF.Core.GAFMovieClip>();
		animationMB.gotoAndStop(0);
		// Once unparented, the world-space animation no longer inherits the bubble's screen-space
		// transform or mirroring.
		prefubAnimation.transform.SetParent(null);

		// The highlight starts fully transparent; Print and OnMissClick only fade it in briefly.
		bubbleHighlight.color = new Color(bubbleHighlight.color.r, bubbleHighlight.color.g, bubbleHighlight.color.b, 0);

		Hide();
	}

	private void setEnabled(bool value)
	{
		if (value)
		{
			CustomCursor.SetState(CustomCursor.CursorState.Usual);
		}
		else
		{
			CustomCursor.SetState(CustomCursor.CursorState.Uninteractive);
			CustomCursor.SetIsInteractiveStatic(false);
		}

		gameObject.SetActive(value);
		textLabel.gameObject.SetActive(value);
		buttonMissClick.SetActive(value);
		// The animation is activated before the GetComponentInChildren lookup and deactivated
		// after it, because that lookup skips inactive objects by default.
		if (value) prefubAnimation.SetActive(value);
		var animationMB = prefubAnimation.GetComponentInChildren<GAF.Core.GAFMovieClip>();
		if (animationMB != null)
			animationMB.gotoAndStop(0);
		if (!value) prefubAnimation.SetActive(value);
	}

	void ShowAnimation()
	{
		GetComponent<Image>().enabled = false;
		var animationMB = prefubAnimation.GetComponentInChildren<GAF.Core.GAFMovieClip>();
		animationMB.gotoAndPlay(0);
		// Removing before adding keeps repeated clicks from stacking duplicate handlers.
		animationMB.on_stop_play -= AnimationEnd;
		animationMB.on_stop_play += AnimationEnd;
		StartCoroutine(AnimationEnd());
	}

	void AnimationEnd(GAF.Core.IGAFMovieClip mc)
	{

	}

	IEnumerator AnimationEnd()
	{
		// With timeAnimationDelay 0.1, partOfText 0.5 and clickDelay 0.5, the text clears at 0.05
		// s, the cutscene advances at 0.1 s and taps resume at 0.6 s.
		yield return new WaitForSeconds(timeAnimationDelay * partOfText);
		textLabel.text = string.Empty;
		yield return new WaitForSeconds(timeAnimationDelay * (1 - partOfText));
		cutscenePlayer.OnClicked();

		yield return new WaitForSeconds(clickDelay);
		isClicable = true;
	}

	IEnumerator SoundDelay()
	{
		yield return new WaitForSeconds(soundDelay);
		Sound.Instance.Play(sounds[indexSound]);
		// Cycles the index, e.g. with 3 clips: 0, 1, 2, 0. The array needs at least one clip.
		indexSound = ++indexSound % sounds.Length;
	}
}
