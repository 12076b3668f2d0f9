/*
 * Drives each gameplay act with simulated TouchScript taps and pans and checks its status,
 * position, pulse, sounds and animator state. Objects are built inactive and switched on only once
 * their fields are set, so the components' wake-up code already sees those fields. Scene gives a
 * SceneController an ordered list of acts, which it plays one after another while saving the
 * current act index.
 */
using System.Linq;
using System.Reflection;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;
using Xunit;

/// <summary>Tap, swipe, rub and spin gameplays, the hint arrow and the acts that hold acts.</summary>
public class GameplayTests : EngineTest
{
	/// <summary>
	/// Every test gets an active camera tagged MainCamera that carries a Sound component.
	/// </summary>
	public GameplayTests()
	{
		var cam = Inactive("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<Sound>();
		cam.SetActive(true);
	}

	static GameObject Obj(string name, float x = 0, float y = 0)
	{
		var go = Inactive(name);
		go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<SimplePanGesture>();
		go.AddComponent<TapGesture>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<Animation>();
		return go;
	}
	static void On(params Object[] all)
	{
		foreach (var o in all) (o as GameObject ?? ((Component)o).gameObject).SetActive(true);
	}
	static ArrowAnimator Arrow(out SpriteRenderer sprite)
	{
		sprite = Inactive("Arrow").AddComponent<SpriteRenderer>();
		var arrow = sprite.gameObject.AddComponent<ArrowAnimator>();
		// Sprite is private, so reflection sets it; the tests read that renderer's enabled flag to
		// see whether the arrow shows.
		typeof(ArrowAnimator).GetField("Sprite", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(arrow, sprite);
		return arrow;
	}
	static AudioClip Clip(string name) { return new AudioClip(name, 1); }
	/// <summary>
	/// Counts one-shot sounds by the name Unity gives their temporary objects.
	/// </summary>
	static int Shots() { return Object.FindObjectsOfType<AudioSource>().Count(s => s.name == "One shot audio"); }
	static void Scene(params Object[] acts)
	{
		var go = Inactive("SceneController");
		go.AddComponent<SceneController>().acts = acts;
		go.SetActive(true);
		Frames(1);
	}
	static SimplePanGesture Pan(Component c, params float[] xy)
	{
		var pan = c.GetComponent<SimplePanGesture>();
		pan.BeginPan(new Vector3(xy[0], xy[1], 0));
		// The first pair begins the pan and each later pair moves it: (0,0, 2,0) begins at the
		// origin and moves to x 2.
		for (int i = 2; i < xy.Length; i += 2) pan.MoveTo(new Vector3(xy[i], xy[i + 1], 0));
		return pan;
	}
	// Circles around the object at radius 1 in 30° steps; positive degrees turn counterclockwise.
	static SimplePanGesture Turn(Component c, float degrees, bool begin = true)
	{
		var pan = c.GetComponent<SimplePanGesture>();
		Vector3 o = c.transform.position;
		if (begin) pan.BeginPan(o + new Vector3(1, 0, 0));
		// The starting angle is read from the pan's current centre, so with begin false the turn
		// carries on from where the last one stopped.
		Vector3 p = pan.WorldTransformCenter - o;
		float a = Mathf.Atan2(p.y, p.x);
		// The comparison rounds the step count up: -390 gives 13 steps of 30°, and 45 would give 2
		// steps, that is 60°.
		for (int i = 0; i < Mathf.Abs(degrees) / 30; i++)
		{
			a += Mathf.Sign(degrees) * 30 * Mathf.Deg2Rad;
			pan.MoveTo(o + new Vector3((float)System.Math.Cos(a), (float)System.Math.Sin(a), 0));
		}
		return pan;
	}
	static void At(float x, float y, Component c)
	{
		Assert.Equal(x, c.transform.position.x, 3);
		Assert.Equal(y, c.transform.position.y, 3);
	}
	static void Pulsing(Component c, bool yes)
	{
		Frames(6);
		Assert.Equal(yes, c.transform.localScale.x > 1.1f);
	}

	[Fact]
	public void TapActCompletesOnItsTapsWithPulseAndSound()
	{
		var tap = Obj("Bell").AddComponent<Tap>();
		tap.tapCount = 2;
		tap.completeSound = Clip("ding");
		var next = Obj("Door").AddComponent<Tap>();
		On(tap, next);
		Scene(tap.gameObject, next);
		var gesture = tap.GetComponent<TapGesture>();
		gesture.Tap();
		Pulsing(tap, false);
		Assert.Equal(0, Shots());
		gesture.Tap();
		Pulsing(tap, true);
		Assert.Equal(1, Shots());
		// Completion hands play to the next act and saves the act index 1.
		Assert.Equal(Gameplay.Status.Complete, tap.GameplayStatus);
		Assert.Equal(Gameplay.Status.InProcess, next.GameplayStatus);
		Assert.Equal(1, Game.GetCurrentAct());
	}

	[Fact]
	public void TapFeedbackOnEveryTapResetAndFastForward()
	{
		var tap = Obj("Bell").AddComponent<Tap>();
		tap.tapCount = 3;
		tap.isFeedbackOnEveryTap = true;
		tap.completeSound = Clip("ding");
		On(tap);
		tap.Play();
		var gesture = tap.GetComponent<TapGesture>();
		// With feedback on every tap, even the first tap pulses and plays the sound, so three taps
		// give three shots.
		gesture.Tap();
		Pulsing(tap, true);
		Assert.Equal(1, Shots());
		gesture.Tap();
		gesture.Tap();
		Assert.Equal(Gameplay.Status.Complete, tap.GameplayStatus);
		Assert.Equal(3, Shots());
		// ResetState restarts the tap count: two taps after it leave the act in process and the
		// third completes it again.
		tap.ResetState();
		tap.Play();
		gesture.Tap();
		gesture.Tap();
		Assert.Equal(Gameplay.Status.InProcess, tap.GameplayStatus);
		gesture.Tap();
		Assert.Equal(Gameplay.Status.Complete, tap.GameplayStatus);
		tap.ResetState();
		tap.Play(null, null, true);
		Assert.Equal(Gameplay.Status.Complete, tap.GameplayStatus);
		Assert.Equal(6, Shots());
	}

	[Fact]
	public void MoverFollowsTheSwipeAlongItsPathToTheTarget()
	{
		var mover = Obj("Cart").AddComponent<Mover>();
		mover.target = Obj("Place", 10, 0);
		mover.movingSound = Clip("roll");
		mover.onlyForward = false;
		On(mover, mover.target);
		Scene(mover);
		// The swipe goes backward, sideways and down, yet only its progress along the path to the
		// target counts, so the cart ends at (5, 0).
		var pan = Pan(mover, 0, 0, -1, 0, 2, 3, 5, -1);
		At(5, 0, mover);
		Assert.NotNull(GameObject.Find("roll"));
		// At 8.7 the cart is close enough that it lands on the target and completes.
		pan.MoveTo(new Vector3(8.7f, 0, 0));
		At(10, 0, mover);
		Assert.Equal(Gameplay.Status.Complete, mover.GameplayStatus);
		Frames(1);
		Assert.Null(GameObject.Find("roll"));
	}

	[Fact]
	public void MoverCountsOnlyPlayedForwardPansPastThresholdAndStopsItsSoundWhenStill()
	{
		var mover = Obj("Cart").AddComponent<Mover>();
		mover.target = Obj("Place", 10, 0);
		mover.movingSound = Clip("roll");
		mover.activationThreshold = 1;
		mover.frictionForce = new Vector2(2, 2);
		On(mover, mover.target);
		Pan(mover, 0, 0, 5, 0);
		At(0, 0, mover);
		mover.Play();
		// With the threshold of 1 and friction set, a pan to x 3 brings the cart only to 1.25.
		var pan = Pan(mover, 0, 0, 0.5f, 0, 3, 0);
		At(1.25f, 0, mover);
		pan.MoveTo(new Vector3(1, 0, 0));
		At(1.25f, 0, mover);
		// The sound outlasts 10 still frames but stops within 30, and the next forward move starts
		// it again.
		Frames(10);
		Assert.NotNull(GameObject.Find("roll"));
		Frames(20);
		Assert.Null(GameObject.Find("roll"));
		pan.MoveTo(new Vector3(5, 0, 0));
		Assert.NotNull(GameObject.Find("roll"));
		pan.MoveTo(new Vector3(30, 0, 0));
		At(10, 0, mover);
		Assert.Equal(Gameplay.Status.Complete, mover.GameplayStatus);
	}

	[Fact]
	public void AnEarlyReleaseKeepsTheSwipeAndSlidesTheHintArrow()
	{
		var arrow = Arrow(out var sprite);
		var mover = Obj("Cart").AddComponent<Mover>();
		mover.target = Obj("Place", 10, 0);
		On(arrow, mover, mover.target);
		Scene(mover);
		Assert.False(sprite.enabled);
		// Releasing after 2 units keeps the act in process and shows the hint arrow at (3, 0).
		Pan(mover, 0, 0, 2, 0).EndPan();
		Assert.Equal(Gameplay.Status.InProcess, mover.GameplayStatus);
		Assert.True(sprite.enabled);
		At(3, 0, arrow);
		Frames(30);
		// The arrow slides right: near x 4 after 30 frames, at x 5 after 70, then it hides again.
		Assert.InRange(arrow.transform.position.x, 3.8f, 4.2f);
		Frames(40);
		At(5, 0, arrow);
		Assert.False(sprite.enabled);
		Pan(mover, 0, 0, 8, 0);
		Assert.Equal(Gameplay.Status.Complete, mover.GameplayStatus);
	}

	[Fact]
	public void FesteWalksOnlyRightwardAndArrives()
	{
		var feste = Inactive("Feste");
		var animator = feste.AddComponent<Animator>();
		feste.AddComponent<Character>();
		var walk = Obj("Walk").AddComponent<FesteMoverSwipe>();
		walk.feste = feste;
		walk.target = Obj("Door", 6, 0);
		walk.target.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
		walk.animationActive = "Walk";
		walk.animationIdle = "Idle";
		walk.movingSound = Clip("steps");
		On(feste, walk.target, walk);
		Scene(walk);
		var pan = Pan(walk, 0, 0, -2, 0);
		At(0, 0, feste.transform);
		Assert.Null(animator.PlayedState);
		// A move up and right walks Feste to (3, 0) along x only, playing the walk animation and
		// the steps sound.
		pan.MoveTo(new Vector3(1, 1, 0));
		At(3, 0, feste.transform);
		Assert.Equal("Walk", animator.PlayedState);
		Assert.NotNull(GameObject.Find("steps"));
		pan.MoveTo(new Vector3(4.5f, 0, 0));
		Assert.Equal(Gameplay.Status.Complete, walk.GameplayStatus);
		Assert.False(walk.target.activeSelf);
		Assert.Equal("Idle", animator.PlayedState);
		Frames(1);
		Assert.Null(GameObject.Find("steps"));
		walk.ResetState();
		walk.Play(null, null, true);
		At(6, 0, feste.transform);
	}

	[Fact]
	public void PictureRotatorWrapsTheFrozenClipTimeAndPulsesOnRelease()
	{
		var picture = Obj("Picture").AddComponent<PictureRotator>();
		On(picture);
		picture.Play();
		var pan = Pan(picture, 0, 0, 0.5f, 0, 1.2f, 0);
		var clip = picture.GetComponent<Animation>()["Picture Rotation"];
		// The pan's x sets the clip's frozen time modulo 1: 1.2 gives 0.2, and moving back to 0.9
		// gives 0.9.
		Assert.Equal(0.2f, clip.time, 3);
		Assert.Equal(0f, clip.speed);
		pan.MoveTo(new Vector3(0.9f, 0, 0));
		Assert.Equal(0.9f, clip.time, 3);
		pan.EndPan();
		Assert.Equal(Gameplay.Status.InProcess, picture.GameplayStatus);
		Pulsing(picture, true);
	}

	[Fact]
	public void RubCompletesPastItsThresholdOverItsCollider()
	{
		var rub = Obj("Glass").AddComponent<Rub>();
		rub.rubActivationThreshold = 3;
		On(rub);
		rub.Play();
		// A stroke from (5, 5) to (9, 5) and back, away from the object, adds nothing; then one
		// stroke from -1 to 1 stays short of the threshold 3, and the stroke back to -1 carries it
		// over.
		Pan(rub, 5, 5, 9, 5, 5, 5);
		var pan = Pan(rub, -1, 0, 1, 0);
		Assert.Equal(Gameplay.Status.InProcess, rub.GameplayStatus);
		pan.MoveTo(new Vector3(-1, 0, 0));
		Assert.Equal(Gameplay.Status.Complete, rub.GameplayStatus);
	}

	[Fact]
	public void SpineCompletesPastItsAngleInItsSign()
	{
		var spine = Obj("Wheel").AddComponent<Spine>();
		spine.angleTarget = -360;
		On(spine);
		spine.Play();
		// The clockwise 390° ends in a release; the next pan turns counterclockwise and is still
		// in process at 330°, then completes once that same pan has turned 390° in all.
		Turn(spine, -390).EndPan();
		Turn(spine, 330);
		Assert.Equal(Gameplay.Status.InProcess, spine.GameplayStatus);
		Turn(spine, 60, false);
		Assert.Equal(Gameplay.Status.Complete, spine.GameplayStatus);
	}

	[Fact]
	public void WinchSpineDrivesItsClipsFromWhereTheLastTurnLeftThem()
	{
		var winch = Obj("Winch").AddComponent<WinchSpine>();
		winch.mirror = Obj("Mirror").GetComponent<Animation>();
		winch.bird = Obj("Bird").GetComponent<Animation>();
		On(winch);
		winch.Play();
		// A quarter turn counterclockwise: 90/360 = 0.25, so the bird clip stands at 0.25 and the
		// mirror and rotation clips at 1 - 0.25 = 0.75.
		Turn(winch, 90).EndPan();
		Assert.Equal(0.75f, winch.mirror["MirrorMove"].time, 3);
		Assert.Equal(0.25f, winch.bird["VerticalMove"].time, 3);
		Assert.Equal(0.75f, winch.GetComponent<Animation>()["Rotation"].time, 3);
		// The next pan starts from those times: 30° more moves the mirror by 30/360 ≈ 0.083, to
		// 0.667.
		Turn(winch, 30);
		Assert.Equal(0.667f, winch.mirror["MirrorMove"].time, 3);
		Assert.Equal(Gameplay.Status.InProcess, winch.GameplayStatus);
	}

	[Fact]
	public void FesteJumpsOncePerRubAndIdlesOnRelease()
	{
		var animator = Inactive("Feste").AddComponent<Animator>();
		var rub = Obj("Feste Rub").AddComponent<FesteRub>();
		rub.animatorFeste = animator;
		On(rub);
		// The rub works without Play: one stroke right does nothing yet, and the stroke back plays
		// the jump.
		var pan = Pan(rub, -0.5f, 0, 0.5f, 0);
		Assert.Null(animator.PlayedState);
		pan.MoveTo(new Vector3(-0.5f, 0, 0));
		Assert.Equal("Jump", animator.PlayedState);
		animator.Play("Fly");
		pan.MoveTo(new Vector3(0.5f, 0, 0));
		Assert.Equal("Fly", animator.PlayedState);
		pan.EndPan();
		Assert.Equal("Idle", animator.PlayedState);
		Pan(rub, -0.5f, 0, 0.5f, 0);
		Assert.Equal("Idle", animator.PlayedState);
	}

	[Fact]
	public void MadlenHealsOrScreamsAfterThreeTurnsThenIdles()
	{
		var animator = Inactive("Madlen").AddComponent<Animator>();
		var spin = Obj("Madlen Spin").AddComponent<MadlenSpine>();
		spin.AnimatorMadlen = animator;
		On(spin);
		// -1050° is under three full turns (1080°) and plays nothing; 60° more in the same pan,
		// -1110° in all, prepares the scream.
		Turn(spin, -1050);
		Assert.Null(animator.PlayedState);
		Turn(spin, -60, false);
		Assert.Equal("PrepareToScream", animator.PlayedState);
		EngineHost.Run(2.1f);
		Assert.Equal("Idle", animator.PlayedState);
		Turn(spin, 1110);
		Assert.Equal("Heal", animator.PlayedState);
	}

	[Fact]
	public void LightFollowsTheFingerAndSnapsBack()
	{
		var shadow = Inactive("Shadow");
		var light = Obj("Lamp", 1, 1).AddComponent<LightPan>();
		light.shadow = shadow;
		On(shadow, light);
		Assert.False(shadow.activeSelf);
		var pan = Pan(light, 1, 1, 3, 2);
		// The light follows the finger to (3, 2) and shows the shadow; release puts it back at (1,
		// 1) and hides the shadow.
		At(3, 2, light);
		Assert.True(shadow.activeSelf);
		pan.EndPan();
		At(1, 1, light);
		Assert.False(shadow.activeSelf);
	}

	[Fact]
	public void ASceneResumesAtItsSavedActByFastForward()
	{
		// Acts 0 to 2 are fast-forwarded when the scene starts, so bell, both and glass complete
		// silently and the cart sits on its target.
		new GameObject("SceneManager").AddComponent<SceneManager>().fastForwardToAct = 3;
		var bell = Obj("Bell").AddComponent<Tap>();
		bell.completeSound = Clip("ding");
		var cart = Obj("Cart").AddComponent<Mover>();
		cart.target = Obj("Place", 10, 0);
		var door = Obj("Door").AddComponent<Tap>();
		var both = Obj("Both").AddComponent<NecessaryGameplay>();
		both.actions = new Gameplay[] { cart, door };
		var glass = Obj("Glass").AddComponent<Rub>();
		var last = Obj("Last").AddComponent<Tap>();
		On(bell, cart, cart.target, door, both, glass, last);
		// Tapped before its turn: the act still counts its own taps once it plays.
		last.GetComponent<TapGesture>().Tap();
		Scene(bell, both, glass, last);
		Assert.Equal(Gameplay.Status.Complete, both.GameplayStatus);
		Assert.Equal(Gameplay.Status.Complete, glass.GameplayStatus);
		At(10, 0, cart);
		Assert.Equal(Gameplay.Status.InProcess, last.GameplayStatus);
		Assert.Equal(3, Game.GetCurrentAct());
		Assert.Equal(0, Shots());
		last.GetComponent<TapGesture>().Tap();
		Assert.Equal(Gameplay.Status.Complete, last.GameplayStatus);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void NecessaryActsCompleteWithTheirLastAndHelpHintsWhatIsInProcess()
	{
		var arrow = Arrow(out var sprite);
		var cart = Obj("Cart").AddComponent<Mover>();
		cart.target = Obj("Place", 0, 10);
		var door = Obj("Door").AddComponent<Tap>();
		var both = Obj("Both").AddComponent<NecessaryGameplay>();
		both.actions = new Gameplay[] { cart, door };
		var last = Obj("Last").AddComponent<Tap>();
		On(arrow, cart, cart.target, door, both, last);
		Scene(both, last);
		// Help shows the arrow at (0, 1) on the cart's path to (0, 10) and pulses the door, but
		// not the act that has not started.
		GameObject.Find("SceneController").GetComponent<SceneController>().ShowHelp();
		Assert.True(sprite.enabled);
		At(0, 1, arrow);
		Pulsing(door, true);
		Pulsing(last, false);
		// One of the two necessary acts done leaves the holder in process and the saved act at 0;
		// completing the cart finishes it and starts the next act.
		door.GetComponent<TapGesture>().Tap();
		Assert.Equal(Gameplay.Status.InProcess, both.GameplayStatus);
		Assert.Equal(0, Game.GetCurrentAct());
		Pan(cart, 0, 0, 0, 10);
		Assert.Equal(Gameplay.Status.Complete, both.GameplayStatus);
		Assert.Equal(Gameplay.Status.InProcess, last.GameplayStatus);
		Assert.Equal(1, Game.GetCurrentAct());
		Assert.DoesNotContain("Exception:", Log);
	}
}
