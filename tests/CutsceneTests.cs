/*
 * Sets up a shared scene for cutscene tests and checks CutscenePlayer and CutscenePlayerLocal.
 * Stages send named acts to named objects, each stage holds on its own wait condition, and the
 * target's Done runs once the last stage completes. CutsceneLevel's constructor creates the
 * camera, music, sound, goal, pause button, bubble, Feste and the Director caller, wires their
 * references, switches them on together and runs one frame. S, Args and Desc then build stages,
 * message arguments and cutscene descriptions for each test.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using It = CutsceneDesc.StageIteration;

/// <summary>
/// CutsceneLevel names this object Director, so Play calls given Director and Done land here, and
/// done counts them.
/// </summary>
public class CutsceneCaller : MonoBehaviour { public int done; void Done() { done++; } }

/// <summary>A scene with camera, music, sound, goal, pause button, bubble, player and Feste.</summary>
public abstract class CutsceneLevel : EngineTest
{
	protected Camera cam; protected CutscenePlayer player; protected PauseButton pause; protected Bubble bubble;
	protected Character feste; protected CutsceneCaller caller;

	protected CutsceneLevel()
	{
		// The MainCamera tag lets lookups of the main camera find this one.
		var c = Inactive("Main Camera"); c.tag = "MainCamera"; cam = c.AddComponent<Camera>();
		var gc = c.AddComponent<GameCamera>();
		gc.buttonPause = Child("P", c); gc.buttonHelp = Child("H", c); gc.buttonSelect = Child("M", c); gc.borderSide = Child("B", c);
		var m = Inactive("Conductor"); m.AddComponent<AudioSource>(); m.AddComponent<Conductor>();
		var s = Inactive("Sound"); s.AddComponent<Sound>().sounds = new[] { new AudioClip("voice", 1) };
		var cs = Inactive("Cutscene"); player = cs.AddComponent<CutscenePlayer>();
		var g = Inactive("Goal", null, true); g.AddComponent<Animator>(); var goal = g.AddComponent<Goal>();
		// Both pan fields share a single child object.
		goal.GoalTab = g.AddComponent<Image>(); goal.GoalText = g.AddComponent<Text>(); goal.goalPanDown = goal.goalPanUp = Child("Pan", g);
		player.goal = goal;
		var p = Inactive("Pause Button", null, true); pause = p.AddComponent<PauseButton>(); pause.goal = goal;
		pause.pauseCurtain = p.AddComponent<Image>(); pause.pauseCollider = p.AddComponent<BoxCollider2D>();
		pause.HelpButton = Child("Help", p).AddComponent<Button>();
		var b = Inactive("Bubble", null, true); b.AddComponent<Image>(); bubble = b.AddComponent<Bubble>();
		bubble.gameCamera = gc; bubble.textLabel = Child("Label", b).AddComponent<Text>(); bubble.textHolder = Child("Holder", b);
		bubble.buttonMissClick = bubble.textHolder; bubble.prefubAnimation = Child("Pop", b);
		bubble.prefubAnimation.AddComponent<GAF.Core.GAFMovieClip>().wrapMode = GAF.Core.GAFWrapMode.Once;
		bubble.bubbleHighlight = Child("Light", b).AddComponent<SpriteRenderer>(); bubble.cutscenePlayer = player;
		// Tests find these clips by the names pop and miss among the scene's AudioSources.
		bubble.sounds = new[] { new AudioClip("pop", 0.2f) }; bubble.audioMissClick = new AudioClip("miss", 0.3f);
		feste = Actor<FesteCharacter>("Feste");
		caller = Inactive("Director").AddComponent<CutsceneCaller>();
		// Everything is switched on together only after all references are set.
		foreach (var go in new[] { c, m, s, cs, g, p, b, caller.gameObject }) go.SetActive(true);
		Frames(1);
	}

	protected static GameObject Child(string name, GameObject parent)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// Each character gets an Animator, a SpriteRenderer and a Head child at local (0, 2, 0) as
	/// TextPos, the point its speech bubble is placed from.
	/// </summary>
	protected static T Actor<T>(string name) where T : Character
	{
		var go = Inactive(name); go.AddComponent<Animator>(); go.AddComponent<SpriteRenderer>();
		var a = go.AddComponent<T>(); a.TextPos = Child("Head", go).transform; a.TextPos.localPosition = new Vector3(0, 2, 0);
		go.SetActive(true);
		return a;
	}

	/// <summary>
	/// By default a stage does not wait. Tag names the target object and act names the message sent
	/// to it.
	/// </summary>
	protected static CutsceneDesc.Stage S(string tag, string act, It wait = It.DontWait, string s = "", float x = 0, float y = 0,
		int text = 0, float duration = 0, string sound = "")
	{
		return new CutsceneDesc.Stage { Tag = tag, Act = act, Iteration = wait, String = s, Vector = new Vector2(x, y),
			LocalizationTextID = text, Duration = duration, Sound = sound };
	}

	protected static EventArgs Args(string s = "", float x = 0, float y = 0, int text = 0, string sound = "")
	{
		// Wraps a one-off DontWait stage so tests can send a message to an object directly.
		return new EventArgs(S("", "", It.DontWait, s, x, y, text, 0, sound));
	}

	protected static CutsceneDesc Desc(string name, params CutsceneDesc.Stage[] stages)
	{
		var d = new GameObject(name).AddComponent<CutsceneDesc>();
		d.Stages = new List<CutsceneDesc.Stage>(stages);
		return d;
	}
}

/// <summary>A cutscene plays its stages through the global player.</summary>
public class CutsceneTests : CutsceneLevel
{
	[Fact]
	public void StagesSendTheirActsAndWaitUpToTheCallback()
	{
		int all = 0; bool playingInside = true;
		// The callback records whether the player still reports playing while it runs, and the
		// test expects it not to.
		player.callBackAllActsComplete = () => { all++; playingInside = player.IsPlaying; };
		// There are six stages: a line waiting for a tap, a speed given as the string "2", a walk
		// waited on until it ends, an achievement waiting for a tap, a one-second pause, and
		// ShutUp waiting up to 9 seconds or a tap.
		Desc("Intro", S("Feste", "Say", It.WaitForTap, text: 5001), S("Feste", "SetSpeed", s: "2"), S("Feste", "Go", It.WaitForAct, x: 3),
			S("Game", "Achieve", It.WaitForTap, s: "3"), S("", "", It.WaitForSec, duration: 1),
			S("Feste", "ShutUp", It.WaitForSecOrTap, duration: 9)).Play("Director", "Done", false);
		// Gameplay is off while the global player runs and comes back only after the callback, as
		// checked at the end.
		Assert.False(pause.IsEnabledGameplay);
		Frames(30);
		Assert.Equal("What a quiet road... too quiet.", bubble.textLabel.text);
		Assert.Equal(Vector3.zero, feste.transform.position);
		bubble.OnClick();
		// Two seconds cover the walk from 0 to 3 at speed 2, which takes 1.5 seconds.
		EngineHost.Run(2);
		Assert.Equal(new Vector3(3, 0, 0), feste.transform.position);
		Assert.Contains("Log: Achievement unlocked: CallToAdventure", Log);
		Assert.True(bubble.isActiveAndEnabled);
		EngineHost.Run(1);
		Assert.False(bubble.isActiveAndEnabled);
		Assert.Equal(0, caller.done);
		// The click ends ShutUp's 9-second wait early.
		player.OnClicked();
		Frames(1);
		Assert.Equal(1, caller.done); Assert.Equal(1, all); Assert.False(playingInside);
		Assert.True(pause.IsEnabledGameplay);
		Assert.Contains("Log: Historian: CutsceneStart Intro", Log);
		Assert.Contains("Log: Historian: CutsceneFinish Intro", Log);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void FastForwardRunsEveryStageInTheCallSilently()
	{
		// A five-second cutscene is already playing when the fast-forwarded one starts.
		Desc("Wait", S("Feste", "Place", It.WaitForSec, x: 1, duration: 5)).Play("", "", false);
		Frames(1);
		// The fast-forwarded Play runs on a worker thread, so a hang shows up as the five-second
		// Wait timing out instead of blocking the test.
		var skip = System.Threading.Tasks.Task.Run(() => Desc("Intro", S("Feste", "Say", It.WaitForTap, text: 5001, sound: "voice"),
			S("Ghost", "Say"), S("Feste", "Go", It.WaitForAct, x: 3), S("Sound", "Play", It.WaitForSec, s: "voice", duration: 5)).Play("Director", "Done", true));
		Assert.True(skip.Wait(5000));
		// Ghost names no object, so an error is logged and the remaining stages still run.
		Assert.Contains("Error: Object 'Ghost' not found", Log);
		Assert.Equal(new Vector3(3, 0, 0), feste.transform.position);
		Assert.Equal(1, caller.done);
		Assert.False(bubble.isActiveAndEnabled);
		Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying);
	}

	[Fact]
	public void EachWaitHoldsUntilItsConditionAndAStaleTapIsDropped()
	{
		// The waits are one frame, then 0.5 seconds or a tap, then the end of the Go act, then a
		// tap, then none.
		Desc("Waits", S("Feste", "Place", It.WaitForFrame, x: 1), S("Feste", "Place", It.WaitForSecOrTap, x: 2, duration: 0.5f),
			S("Feste", "Go", It.WaitForAct, x: 3), S("Feste", "Place", It.WaitForTap, x: 4), S("Feste", "Place", x: 5)).Play("", "", false);
		Frames(1);
		Assert.Equal(1, feste.transform.position.x);
		Frames(1);
		Assert.Equal(2, feste.transform.position.x);
		EngineHost.Run(0.45f);
		Assert.Equal(2, feste.transform.position.x);
		EngineHost.Run(0.1f);
		// This click arrives while Go is still running and is expected to be dropped. Feste stays
		// at 4 until the second click below.
		player.OnClicked();
		EngineHost.Run(1.1f);
		Assert.Equal(4, feste.transform.position.x);
		player.OnClicked();
		Frames(1);
		Assert.Equal(5, feste.transform.position.x);
	}

	[Fact]
	public void LocalPlayerLeavesGameplayOnAndCanStartTheNextFromItsCallback()
	{
		// A local player on the Director object, which unlike the global player leaves gameplay
		// enabled.
		var local = caller.gameObject.AddComponent<CutscenePlayerLocal>();
		int n = 0;
		// n lets only the first completion start Next, so Next's own completion does not start it
		// again.
		local.callBackAllActsComplete = () => { if (n++ == 0) local.Play(Desc("Next", S("Feste", "Place", x: 2))); };
		local.Play(Desc("First", S("Game", "Achieve", It.WaitForTap, s: "x"), S("Feste", "Place", It.WaitForTap, x: 1)));
		Assert.True(pause.IsEnabledGameplay);
		Frames(1);
		local.OnClicked();
		Frames(2);
		Assert.Equal(2, feste.transform.position.x);
		// An unknown achievement index is logged as an error without stopping the cutscene.
		Assert.Contains("Error: Achievement index 'x' is not recognise", Log);
		Assert.Contains("Log: Historian: CutsceneFinish Next", Log);
	}
}
