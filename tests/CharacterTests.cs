/*
 * Sends cutscene stage messages straight to characters and scene actors with SendMessage, builds
 * their arguments with Args, and lets engine time pass before checking the result. The messages
 * covered are speech and silence, walking, timed and chained animations, GAF figures switched by a
 * Choreographer, fades, facing, placement, and panning the game scene inside its scroll bounds.
 */
using GAF.Core;
using TouchScript.Gestures.Simple;
using UnityEngine;
using Xunit;

/// <summary>Characters act on the messages of cutscene stages.</summary>
public class CharacterTests : CutsceneLevel
{
	[Fact]
	public void SaysAboveItsHeadAndWalksAtItsSpeed()
	{
		feste.transform.position = new Vector3(1, 0, 0);
		// x 0.5 shifts the bubble sideways from the head, so Feste at x 1 with his head at local y
		// 2 puts it at world (1.5, 2, 0).
		feste.SendMessage("Say", Args(x: 0.5f, text: 5001, sound: "voice"));
		Assert.Equal(cam.WorldToScreenPoint(new Vector3(1.5f, 2, 0)), bubble.transform.position);
		Assert.True(GameObject.Find("voice").GetComponent<AudioSource>().isPlaying);
		feste.SendMessage("ShutUp", Args());
		Frames(1);
		Assert.Null(GameObject.Find("voice"));
		Assert.False(bubble.isActiveAndEnabled);
		feste.Speed = 2;
		// At speed 2 from x 1, Feste is expected near 3 after one second and exactly at 5 after
		// 2.1 seconds, so the walk stops at its target.
		feste.SendMessage("Go", Args(x: 5));
		EngineHost.Run(1);
		Assert.Equal(3, feste.transform.position.x, 1);
		EngineHost.Run(1.1f);
		Assert.Equal(new Vector3(5, 0, 0), feste.transform.position);
		var titles = Actor<TextCutscene>("Titles");
		Frames(1);
		titles.SendMessage("Print", Args(text: 5003));
		Assert.Equal("We did it! The road is free.", bubble.textLabel.text);
		titles.SendMessage("Clear", Args());
		Assert.False(bubble.isActiveAndEnabled);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void TimedAnimationHandsOverToTheNext()
	{
		var anim = feste.GetComponent<Animator>();
		feste.SendMessage("AnimNext", Args("Idle"));
		// With 0.5 and 0.5 given, Bow is still playing at 0.9 seconds, and Idle, queued by
		// AnimNext, has taken over by 1.1.
		feste.SendMessage("AnimTime", Args("Bow", 0.5f, 0.5f));
		EngineHost.Run(0.9f);
		Assert.Equal("Bow", anim.PlayedState);
		EngineHost.Run(0.2f);
		Assert.Equal("Idle", anim.PlayedState);
	}

	[Fact]
	public void FiguresShowOneAtATimeAndIdleVariesAfterItsMaximum()
	{
		var go = Inactive("Figures", feste.transform);
		var ch = feste.choreographer = go.AddComponent<Choreographer>();
		GameObject idle = Figure("Idle", go, GAFWrapMode.Loop), yawn = Figure("Yawn", go, GAFWrapMode.Once);
		ch.figures = new[] { idle, yawn };
		go.SetActive(true);
		Assert.True(idle.activeSelf);
		EngineHost.Run(0.5f);
		var clip = idle.GetComponent<GAFMovieClip>();
		uint frame = clip.currentFrame;
		// Make returns the clip's length: 15 frames at the 10 given in GAFSettings is 1.5 seconds.
		// Making the already playing Idle keeps its frame, and passing true for Yawn returns 0 and
		// leaves it on frame 15.
		Assert.Equal(1.5f, ch.Make("Idle"), 3);
		Assert.Equal(frame, clip.currentFrame);
		Assert.Equal(1.5f, ch.Make("Yawn"), 3);
		Assert.Equal(0, ch.Make("Yawn", true));
		Assert.Equal(15u, yawn.GetComponent<GAFMovieClip>().currentFrame);
		// With the default state capped at one second and the draw fixed, SetDefault is expected
		// to switch to Yawn after about a second and return to Idle once Yawn's 1.5 seconds are
		// over.
		feste.defaultStateTimeMax = 1;
		feste.additionalStates = new[] { "Bow", "Yawn" };
		EngineHost.FixRandom(1);
		feste.SendMessage("SetDefault", Args());
		EngineHost.Run(1.05f);
		Assert.True(yawn.activeSelf);
		EngineHost.Run(1.5f);
		Assert.True(idle.activeSelf);
		feste.SendMessage("AnimOnce", Args("Yawn"));
		EngineHost.Run(1.4f);
		Assert.True(yawn.activeSelf);
		feste.SendMessage("AnimNext", Args("Idle"));
		EngineHost.Run(0.2f);
		Assert.True(idle.activeSelf);
	}

	static GameObject Figure(string name, GameObject parent, GAFWrapMode mode)
	{
		var clip = Child(name, parent).AddComponent<GAFMovieClip>();
		clip.currentSequence = new GAFSequence(0, 15); clip.settings = new GAFSettings(10); clip.wrapMode = mode;
		return clip.gameObject;
	}

	[Fact]
	public void FadesInAndOutAndTurnsOffAfterVanishing()
	{
		var sprite = feste.GetComponent<SpriteRenderer>();
		feste.SendMessage("Anim", Args("Vanish"));
		EngineHost.Run(0.5f);
		Assert.Equal(0.5f, sprite.color.a, 1);
		EngineHost.Run(0.6f);
		Assert.Equal(0, sprite.color.a);
		// Appear is expected to restore full alpha with no time passing.
		feste.SendMessage("Anim", new EventArgs(S("", "", s: "Appear"), true));
		Assert.Equal(1, sprite.color.a);
		// The object is expected to switch off between 0.4 and 0.6 seconds after this message.
		feste.SendMessage("VanishOff", Args(x: 0.3f, y: 0.2f));
		EngineHost.Run(0.4f);
		Assert.True(feste.gameObject.activeSelf);
		EngineHost.Run(0.2f);
		Assert.False(feste.gameObject.activeSelf);
	}

	[Fact]
	public void FacesTheGivenSideAndPlaces()
	{
		feste.DefaultFacing = Facing.Right;
		feste.SendMessage("SetFacing", Args(x: -1));
		Assert.Equal(-1, feste.transform.localScale.x);
		feste.SendMessage("Place", Args(x: 2, y: 3));
		Assert.Equal(new Vector3(2, 3, 0), feste.transform.localPosition);
		// Any positive x counts as the right side, so 3 gives x scale 1 with DefaultFacing Right,
		// while -1 flips it.
		feste.SendMessage("SetFacing", Args(x: 3));
		Assert.Equal(1, feste.transform.localScale.x);
	}

	[Fact]
	public void GameScenePansThroughItsScrollWithinBounds()
	{
		// The camera view is 10 by 8 over a backdrop of 20 by 10. Going to (8, 9) is expected to
		// stop at x 5, which is (20 - 10) / 2, and one above the camera, which is (10 - 8) / 2.
		cam.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(10, 8);
		var back = Inactive("Back");
		back.AddComponent<BoxCollider2D>().size = new Vector2(20, 10);
		back.AddComponent<SimplePanGesture>();
		var scroll = back.AddComponent<SceneScroll>();
		scroll.isEnabled = true;
		var scene = Actor<GameScene>("Game Scene");
		scene.sceneScroll = scroll;
		back.SetActive(true);
		scene.SendMessage("Go", new EventArgs(S("", "", x: 8, y: 9), true));
		Assert.Equal(new Vector3(5, cam.transform.position.y + 1, 0), scene.transform.position);
	}
}
