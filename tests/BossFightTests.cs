/*
 * Builds a whole boss-fight level through reflection and drives it with HUD button presses and
 * engine time, checking labels, health, statuses and how each fight ends. BossFightScene.Build
 * wires the shared level objects, the HUD's Text, Slider and Button fields, a fork with two ways
 * and the fight's own cutscene and object fields. It switches them on together and runs one frame.
 * Settle, Press, Boss and Turns then play whole turns against the fight. EngineHost.FixRandom is
 * called with fixed values before chance-dependent turns, so the asserted numbers repeat.
 * ForkTests reuses the same level to check that the fork follows the way a fight or a cutscene
 * set.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A level with a boss fight, its HUD and the fork after it.</summary>
public abstract class BossFightScene : EngineTest
{
	/// <summary>
	/// Sits on the object named Director, which the tests pass to Play along with the method name
	/// Done. It is reached by that name rather than a direct call, so calls counts how many times a
	/// finished act reported back.
	/// </summary>
	public class Receiver : MonoBehaviour { public int calls; void Done() { calls++; } }

	/// <summary>
	/// Set by Build. Settle, Press and Turns all read ui, so Build must run before any of them.
	/// </summary>
	protected BossFightUI ui;
	protected ForkGameDirector fork;
	protected Receiver receiver;

	/// <summary>
	/// Children get a RectTransform so they can sit in the UI hierarchy under their parent.
	/// </summary>
	static GameObject Child(string name, GameObject parent)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// A negative seconds value leaves the stage list empty. Otherwise there is one WaitForSec
	/// stage of that length that sends act to the object named by tag, with x as the vector's x.
	/// For example, Cut("Choose", 0, "Fork", "SetNextActWay", 1) sends SetNextActWay with x 1 to
	/// Fork.
	/// </summary>
	protected static CutsceneDesc Cut(string name, float seconds, string tag = null, string act = null, float x = 0)
	{
		var desc = new GameObject(name).AddComponent<CutsceneDesc>();
		if (seconds >= 0)
			desc.Stages.Add(new CutsceneDesc.Stage { Tag = tag, Act = act, Vector = new Vector2(x, 0), Iteration = CutsceneDesc.StageIteration.WaitForSec, Duration = seconds });
		return desc;
	}

	// A level with the shared parts a fight uses, the fight's HUD, a fork with a win and a lose way, and the fight.
	protected T Build<T>() where T : MonoBehaviour
	{
		// Shared level pieces the fight and its HUD rely on: a cutscene player, a conductor with
		// its AudioSource, a goal with its tab, text and pan objects, and a pause button tied to
		// that goal.
		var cutscene = Inactive("Cutscene");
		cutscene.AddComponent<CutscenePlayer>();
		var conductor = Inactive("Conductor");
		conductor.AddComponent<AudioSource>();
		conductor.AddComponent<Conductor>();
		var goalObj = Inactive("Goal", null, true);
		goalObj.AddComponent<Animator>();
		var goal = goalObj.AddComponent<Goal>();
		goal.GoalTab = Child("Tab", goalObj).AddComponent<Image>();
		goal.GoalText = Child("Text", goalObj).AddComponent<Text>();
		goal.goalPanDown = Child("Down", goalObj);
		goal.goalPanUp = Child("Up", goalObj);
		var pauseObj = Inactive("Pause Button", null, true);
		var pause = pauseObj.AddComponent<PauseButton>();
		pause.pauseCurtain = Child("Curtain", pauseObj).AddComponent<Image>();
		pause.pauseCollider = pauseObj.AddComponent<BoxCollider2D>();
		pause.goal = goal;
		pause.HelpButton = Child("Help", pauseObj).AddComponent<Button>();
		// The callback target is a plain object named Director, matching the name the tests give
		// Play.
		receiver = new GameObject("Director").AddComponent<Receiver>();

		var hud = Inactive("HUD", null, true);
		ui = hud.AddComponent<BossFightUI>();
		// Every public Text field of the HUD, except labels whose names start with Button, gets
		// its own child, and so does every Slider field. The button labels are left to the loop
		// below, which puts each label under its own button.
		foreach (var f in typeof(BossFightUI).GetFields())
		{
			if (f.FieldType == typeof(Text) && !f.Name.StartsWith("Button")) f.SetValue(ui, Child(f.Name, hud).AddComponent<Text>());
			if (f.FieldType == typeof(Slider)) f.SetValue(ui, Child(f.Name, hud).AddComponent<Slider>());
		}
		// Button1..Button4 and Button1Text..Button4Text are looked up by name. If the HUD lacks
		// one, GetField returns null and SetValue throws.
		for (int i = 1; i <= 4; i++)
		{
			var button = Child("Button" + i, hud);
			button.AddComponent<Button>();
			typeof(BossFightUI).GetField("Button" + i).SetValue(ui, button);
			typeof(BossFightUI).GetField("Button" + i + "Text").SetValue(ui, Child("Text", button).AddComponent<Text>());
		}

		var forkObj = Inactive("Fork");
		fork = forkObj.AddComponent<ForkGameDirector>();
		// Way 0 is the one-second Win cutscene and way 1 the one-second Lose cutscene. winWay and
		// loseWay below point the fight at these indices.
		fork.actWays = new UnityEngine.Object[] { Cut("Win", 1), Cut("Lose", 1) };

		var fightObj = Inactive(typeof(T).Name);
		var fight = fightObj.AddComponent<T>();
		foreach (var f in typeof(T).GetFields())
		{
			// Each CutsceneDesc field of the fight gets a one-second cutscene named after the
			// field, except fields ending in Idle, which get an empty one (seconds -1). Each
			// GameObject field whose name starts with Obj gets a new object named without that
			// prefix, so ObjLazy becomes an object named Lazy.
			if (f.FieldType == typeof(CutsceneDesc)) f.SetValue(fight, Cut(f.Name, f.Name.EndsWith("Idle") ? -1 : 1));
			if (f.FieldType == typeof(GameObject) && f.Name.StartsWith("Obj")) f.SetValue(fight, new GameObject(f.Name.Substring(3)));
		}
		// Every fight type passed as T must declare these four public fields.
		typeof(T).GetField("BossFightHUD").SetValue(fight, hud);
		typeof(T).GetField("forkGameDirector").SetValue(fight, fork);
		typeof(T).GetField("winWay").SetValue(fight, 0);
		typeof(T).GetField("loseWay").SetValue(fight, 1);
		ui.BossFightObj = fightObj;

		// Objects are switched on only after all their fields are set, and one frame then runs, so
		// the components start with their references in place.
		foreach (var go in new[] { cutscene, conductor, goalObj, pauseObj, forkObj, fightObj }) go.SetActive(true);
		Frames(1);
		return fight;
	}

	// Runs frames until the turn is back with the player (true) or the fight is over (false).
	protected bool Settle()
	{
		// Stops when Button1 is active again (the player's turn), when the HUD is gone (the fight
		// is over), or after 1000 frames. If the cap is hit while the HUD is still up, it still
		// returns true.
		for (int i = 0; i < 1000 && !ui.Button1.activeSelf && ui.gameObject.activeSelf; i++) Frames(1);
		return ui.gameObject.activeSelf;
	}

	protected void Press(int button)
	{
		// Settling first keeps a press from landing while the previous turn still plays. The
		// result is ignored, so a press after the fight ends still reaches the HUD.
		Settle();
		ui.ButtonPressed(button);
	}

	// The characters' cutscenes end and the boss takes its turn.
	protected static void Boss() { EngineHost.Run(1.1f); }

	protected void Turns(string presses)
	{
		// Each character is a button digit pressed and then followed by the boss's turn, so "1234"
		// runs four full turns.
		foreach (var c in presses) { Press(c - '0'); Boss(); }
	}

	/// <summary>
	/// Interactable is separate from activeSelf: a button can be shown while still waiting out its
	/// turns-left count.
	/// </summary>
	protected static bool Usable(GameObject button) { return button.GetComponent<Button>().interactable; }
}

/// <summary>Boss fights 1, 2, 3 with their HUD, their rules and both endings.</summary>
public class BossFightTests : BossFightScene
{
	[Fact]
	public void Fight1PlaysARoundThroughTheHud()
	{
		var fight = Build<BossFight1>();
		// Director and Done name the end callback. The last argument false plays normally, while
		// ForkTests passes true to finish at once.
		fight.Play("Director", "Done", false);
		Assert.Equal("Feste", ui.Fighter1.text);
		Assert.Equal("Madlen", ui.Fighter2.text);
		Assert.Equal("10/10", ui.Fighter1HealthText.text);
		Assert.Equal("20/20", ui.Fighter2HealthText.text);
		Assert.Equal("Walk away\nblocks the next attack", ui.Button1Text.text);
		Assert.Equal("Throw a tantrum\nturns left: 1", ui.Button3Text.text);
		Assert.False(Usable(ui.Button3));
		// Set just before the press, so the damage on both sides of this round repeats from run to
		// run.
		EngineHost.FixRandom(3);
		Press(2);
		Assert.Equal("18/20", ui.Fighter2HealthText.text);
		Assert.Equal("-2", ui.Fighter2Status.text);
		// The buttons hide while the turn plays out and return only after the characters'
		// cutscenes. That is why another Run follows the boss before the buttons are checked
		// again.
		Assert.False(ui.Button1.activeSelf);
		Boss();
		Assert.Equal("7/10", ui.Fighter1HealthText.text);
		Assert.Equal("-3", ui.Fighter1Status.text);
		Assert.False(ui.Button1.activeSelf);
		EngineHost.Run(1.1f);
		Assert.True(ui.Button4.activeSelf);
		// Once its turns-left count has run out, button 3's label switches from the count to its
		// effect, and the button becomes usable.
		Assert.Equal("Throw a tantrum\n1-5 damage", ui.Button3Text.text);
		Assert.True(Usable(ui.Button3));
		Assert.Equal("Take a nap\nturns left: 1", ui.Button4Text.text);
		// Log gathers the engine's log output, and no exception may appear in it during the round.
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void Fight2PlaysARoundThroughTheHud()
	{
		var fight = Build<BossFight2>();
		fight.Play("Director", "Done", false);
		Assert.Equal("Lazy", ui.Fighter2.text);
		Assert.Equal("50/50", ui.Fighter2HealthText.text);
		Assert.Equal("Sit down\n1 damage, +3 max health", ui.Button1Text.text);
		Assert.Equal("Run\nturns left: 1", ui.Button2Text.text);
		Assert.False(Usable(ui.Button2));
		// Sit down raises Feste's maximum from 10 to 13 without healing, which gives 10/13, and
		// deals 1 to Lazy (50 to 49).
		Press(1);
		Assert.Equal("10/13", ui.Fighter1HealthText.text);
		Assert.Equal("49/50", ui.Fighter2HealthText.text);
		Assert.Equal("+3 max health", ui.Fighter1Status.text);
		Assert.False(ui.Button1.activeSelf);
		Boss();
		Assert.Equal("8/13", ui.Fighter1HealthText.text);
		Assert.Equal("-2", ui.Fighter1Status.text);
		Assert.False(ui.Button1.activeSelf);
		EngineHost.Run(1.1f);
		Assert.True(ui.Button1.activeSelf);
		Assert.Equal("Sit down\nturns left: 1", ui.Button1Text.text);
		Assert.Equal("Run\n1 damage, heals 1", ui.Button2Text.text);
		EngineHost.FixRandom(5);
		Press(2);
		Boss();
		Assert.Equal("-5", ui.Fighter1Status.text);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void Fight3PlaysARoundThroughTheHud()
	{
		var fight = Build<BossFight3>();
		fight.Play("Director", "Done", false);
		Assert.Equal("Madlen", ui.Fighter1.text);
		Assert.Equal("LynRyne", ui.Fighter2.text);
		Assert.Equal("25/30", ui.Fighter1HealthText.text);
		Assert.Equal("Hit\n2 damage", ui.Button1Text.text);
		Assert.Equal("Call a child\nturns left: 8", ui.Button4Text.text);
		Assert.False(Usable(ui.Button4));
		// Two values are queued for this round's chance results. The +4 heal (25 to 29) and the
		// boss's -2 below match them in order.
		EngineHost.FixRandom(4, 2);
		Press(3);
		Assert.Equal("29/30", ui.Fighter1HealthText.text);
		Assert.Equal("+4", ui.Fighter1Status.text);
		Assert.False(ui.Button1.activeSelf);
		Boss();
		Assert.Equal("27/30", ui.Fighter1HealthText.text);
		Assert.Equal("-2", ui.Fighter1Status.text);
		EngineHost.Run(1.1f);
		Assert.True(ui.Button1.activeSelf);
		Assert.Equal("Drink water\nturns left: 1", ui.Button3Text.text);
		Assert.Equal("Scream\nturns left: 1", ui.Button2Text.text);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void Fight1ShieldScreamAndHeal()
	{
		Build<BossFight1>().Play("Director", "Done", false);
		EngineHost.FixRandom(2);
		// Button 3 is still counting down, so a direct press is expected to change nothing:
		// Button1 stays up and the boss keeps 20.
		ui.ButtonPressed(3);
		Assert.True(ui.Button1.activeSelf);
		Assert.Equal("20/20", ui.Fighter2HealthText.text);
		Turns("1");
		Assert.Equal("10/10", ui.Fighter1HealthText.text);
		Turns("2");
		Assert.Equal("Preparing to scream", ui.Fighter2Status.text);
		// Walking away blocks the scream prepared on the previous turn, so Feste stays at 10 and
		// his status reads Blow ignored.
		Turns("1");
		Assert.Equal("Blow ignored", ui.Fighter1Status.text);
		Assert.Equal("10/10", ui.Fighter1HealthText.text);
		Turns("2");
		Assert.Equal("8/10", ui.Fighter1HealthText.text);
		Turns("2");
		Assert.Equal("17/20", ui.Fighter2HealthText.text);
		Assert.Equal("+3", ui.Fighter2Status.text);
	}

	[Fact]
	public void Fight2GrowthFakeDeathAndFesteMoves()
	{
		var fight = Build<BossFight2>();
		fight.Play("Director", "Done", false);
		EngineHost.FixRandom(1, 1, 1);
		Turns("1234");
		Assert.Equal("45/50", ui.Fighter2HealthText.text);
		Press(1);
		Assert.Equal("Blow ignored", ui.Fighter2Status.text);
		Assert.Equal("45/50", ui.Fighter2HealthText.text);
		Assert.Equal("6/16", ui.Fighter1HealthText.text);
		Boss();
		Press(2);
		Assert.Equal("+2", ui.Fighter1Status.text);
		Assert.Equal("-2", ui.Fighter2Status.text);
		Boss();
		Assert.Equal("Lazy grows", ui.Fighter2Status.text);
		// Strings are compared so that small float error in the scale does not fail the check. The
		// negative x keeps Lazy mirrored while it grows to 1.8.
		Assert.Equal(new Vector3(-1.8f, 1.8f, 1.8f).ToString(), fight.ObjLazy.transform.localScale.ToString());
		Turns("4");
		Assert.Equal("+6", ui.Fighter2Status.text);
		Turns("1");
		Assert.Equal("-2", ui.Fighter1Status.text);
	}

	[Fact]
	public void Fight3ScreamStealPowerAndChildren()
	{
		Build<BossFight3>().Play("Director", "Done", false);
		EngineHost.FixRandom(1, 1, 1, 1, 1, 5, 5, 1);
		Turns("11");
		Press(2);
		Assert.Equal("Preparing to scream", ui.Fighter1Status.text);
		Boss();
		Assert.Equal("8", ui.Fighter2Status.text);
		Assert.Equal("20/20", ui.Fighter2HealthText.text);
		Press(2);
		Assert.Equal("Blow ignored", ui.Fighter2Status.text);
		Boss();
		Assert.Equal("Steals health", ui.Fighter2Status.text);
		Assert.Equal("23/27", ui.Fighter1HealthText.text);
		Assert.Equal("20/23", ui.Fighter2HealthText.text);
		Turns("1");
		Assert.Equal("-18", ui.Fighter1Status.text);
		Turns("11143434");
		Press(1);
		// After enough presses of button 4 its label reports every child present, and the button
		// stays unusable.
		Assert.Equal("All children are here", ui.Button4Text.text);
		Assert.False(Usable(ui.Button4));
		Assert.Equal("-8", ui.Fighter2Status.text);
	}

	[Theory]
	[InlineData(typeof(BossFight1), "22222412224222422", 2, 0)]
	[InlineData(typeof(BossFight1), "2", 2, 1)]
	[InlineData(typeof(BossFight2), "1231213423423423121321", 1, 0)]
	[InlineData(typeof(BossFight2), "4", 4, 1)]
	[InlineData(typeof(BossFight3), "111221122", 1, 0)]
	[InlineData(typeof(BossFight3), "1", 3, 1)]
	public void FightsEndOnEitherSide(Type type, string presses, int draw, int way)
	{
		// Build is protected and generic, so it is found with NonPublic binding and closed over
		// the test's fight type. The cast requires every fight type to implement IAct.
		var fight = (IAct)typeof(BossFightScene).GetMethod("Build", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(type).Invoke(this, null);
		// Every queued value is draw, so the outcome depends only on the press script.
		EngineHost.FixRandom(Enumerable.Repeat(draw, 30).ToArray());
		fight.Play("Director", "Done", false);
		// Each pass takes the next press of the script. A longer script must end the fight before
		// it runs out, while a one-character script such as "4" repeats until the fight ends.
		for (int turn = 0; Settle(); turn++)
		{
			Assert.True(turn < presses.Length || presses.Length == 1);
			Turns(presses.Substring(turn % presses.Length, 1));
		}
		// Way 0 is Win and way 1 is Lose. Done must be called exactly once, and the fight object
		// ends up switched off.
		Assert.Equal(way, fork.nextActWay);
		Assert.Equal(1, receiver.calls);
		Assert.False(((MonoBehaviour)fight).gameObject.activeSelf);
	}
}

/// <summary>The fork plays the way a fight or a cutscene chose after it.</summary>
public class ForkTests : BossFightScene
{
	[Fact]
	public void AForkAfterAFightPlaysTheWayTheFightChose()
	{
		var fight = Build<BossFight1>();
		// The scene's acts in order are the fight (index 0), the fork (index 1) and a one-second
		// After cutscene (index 2).
		var scene = Inactive("SceneController").AddComponent<SceneController>();
		scene.acts = new UnityEngine.Object[] { fight, fork, Cut("After", 1) };
		scene.gameObject.SetActive(true);
		Frames(1);
		Assert.True(ui.gameObject.activeSelf);
		// 99 is none of the four buttons. The asserts that follow expect it to end the fight at
		// once with the win, hiding the HUD and moving the scene to act 1, the fork.
		Press(99);
		Assert.False(ui.gameObject.activeSelf);
		Assert.Equal(1, Game.GetCurrentAct());
		// The fork plays only Win, reports Complete, and the scene then starts act 2.
		EngineHost.Run(1.1f);
		Assert.Contains("Historian: CutsceneFinish Win", Log);
		Assert.DoesNotContain("CutsceneStart Lose", Log);
		Assert.Equal(Gameplay.Status.Complete, fork.GameplayStatus);
		Assert.Equal(2, Game.GetCurrentAct());
		Assert.Contains("Historian: CutsceneStart After", Log);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void ForkWaysFromACutsceneFastForwardAndOutOfRange()
	{
		var fight = Build<BossFight3>();
		// A zero-second stage sends SetNextActWay with x 1 to Fork, with no callback target. Two
		// frames let it run.
		Cut("Choose", 0, "Fork", "SetNextActWay", 1).Play(null, null, false);
		Frames(2);
		Assert.Equal(1, fork.nextActWay);
		// Fast-forwarding the fight calls Done at once and leaves the way chosen by the cutscene
		// unchanged.
		fight.Play("Director", "Done", true);
		Assert.Equal(1, receiver.calls);
		Assert.Equal(1, fork.nextActWay);
		Assert.False(fight.gameObject.activeSelf);
		fork.Play("Director", "Done", false);
		EngineHost.Run(1.1f);
		Assert.Contains("Historian: CutsceneFinish Lose", Log);
		Assert.Equal(2, receiver.calls);
		// Way 2 lies past the end of actWays. The fork is still expected to call Done without
		// starting another cutscene.
		fork.nextActWay = 2;
		fork.Play("Director", "Done", false);
		Assert.Equal(3, receiver.calls);
		// Splitting on the marker gives one more piece than there are matches, so this checks that
		// Lose started only once.
		Assert.Equal(1, Log.Split("CutsceneStart Lose").Length - 1);
	}
}
