/*
 * Registers the level "Road" with a builder, loads it, then steps the engine in 1/60 s frames
 * until the scene's fork act reports Complete or game time reaches Bound. BuildLevel creates every
 * root object inactive, wires the components' fields to each other, and then activates the roots
 * in creation order. It keeps the bubble, goal, hud and fork in static fields for the loop to
 * read. Each frame the loop turns the screen state into one line with Screen and prints it when it
 * changes. After the screen has held for one second since the last change or action, the loop taps
 * the bubble or picks a fight button through Choose.
 */
using System.Collections.Generic;
using System.Globalization;
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;
using It = CutsceneDesc.StageIteration;

/// <summary>
/// Does the engine's part for one scene: lays out the level "Road" as its level file would, loads it, runs frames
/// and acts as the player (taps the bubble, presses the fight's buttons), printing what the screen shows.
/// Exits 0 once the scene's last act (the fork after the fight) has completed.
/// </summary>
static class Program
{
	const float Bound = 300;   // seconds of game time
	/// <summary>
	/// Every root made by Root, in creation order; BuildLevel activates them from this list once
	/// all wiring is done.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// One shared 4x4 sprite, pivot centred, 100 pixels per unit, given to every Image and
	/// SpriteRenderer the level needs.
	/// </summary>
	static readonly Sprite blank = Sprite.Create(new Texture2D(4, 4, TextureFormat.RGB24, false), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100);
	/// <summary>
	/// Set by BuildLevel and read by Main, Choose and Screen; fork stays null until the level has
	/// been built, and Main skips frames until then.
	/// </summary>
	static Bubble bubble;
	static Goal goal;
	static BossFightUI hud;
	static ForkGameDirector fork;

	static int Main()
	{
		EngineHost.RegisterLevel("Road", 1, BuildLevel);
		Application.LoadLevel("Road");
		string shown = null;
		float since = 0;
		bool screamComing = false;
		// Each pass advances one frame; the loop returns 1 if game time reaches Bound before the
		// fork completes.
		while (Time.time < Bound)
		{
			EngineHost.Frame(1f / 60f);
			if (fork == null) continue;
			if (fork.GameplayStatus == Gameplay.Status.Complete)
			{
				Print("the scene's last act has completed");
				return 0;
			}
			string now = Screen();
			// since restarts whenever the screen text changes, so the one-second wait below counts
			// from the last visible change.
			if (now != shown) { shown = now; since = Time.time; Print("screen: " + now); }
			// Checked on every frame, before the wait, so a status shown only briefly still sets
			// the flag; the flag stays set until button 1 is chosen.
			if (hud.Fighter2Status.text == ClerkGame.GetText(1003)) screamComing = true;
			if (Time.time - since < 1) continue;   // the player reads what shows first
			// The bubble goes before the fight buttons, and a bubble with empty text is not
			// tapped; after either action since restarts, so actions come at least one second
			// apart.
			if (bubble.isActiveAndEnabled && bubble.textLabel.text != "")
			{
				Print("player: taps the bubble");
				bubble.OnClick();
				since = Time.time;
			}
			else if (hud.isActiveAndEnabled && hud.Button1.activeSelf)
			{
				int move = Choose(screamComing);
				if (move == 1) screamComing = false;
				Print("player: presses button " + move);
				hud.ButtonPressed(move);
				since = Time.time;
			}
		}
		Print("the scene did not end within " + Bound + " s of game time");
		return 1;
	}

	/// <summary>Shield when a scream is coming, sleep when weak, hysteria when it is ready, else the nose.</summary>
	static int Choose(bool screamComing)
	{
		// offered holds the 1-based numbers of the buttons that are both shown and interactable.
		var offered = new List<int>();
		var buttons = new[] { hud.Button1, hud.Button2, hud.Button3, hud.Button4 };
		for (int i = 0; i < buttons.Length; i++)
			if (buttons[i].activeSelf && buttons[i].GetComponent<Button>().interactable) offered.Add(i + 1);
		// Priority is 1 while the flag is set, then 4 at Fighter1 health of 5 or less, then 3,
		// then 2, then the first offered; e.g. with offered {1, 3, 4}, no flag and health 8 it
		// returns 3, and with health 4 it returns 4.
		if (screamComing && offered.Contains(1)) return 1;
		if (hud.Fighter1Health.value <= 5 && offered.Contains(4)) return 4;
		if (offered.Contains(3)) return 3;
		return offered.Contains(2) ? 2 : offered[0];
	}

	static string Screen()
	{
		string s = "goal " + (goal.GetComponent<Animator>().GetBool("isShow") ? "open" : "closed") + " \"" + goal.GoalText.text + "\"";
		if (bubble.isActiveAndEnabled) s += " | bubble \"" + bubble.textLabel.text + "\"";
		// The hud is active from the start, so an empty Fighter1 name is what keeps the fight part
		// off the screen before the fight.
		if (hud.isActiveAndEnabled && hud.Fighter1.text != "")
		{
			s += " | " + hud.Fighter1.text + " " + hud.Fighter1HealthText.text + " \"" + hud.Fighter1Status.text + "\""
				+ " vs " + hud.Fighter2.text + " " + hud.Fighter2HealthText.text + " \"" + hud.Fighter2Status.text + "\"";
			var buttons = new[] { hud.Button1, hud.Button2, hud.Button3, hud.Button4 };
			var texts = new[] { hud.Button1Text, hud.Button2Text, hud.Button3Text, hud.Button4Text };
			// Only shown buttons are listed, and a non-interactable one is marked "(off)". Line
			// breaks in captions become spaces, so each screen stays one printed line; e.g. a
			// disabled button 2 with caption "A\nB" adds " [2 (off) A B]".
			for (int i = 0; i < buttons.Length; i++)
				if (buttons[i].activeSelf)
					s += " [" + (i + 1) + (buttons[i].GetComponent<Button>().interactable ? " " : " (off) ") + texts[i].text.Replace("\n", " ") + "]";
		}
		return s;
	}

	static void Print(string line)
	{
		// Invariant culture keeps the decimal point independent of the machine's locale; at 1.5 s
		// of game time the prefix is "[1.50s] ".
		System.Console.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s] " + line);
	}

	/// <summary>The level as its file holds it: inactive objects filled in, then activated in order.</summary>
	static void BuildLevel()
	{
		var cameraGo = Root("Main Camera");
		cameraGo.tag = "MainCamera";
		cameraGo.transform.position = new Vector3(0, 0, -10);
		cameraGo.AddComponent<Camera>().orthographicSize = 7.65f;
		var gameCamera = cameraGo.AddComponent<GameCamera>();
		gameCamera.borderSide = Child("Border", cameraGo.transform);

		var conductorGo = Root("Conductor");
		conductorGo.AddComponent<AudioSource>();
		conductorGo.AddComponent<Conductor>().tracks = new[] { new AudioClip("Road", 90) };
		Root("Sound").AddComponent<Sound>();
		var cutscenePlayer = Root("Cutscene").AddComponent<CutscenePlayer>();

		// Roots flagged as UI get a RectTransform; like all roots, this one stays inactive until
		// the end of BuildLevel.
		var goalGo = Root("Goal", true);
		goalGo.AddComponent<Animator>();
		goal = goalGo.AddComponent<Goal>();
		goal.GoalImage = Ui<Image>("Image", goalGo);
		goal.GoalTab = Ui<Image>("Tab", goalGo);
		goal.GoalText = Ui<Text>("Text", goalGo);
		goal.goalPanDown = Child("Pan Down", goalGo.transform);
		goal.goalPanUp = Child("Pan Up", goalGo.transform);
		// The cutscene player, the pause button and Screen all refer to this one Goal.
		cutscenePlayer.goal = goal;

		var helpGo = Root("HelpButton", true);
		var helpButton = helpGo.AddComponent<Button>();
		helpGo.AddComponent<HelpButton>();
		var pauseGo = Root("Pause Button", true);
		var pause = pauseGo.AddComponent<PauseButton>();
		pause.pauseCurtain = Ui<Image>("Curtain", pauseGo);
		pause.pauseCollider = Child("Collider", pauseGo.transform).AddComponent<BoxCollider2D>();
		pause.goal = goal;
		pause.HelpButton = helpButton;
		gameCamera.buttonPause = pauseGo;
		gameCamera.buttonHelp = helpGo;
		gameCamera.buttonSelect = Root("Select Button", true);

		var bubbleGo = Root("Bubble", true);
		bubbleGo.AddComponent<Image>().sprite = blank;
		bubble = bubbleGo.AddComponent<Bubble>();
		bubble.gameCamera = gameCamera;
		bubble.cutscenePlayer = cutscenePlayer;
		bubble.textHolder = Child("Text Holder", bubbleGo.transform, true);
		bubble.textLabel = Ui<Text>("Text", bubble.textHolder);
		bubble.prefubAnimation = Child("Pop", bubbleGo.transform);
		// Played from frame 0 at the clip's default 30 fps, this once-only sequence reaches frame
		// 6 after 6/30 = 0.2 s, then stops there and raises on_stop_play.
		var pop = bubble.prefubAnimation.AddComponent<GAFMovieClip>();
		pop.currentSequence = new GAFSequence(0, 6);
		pop.wrapMode = GAFWrapMode.Once;
		bubble.buttonMissClick = Child("Miss Click", bubbleGo.transform, true);
		bubble.buttonMissClick.AddComponent<Button>();
		bubble.bubbleHighlight = Child("Highlight", bubbleGo.transform).AddComponent<SpriteRenderer>();
		bubble.bubbleHighlight.sprite = blank;
		bubble.sounds = new[] { new AudioClip("Bubble Pop", 0.3f) };
		bubble.audioMissClick = new AudioClip("Miss Click", 0.2f);

		var feste = Person("Feste", -6);
		var madlen = Person("Madlen", 3);

		var hudGo = Root("BossFightHUD", true);   // kept active, its texts empty and buttons hidden until the fight
		hud = hudGo.AddComponent<BossFightUI>();
		hud.Fighter1 = Ui<Text>("Fighter1", hudGo);
		hud.Fighter1Health = Child("Fighter1Health", hudGo.transform, true).AddComponent<Slider>();
		hud.Fighter1HealthText = Ui<Text>("Fighter1HealthText", hudGo);
		hud.Fighter1Status = Ui<Text>("Fighter1Status", hudGo);
		hud.Fighter2 = Ui<Text>("Fighter2", hudGo);
		hud.Fighter2Health = Child("Fighter2Health", hudGo.transform, true).AddComponent<Slider>();
		hud.Fighter2HealthText = Ui<Text>("Fighter2HealthText", hudGo);
		hud.Fighter2Status = Ui<Text>("Fighter2Status", hudGo);
		// Each fight button is created hidden, and its caption Text goes through out straight into
		// the hud's field.
		hud.Button1 = FightButton(1, hudGo, out hud.Button1Text);
		hud.Button2 = FightButton(2, hudGo, out hud.Button2Text);
		hud.Button3 = FightButton(3, hudGo, out hud.Button3Text);
		hud.Button4 = FightButton(4, hudGo, out hud.Button4Text);

		var fightGo = Root("BossFight");
		var fight = fightGo.AddComponent<BossFight1>();
		hud.BossFightObj = fightGo;
		fight.BossFightHUD = hudGo;
		fight.ObjFeste = feste.gameObject;
		fight.ObjMadlen = madlen.gameObject;
		var t = fightGo.transform;
		// Each Anim call adds a one-stage cutscene under the fight object that plays one animation
		// and waits its seconds; the idle ones pass 0 and so do not wait.
		fight.madlenPrepareToScream = Anim(t, "Madlen", "Prepare");
		fight.madlenScream = Anim(t, "Madlen", "Scream");
		fight.madlenHeal = Anim(t, "Madlen", "Drink");
		fight.madlenRage = Anim(t, "Madlen", "Throw");
		fight.madlenTakeCateyed = Anim(t, "Madlen", "Offended");
		fight.madlenTakeCry = Anim(t, "Madlen", "Confused");
		fight.madlenIdle = Anim(t, "Madlen", "Idle", 0);
		fight.festeTakeScream = Anim(t, "Feste", "Deafened");
		fight.festeTakeRage = Anim(t, "Feste", "Hit");
		fight.festeIgnore = Anim(t, "Feste", "Ignore");
		fight.festeCateyed = Anim(t, "Feste", "Nose");
		fight.festeCry = Anim(t, "Feste", "Hysteria");
		fight.festeSleep = Anim(t, "Feste", "Sleep");
		fight.festeIdle = Anim(t, "Feste", "Idle", 0);
		// These are positions in fork.actWays, which below lists Road Won at 0 and Road Lost at 1.
		fight.winWay = 0;
		fight.loseWay = 1;

		var sceneGo = Root("SceneController");
		var scene = sceneGo.AddComponent<SceneController>();
		// Stage arguments follow S: tag, act, iteration, text, text id, x, y, duration. E.g. the
		// Go stage gives Feste the vector (-1, -3) and waits for the act, and the Print stage
		// gives the goal text id 5002 with a 2 s wait.
		var intro = Cutscene("Road Intro", sceneGo.transform,
			S("Conductor", "Play", It.DontWait, "Road"),
			S("Feste", "Go", It.WaitForAct, "Walk", 0, -1, -3),
			S("Feste", "Say", It.WaitForTap, "Talk", 5001),
			S("Feste", "ShutUp"),
			S("Feste", "Anim", It.DontWait, "Idle"),
			S("Goal", "Print", It.WaitForSec, null, 5002, 0, 0, 2));
		// The fork is both the scene's last act and the fight's fork director, and its completion
		// is what ends Main.
		fork = Child("Road Fork", sceneGo.transform).AddComponent<ForkGameDirector>();
		fork.actWays = new Object[] {
			Cutscene("Road Won", sceneGo.transform, S("Feste", "Say", It.WaitForTap, "Happy", 5003), S("Feste", "ShutUp")),
			Cutscene("Road Lost", sceneGo.transform, S("Feste", "Say", It.WaitForTap, "Sad", 5004), S("Feste", "ShutUp")) };
		fight.forkGameDirector = fork;
		scene.acts = new Object[] { intro, fight, fork };

		// Activation comes after every field is wired, so components find their references set
		// when they wake; the roots activate in creation order, with the SceneController last.
		foreach (var go in roots) go.SetActive(true);
	}

	static Character Person(string name, float x)
	{
		var go = Root(name);
		// Characters stand on y = -3, and their text anchor sits 3 units above the root.
		go.transform.position = new Vector3(x, -3, 0);
		go.AddComponent<SpriteRenderer>().sprite = blank;
		go.AddComponent<Animator>();
		var character = go.AddComponent<Character>();
		character.Speed = 2;
		character.TextPos = Child("Text Pos", go.transform).transform;
		character.TextPos.localPosition = new Vector3(0, 3, 0);
		return character;
	}

	static GameObject FightButton(int number, GameObject hudGo, out Text text)
	{
		var go = Child("Button" + number, hudGo.transform, true);
		go.AddComponent<Image>().sprite = blank;
		go.AddComponent<Button>();
		text = Ui<Text>("Text", go);
		// Deactivated after its Image, Button and caption are added, so the button stays hidden
		// when the level starts.
		go.SetActive(false);
		return go;
	}

	static CutsceneDesc Anim(Transform parent, string who, string animation, float seconds = 1)
	{
		// The cutscene is named after the actor and the animation. A positive seconds gives
		// WaitForSec, and 0 gives DontWait; e.g. Anim(t, "Feste", "Sleep") waits the default 1 s.
		return Cutscene(who + " " + animation, parent, S(who, "Anim", seconds > 0 ? It.WaitForSec : It.DontWait, animation, 0, 0, 0, seconds));
	}

	static CutsceneDesc Cutscene(string name, Transform parent, params CutsceneDesc.Stage[] stages)
	{
		var cutscene = Child(name, parent).AddComponent<CutsceneDesc>();
		cutscene.Stages = new List<CutsceneDesc.Stage>(stages);
		return cutscene;
	}

	static CutsceneDesc.Stage S(string tag, string act, It iteration = It.DontWait, string text = null, int textId = 0, float x = 0, float y = 0, float duration = 0)
	{
		// Unset arguments give DontWait, no text, text id 0, a zero vector and zero duration, as
		// the ShutUp stages rely on.
		return new CutsceneDesc.Stage { Tag = tag, Act = act, Iteration = iteration, String = text, LocalizationTextID = textId, Vector = new Vector2(x, y), Duration = duration };
	}

	static GameObject Root(string name, bool ui = false)
	{
		var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// Created inactive and recorded in roots, so nothing on it wakes before BuildLevel
		// activates it.
		go.SetActive(false);
		roots.Add(go);
		return go;
	}

	static GameObject Child(string name, Transform parent, bool ui = false)
	{
		var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// Children stay active themselves and follow their root's activation; only FightButton
		// turns its own off.
		go.transform.SetParent(parent);
		return go;
	}

	static T Ui<T>(string name, GameObject parent) where T : Component
	{
		return Child(name, parent.transform, true).AddComponent<T>();
	}
}
