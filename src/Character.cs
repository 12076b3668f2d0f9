/*
 * Controls a scene character for cutscene events: it plays animations, moves, turns, fades and
 * shows speech bubbles. Most handlers take an EventArgs and, when its fastForward flag is set,
 * skip sound, bubbles and timing. Anim is the central path: it tries the choreographer, then the
 * Appear and Vanish fades, then the Animator, and it also manages the looping voice sound. Update
 * drives a small state machine. After a timed animation it plays the name queued by AnimNext, and
 * in the default state it now and then plays a random additional animation before returning to
 * DefaultState.
 */
using System.Collections;
using UnityEngine;

public class Character: MonoBehaviour
{
	public Facing DefaultFacing;
	public float Speed = 1f;
	public string DefaultState = "Idle";
	public float defaultStateTimeMax = 10f;
	public string[] additionalStates = new string[] {};
	public Transform TextPos;
	
	public Choreographer choreographer;

	private Animator animator;
	private Bubble bubble;

	private enum States
	{
		None,
		ChangeAnimation,
		DefaultAnimation,
		AdditionalAnimation
	}
	private States state;
	private float defaultStateTime = 0;
	private float additionalStateTime = float.MaxValue;
	private bool isSay = false;
	/// <summary>
	/// Name of the voice loop now playing, kept so the next Anim or ShutUp can stop it.
	/// </summary>
	private string prevVoice = string.Empty;
	private string animationNext;
	private float changeTime;

	private Vector3 deltaPosition = Vector3.zero;

	protected void Awake()
	{
		animator = GetComponent<Animator>();
		// Without a text anchor, the bubble is placed relative to the character itself.
		if (null == TextPos)
		{
			TextPos = transform;
		}
	}
	
	protected void Start()
	{
		bubble = Bubble.instance;
		if (null == bubble)
		{
			Debug.LogError("Character: bubble is null");
		}
	}
	
	public void Say(EventArgs args)
	{
		Anim(args);
		if (!args.fastForward)
		{
			// Offset from TextPos, kept for Update, which moves the bubble with the character on
			// each frame while isSay is set.
			deltaPosition.Set(args.Vector.x, args.Vector.y, 0);
			bubble.Print(args.TextID, TextPos.position + deltaPosition);
			isSay = true;
		}
	}
	public void ShutUp(EventArgs args)
	{
		if (!args.fastForward)
		{
			isSay = false;
			Sound.Instance.StopLoop(prevVoice);
			prevVoice = string.Empty;
			bubble.Hide();
		}
	}

	public void Go(EventArgs args)
	{
		if (args.fastForward)
		{
			// при перемотке вперед персонаж сразу переходит в нужную позицию
			Vector3 posFrom = transform.localPosition;
			Vector3 posTo = new Vector3(args.Vector.x, args.Vector.y, transform.localPosition.z);
			// Lerp with t = 1 returns posTo, so fast-forward jumps straight to the target.
			SetPosition(Vector3.Lerp(posFrom, posTo, 1));
		}
		else
		{
			StartCoroutine(DoGo(args));
		}
	}

	public void AnimNext(EventArgs args)
	{
		animationNext = args.String;
	}
	public void Anim(EventArgs args)
	{
		Anim(args.String, args.Sound, args.Time, args.fastForward);
	}
	public void AnimOnce(EventArgs args)
	{
		// The duration is Vector.x + Vector.y. The returned length becomes changeTime, and when it
		// runs out Update plays the AnimNext name.
		changeTime = Anim(args.String, args.Sound, args.Vector.x + args.Vector.y, false);
		state = States.ChangeAnimation;
	}
	public void AnimTime(EventArgs args)
	{
		Anim(args.String, args.Sound, args.Vector.x + args.Vector.y, false);
	}

	public void Vanish(EventArgs args)
	{
		float value = args.Vector.x + args.Vector.y;
		Vanish(value);
	}
	public void Appear(float time)
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (null != spriteRenderer)
		{
			if (0f < time)
			{
				StandardAnimations.DoChangeAlpha(spriteRenderer, time, 0f, 1f);
			}
			else
			{
				spriteRenderer.color = spriteRenderer.color.GetColor(1);
			}
		}
	}
	public void Vanish(float time)
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (null != spriteRenderer)
		{
			if (0f < time)
			{
				StandardAnimations.DoChangeAlpha(spriteRenderer, time, 1f, 0f);
			}
			else
			{
				spriteRenderer.color = spriteRenderer.color.GetColor(0);
			}
		}
	}
	public void VanishOff(EventArgs args)
	{
		float value = args.Vector.x + args.Vector.y;
		StandardAnimations.DoVanishing(this.gameObject, value, "TurnOff");
	}

	/// <summary>
	/// Returns the animation length when it is known: the choreographer's value, or 0 or 1 for
	/// fades, and -1 otherwise. A timePlay above 0.01 caps the result and starts ChangeAnimation.
	/// </summary>
	public float Anim(string animationName, string sound = null, float timePlay = 0f, bool fastForward = false)
	{
		float value = -1f;
		if (!string.IsNullOrEmpty(animationName))
		{
			// A new animation cancels any pending timed switch or idle cycle, unless timePlay sets
			// one again below.
			state = States.None;
			if ((null != choreographer) && choreographer.IsCanMake(animationName))
			{
				value = choreographer.Make(animationName, fastForward);
			}
			else if ("Appear" == animationName || "Appearance" == animationName)
			{
				value = fastForward ? 0f : 1f;
				Appear(value);
			}
			else if ("Vanish" == animationName || "Vanishing" == animationName)
			{
				value = fastForward ? 0f : 1f;
				Vanish(value);
			}
			else
			{
				animator.Play(animationName);
				if (fastForward)
				{
					animator.speed = 100500f;
				}
				else
				{
					animator.speed = 1f;
				}
			}
			// Voice loops are swapped only in normal play; the previous loop stops before the new
			// one starts, so one voice runs at a time.
			if (!fastForward)
			{
				if (!string.IsNullOrEmpty(prevVoice))
				{
					Sound.Instance.StopLoop(prevVoice);
					prevVoice = string.Empty;
				}
				if (!string.IsNullOrEmpty(sound))
				{
					prevVoice = sound;
					Sound.Instance.PlayLoop(prevVoice);
				}
				if (0.01f < timePlay)
				{
					changeTime = timePlay;
					state = States.ChangeAnimation;
				}
			}
		}
		else if (!fastForward)
		{
			if (!string.IsNullOrEmpty(prevVoice))
			{
				Sound.Instance.StopLoop(prevVoice);
				prevVoice = string.Empty;
			}
			if (!string.IsNullOrEmpty(sound))
			{
				prevVoice = sound;
				Sound.Instance.PlayLoop(prevVoice);
			}
			if (0.01f < timePlay)
			{
				changeTime = timePlay;
				state = States.ChangeAnimation;
			}
		}
		return (0.01f < timePlay) ? Mathf.Min(value, timePlay) : value;
	}
	public void AnimU(EventArgs args)
	{
		Anim(args);
	}

	public void SetFacing(EventArgs args)
	{
		// Faces toward the event's x: a target left of the current local x turns the character
		// left, and an equal or larger x turns it right.
		if (args.Vector.x < transform.localPosition.x)
		{
			SetFacing(Facing.Left);
		}
		else
		{
			SetFacing(Facing.Right);
		}
	}
	public void SetFacing(Facing facing)
	{
		Vector3 scale = transform.localScale;
		// Only the sign of scale.x changes, and its magnitude is kept; a positive sign means the
		// character faces DefaultFacing.
		if (facing == DefaultFacing)
		{
			scale.x = Mathf.Abs(scale.x);
		}
		else
		{
			scale.x = -Mathf.Abs(scale.x);
		}
		transform.localScale = scale;
	}
	public void FacingRight()
	{
		SetFacing(Facing.Right);
	}
	public void FacingLeft()
	{
		SetFacing(Facing.Left);
	}

	// Мгновенное перемещение персонажа
	public void Place(EventArgs args)
	{
		transform.localPosition = new Vector3(args.Vector.x, args.Vector.y, transform.localPosition.z);
	}

	public void TurnOn(EventArgs args)
	{
		gameObject.SetActive(true);
	}
	public void TurnOff(EventArgs args)
	{
		TurnOff(true);
	}
	public void TurnOff(bool value)
	{
		gameObject.SetActive(false);
	}

	public void SetSpeed(EventArgs args)
	{
		// float.Parse throws on text that is not a number.
		Speed = float.Parse(args.String);
	}

	IEnumerator DoGo(EventArgs args)
	{
		Anim(args);
		Vector3 posStart = transform.localPosition;
		Vector3 posFinish = new Vector3(args.Vector.x, args.Vector.y, transform.localPosition.z);
		// The duration is distance divided by Speed: 3 units at Speed 1.5 take 2 seconds. t grows
		// by deltaTime over that duration, and the final SetPosition lands exactly on the target.
		float time = (posFinish - posStart).magnitude / Speed;
		float t = 0f;
		while (t < 1f)
		{
			SetPosition(Vector3.Lerp(posStart, posFinish, t));
			t += Time.deltaTime / time;
			yield return null;
		}
		SetPosition(posFinish);
		
		if (args.Notify)
		{
			Notify();
		}
	}
	public virtual void SetPosition(Vector3 position)
	{
		transform.localPosition = position;
	}

	public void SetDefault(EventArgs args)
	{
		if (!string.IsNullOrEmpty(args.String))
		{
			DefaultState = args.String;
		}
		Anim(DefaultState);
		state = States.DefaultAnimation;
	}
	
	/// <summary>
	/// Disabling the component while it is off-screen stops Update, which pauses bubble tracking
	/// and the state timers.
	/// </summary>
	protected void OnBecameVisible()
	{
		enabled = true;
	}
	protected void OnBecameInvisible()
	{
		enabled = false;
	}

	private void Notify()
	{
		CutscenePlayer.Instance.OnActEnded(this.name);
	}

	private void Update()
	{
		if (isSay)
		{
			bubble.position = TextPos.position + deltaPosition;
		}
		switch (state)
		{
			case States.DefaultAnimation:
				{
					float dt = Time.deltaTime;
					defaultStateTime += dt;
					// Every defaultStateTimeMax seconds, 10 by default, a random entry of
					// additionalStates is chosen. Integer Random.Range excludes count, so every
					// index it returns is valid.
					if (defaultStateTimeMax <= defaultStateTime)
					{
						defaultStateTime = 0;
						int count = additionalStates.Length;
						if (0 < count)
						{
							int stateNo = UnityEngine.Random.Range(0, count);
							string stateName = additionalStates[stateNo];
							additionalStateTime = Anim(stateName);
							state = States.AdditionalAnimation;
						}
					}
				} break;
			case States.AdditionalAnimation:
				{
					float dt = Time.deltaTime;
					additionalStateTime -= dt;
					if (additionalStateTime <= 0)
					{
						Anim(DefaultState);
						state = States.DefaultAnimation;
					}
				} break;
			case States.ChangeAnimation:
				{
					float dt = Time.deltaTime;
					changeTime -= dt;
					if (changeTime <= 0)
					{
						// Plays the name queued by AnimNext and leaves the timed state; the queued
						// name is not cleared.
						Anim(animationNext);
						state = States.None;
					}
				} break;
		}
	}
}
