/*
 * Builds a small scene of camera, Sound, Conductor, cutscene player, goal panel, pause button,
 * monolog and cursor, then drives them directly or through cutscene stages. The tests check texts,
 * audio sources, animator flags, the cursor texture and the log. Every top-level object starts
 * inactive and all are switched on together, followed by one frame, so each one already finds the
 * others wired when it starts. Stages are built in code and played by a CutsceneDesc.
 */
using System.Linq;
using TouchScript.Gestures.Simple;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using It = CutsceneDesc.StageIteration;

/// <summary>Monologue, music and sounds, goal panel, pause and help.</summary>
public class PanelsTests : EngineTest
{
	AudioClip pop = new AudioClip("pop", 0.5f);
	Sound sound; Conductor conductor; Goal goal; PauseButton pause; Monolog monolog; CustomCursor cursor;

	/// <summary>
	/// Only parentless objects are kept here; children come on with their parents when Scene
	/// activates these.
	/// </summary>
	System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject>();

	T Add<T>(string name, Transform parent = null, bool ui = false) where T : Component
	{
		var go = Inactive(name, parent, ui);
		if (parent == null) roots.Add(go);
		return go.AddComponent<T>();
	}

	void Scene()
	{
		var cam = Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		sound = Add<Sound>("Sound");
		sound.tag = "Sound";
		sound.sounds = new[] { pop };
		conductor = Add<AudioSource>("Conductor").gameObject.AddComponent<Conductor>();
		conductor.tracks = new[] { new AudioClip("a", 60), new AudioClip("b", 60) };
		var player = Add<CutscenePlayer>("Cutscene");
		goal = Add<Goal>("Goal", null, true);
		goal.gameObject.AddComponent<Animator>();
		goal.GoalTab = Add<Image>("Tab", goal.transform, true);
		goal.GoalText = Add<Text>("Text", goal.transform, true);
		goal.slider = Add<Slider>("Slider", goal.transform);
		goal.goalPanDown = Inactive("Down", goal.transform);
		goal.goalPanUp = Inactive("Up", goal.transform);
		goal.clipAppearance = pop;
		player.goal = goal;
		pause = Add<PauseButton>("Pause Button");
		pause.pauseCurtain = Add<Image>("Curtain", null, true);
		pause.pauseCollider = pause.gameObject.AddComponent<BoxCollider2D>();
		pause.HelpButton = Add<Button>("Help");
		pause.HelpButton.gameObject.AddComponent<HelpButton>();
		pause.goal = goal;
		Add<SceneController>("SceneController");
		monolog = Add<Monolog>("Monolog");
		monolog.holder = Inactive("Holder", monolog.transform);
		monolog.textHolder = Add<Text>("Line", monolog.holder.transform, true);
		monolog.soundTap = pop;
		cursor = Add<CustomCursor>("Cursor");
		cursor.usualTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		cursor.uninteractiveTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		foreach (var go in roots) go.SetActive(true);
		Frames(1);
	}

	static CutsceneDesc.Stage S(string tag, string act, It it, int id = 0, string s = "", float x = 0)
	{
		return new CutsceneDesc.Stage { Tag = tag, Act = act, Iteration = it, LocalizationTextID = id, String = s, Vector = new Vector2(x, 0) };
	}
	/// <summary>
	/// Builds the event that a stage action receives: a stage carrying the string, x as its vector
	/// and the text ID, plus the fast-forward flag.
	/// </summary>
	static EventArgs A(string s = "", float x = 0, bool ff = false, int id = 0) { return new EventArgs(S("", "", It.DontWait, id, s, x), ff); }
	static void Play(params CutsceneDesc.Stage[] stages)
	{
		var desc = new GameObject("Desc").AddComponent<CutsceneDesc>();
		desc.Stages.AddRange(stages);
		desc.Play("", "", false);
		Frames(1);
	}
	static void Tap() { CutscenePlayer.Instance.OnClicked(); Frames(1); }
	static AudioSource[] Sources(string name) { return Object.FindObjectsOfType<AudioSource>().Where(a => a.name == name).ToArray(); }
	Gameplay Task(string name, bool play)
	{
		var g = Add<Gameplay>(name);
		g.gameObject.SetActive(true);
		if (play) g.Play();
		return g;
	}

	[Fact]
	public void MonologSaysThroughACutsceneAndLogsClicks()
	{
		Scene();
		Play(S("Monolog", "Say", It.WaitForTap, 5001), S("Monolog", "Say", It.WaitForTap, 5003), S("Monolog", "ShutUp", It.WaitForTap));
		Assert.Equal("What a quiet road... too quiet.", monolog.textHolder.text);
		Assert.True(monolog.holder.activeSelf);
		Assert.Same(cursor.usualTexture, Cursor.CurrentTexture);
		Tap();
		Assert.Equal("We did it! The road is free.", monolog.textHolder.text);
		Tap();
		// After ShutUp the holder hides and the cursor turns uninteractive; each of the two taps
		// played the tap sound, and the log pairs each Say with its Click.
		Assert.False(monolog.holder.activeSelf);
		Assert.Same(cursor.uninteractiveTexture, Cursor.CurrentTexture);
		Assert.Equal(2, Sources("One shot audio").Length);
		Assert.DoesNotContain("Exception:", Log);
		Assert.Contains("MonologSay 5001\nLog: Historian: MonologClick 5001\nLog: Historian: MonologSay 5003\nLog: Historian: MonologClick 5003", Log);
	}

	[Fact]
	public void MusicCrossFadesAfterANotifyingSound()
	{
		Scene();
		Play(S("Conductor", "Play", It.DontWait, s: "a"), S("Sound", "Play", It.WaitForAct, s: "pop", x: 0.4f), S("Conductor", "Play", It.DontWait, s: "b"));
		// The pop stage's x of 0.4 times the default sound volume of 0.5 gives 0.2.
		Assert.Equal(0.2f, Assert.Single(Sources("One shot audio")).volume, 4);
		var music = Sources("Conductor");
		Assert.True(music[0].isPlaying);
		// Track b waits behind the pop stage, so it has not started 0.4 s in; by 1.6 s it has
		// faded in to 0.125, and a has stopped at volume 0.
		EngineHost.Run(0.4f);
		Assert.False(music[1].isPlaying);
		EngineHost.Run(1.2f);
		Assert.Equal("b", music[1].clip.name);
		Assert.Equal(0.125f, music[1].volume);
		Assert.False(music[0].isPlaying);
		Assert.Equal(0f, music[0].volume);
		Assert.Contains("Historian: CutsceneFinish Desc", Log);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void SoundLoopsOncePerNameAndSkipsOnFastForward()
	{
		Scene();
		sound.PlayLoop(A("pop", 0.6f));
		sound.PlayLoop(A("pop", 0.2f));
		var loop = Assert.Single(Sources("pop"));
		// The second call for the same name adds no source and keeps the first volume: 0.6 × 0.5 =
		// 0.3.
		Assert.Equal(0.3f, loop.volume, 4);
		sound.StopLoop(A("pop"));
		sound.StopLoop("none");
		// A fast-forwarded Play is skipped and the plain one plays at 0.5; by the next frame the
		// stopped loop's source is destroyed.
		sound.Play(A("pop", ff: true));
		sound.Play(A("pop"));
		Frames(1);
		Assert.False(loop);
		Assert.Equal(0.5f, Assert.Single(Sources("One shot audio")).volume);
		Play(S("Sound", "Play", It.WaitForAct, s: "none"));
		Frames(1);
		// A missing clip logs an error, and the cutscene does not hang on its WaitForAct stage.
		Assert.Contains("Error: clip 'none' not found", Log);
		Assert.Null(CutscenePlayer.Instance.Cutscene);
	}

	[Fact]
	public void ConductorVolumeStaysUnderItsMaximumAndStopsAtOnceOnFastForward()
	{
		Game.SetVolumeMusic(1f);
		Scene();
		conductor.Play(A("a"));
		EngineHost.Run(0.5f);
		conductor.Volume = 1;
		// Volume is capped: at full music volume, asking for 1 gives 0.25.
		Assert.Equal(0.25f, conductor.Volume);
		conductor.Play(A("b"));
		EngineHost.Run(0.3f);
		// Switching tracks again before a fade ends still leaves a single source playing, a, at
		// 0.25.
		conductor.Play(A("a"));
		EngineHost.Run(1.5f);
		var playing = Assert.Single(Sources("Conductor"), s => s.isPlaying);
		Assert.Equal("a", playing.clip.name);
		Assert.Equal(0.25f, playing.volume);
		conductor.Stop(A(ff: true));
		Assert.False(playing.isPlaying);
	}

	[Fact]
	public void EpiloguePlaysMusicAndButtonSound()
	{
		Game.SetVolumeMusic(0.3f);
		Scene();
		var ep = new GameObject("Epilogue").AddComponent<EpilogueController>();
		ep.music = new AudioClip("theme", 60);
		ep.soundButton = pop;
		Frames(1);
		var sources = Sources("Epilogue");
		// Of the two Epilogue sources, the second loops the music at the music volume of 0.3 and
		// the first plays the button sounds.
		Assert.True(sources[1].isPlaying && sources[1].loop);
		Assert.Equal(0.3f, sources[1].volume);
		ep.OnButtonMainMenu();
		Assert.Equal(new[] { "pop" }, sources[0].OneShots);
	}

	[Fact]
	public void GoalPrintedByACutsceneClosesOnASwipe()
	{
		Scene();
		var pan = Add<SimplePanGesture>("GoalPan");
		pan.gameObject.AddComponent<GoalPan>().goal = goal;
		pan.gameObject.SetActive(true);
		Play(S("Goal", "Print", It.DontWait, 5002));
		var anim = goal.GetComponent<Animator>();
		Assert.Equal("Defeat the monster blocking the road", goal.GoalText.text);
		Assert.True(anim.GetBool("isShow"));
		Assert.Single(Sources("One shot audio"));
		pan.BeginPan(new Vector3(0, 2, 0));
		// A downward swipe of 0.5 leaves the panel shown; carrying on to y -2 closes it.
		pan.MoveTo(new Vector3(0, 1.5f, 0));
		Assert.True(anim.GetBool("isShow"));
		pan.MoveTo(new Vector3(0, 0.5f, 0));
		pan.MoveTo(new Vector3(0, -2, 0));
		Assert.False(anim.GetBool("isShow"));
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void BlockedGoalIgnoresClicksAndHidesAfterWaiting()
	{
		Scene();
		var anim = goal.GetComponent<Animator>();
		// A fast-forwarded Print does not show the panel, and PrintSilent changes the text without
		// showing it.
		goal.Print(A(ff: true, id: 5002));
		Assert.False(anim.GetBool("isShow"));
		goal.PrintSilent(A(id: 5003));
		Assert.Equal("We did it! The road is free.", goal.GoalText.text);
		goal.Click();
		goal.SetBlock(true);
		// Blocking greys the tab to 0.5, and a blocked click is ignored.
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), goal.GoalTab.color);
		goal.Click();
		// The shown panel hides on its own between 2.9 and 3.1 seconds later.
		EngineHost.Run(2.9f);
		Assert.True(anim.GetBool("isShow"));
		EngineHost.Run(0.2f);
		Assert.False(anim.GetBool("isShow"));
		goal.slider.value = 0.75f;
		goal.SliderValueChange();
		// A slider value of 0.75 puts the panel at an anchored y of 30.
		Assert.Equal(30f, goal.GetComponent<RectTransform>().anchoredPosition.y, 4);
	}

	[Fact]
	public void PauseStopsTimeAndResumesThenHelpHints()
	{
		Scene();
		var task = Task("Task", true);
		Task("Idle", false);
		conductor.Play(A("a"));
		EngineHost.Run(1.1f);
		pause.OnClicked();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(pause.pauseCurtain.enabled);
		// Pausing stops time, shows the curtain, drops the music to a third of 0.125, disables
		// gameplay and blocks the goal; a second click undoes each of these.
		Assert.Equal(0.125f / 3, conductor.Volume, 4);
		Assert.False(pause.IsEnabledGameplay);
		Assert.True(goal.IsBlock());
		pause.OnClicked();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.pauseCurtain.enabled);
		Assert.Equal(0.125f, conductor.Volume);
		Assert.True(pause.IsEnabledGameplay && pause.HelpButton.interactable && !goal.IsBlock());
		// Help pulses only the gameplay in process: the played task grows to 1.2, and the unplayed
		// one stays at 1.
		pause.HelpButton.SendMessage("OnClicked");
		Frames(6);
		Assert.Equal(1.2f, task.transform.localScale.x, 2);
		Assert.Equal(1f, GameObject.Find("Idle").transform.localScale.x);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void PauseInACutsceneResumesItsBlockAndHelpWaitsForGameplay()
	{
		Scene();
		var task = Task("Task", true);
		Play(S("", "", It.WaitForTap));
		pause.OnClicked();
		// The cursor goes usual while paused, even inside a cutscene.
		Assert.Same(cursor.usualTexture, Cursor.CurrentTexture);
		pause.OnClicked();
		// Resuming restores the cutscene's state rather than the free one: gameplay and help stay
		// off, the goal stays blocked and the cursor uninteractive, so help pulses nothing.
		Assert.False(pause.IsEnabledGameplay || pause.HelpButton.interactable);
		Assert.True(goal.IsBlock());
		Assert.Same(cursor.uninteractiveTexture, Cursor.CurrentTexture);
		pause.HelpButton.SendMessage("OnClicked");
		Frames(6);
		Assert.Equal(1f, task.transform.localScale.x);
	}
}
