/*
 * Tests for scene-level game components, each built in a hosted engine, driven by sent messages
 * and stepped with Frames(count, seconds per frame), then checked through object state, EngineHost
 * and the captured Log. The static class S holds the shared factories: GameObjects with a
 * RectTransform, a tagged main camera, stage event arguments and square test sprites. Each test
 * class builds its own objects, often inactive first so that fields are set before activation.
 */
using System.Linq;
using GooglePlayGames;
using Steamworks;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using A = AchievementsManager.Achievement;

/// <summary>Scene loading, platforms, camera, intro, moving scenery, Encipherer, small UI parts.</summary>
static class S
{
	/// <summary>
	/// Every object gets a RectTransform, so UI components such as Image and Text can be added with
	/// the same helper; the object is parented only when a parent is given.
	/// </summary>
	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent);
		return go.AddComponent<T>();
	}
	/// <summary>
	/// The "MainCamera" tag is what makes this camera the one found as the main camera.
	/// </summary>
	public static Camera Cam() { var c = Add<Camera>("Main Camera"); c.tag = "MainCamera"; return c; }
	/// <summary>
	/// The value x travels in the stage's Vector.x, which SetSpeed reads, for example; ff becomes
	/// the second EventArgs argument.
	/// </summary>
	public static EventArgs Args(float x = 0, bool ff = false) { return new EventArgs(new CutsceneDesc.Stage { Vector = new Vector2(x, 0) }, ff); }
	/// <summary>
	/// The rect is w by w pixels at one pixel per unit, so the sprite is w world units wide; Strip
	/// relies on this for its piece spacing of 10.
	/// </summary>
	public static Sprite Sprite(float w) { return UnityEngine.Sprite.Create(new Texture2D(1, 1, TextureFormat.RGB24, false), new Rect(0, 0, w, w), new Vector2(0.5f, 0.5f), 1); }
}

public class SceneLoadingTests : EngineTest
{
	/// <summary>
	/// The loading curtain is looked up by the name it has in the scene, not by the prefab name
	/// "Curtain".
	/// </summary>
	static GameObject Curtain() { return GameObject.Find("Curtain Loading"); }
	static string Level { get { return EngineHost.LoadedLevelName; } }

	// A level whose scene plays a Tap act, then a pan-driven Rub.
	static void Hall()
	{
		S.Cam();
		var bell = Inactive("Bell");
		bell.AddComponent<TapGesture>();
		var glass = Inactive("Glass");
		glass.AddComponent<SimplePanGesture>();
		glass.AddComponent<BoxCollider2D>();
		var scene = Inactive("SceneController");
		scene.AddComponent<SceneController>().acts = new Object[] { bell.AddComponent<Tap>(), glass.AddComponent<Rub>() };
		bell.SetActive(true);
		glass.SetActive(true);
		scene.SetActive(true);
	}

	/// <summary>
	/// Registers three levels, at indices 0, 3 and 5. The "empty" level creates a second
	/// SceneManager, so tests can check that only the first one survives. The curtain prefab sits
	/// under a DontDestroyOnLoad root and holds two Images and a Text.
	/// </summary>
	static SceneManager Boot()
	{
		EngineHost.RegisterLevel("empty", 0, () => new GameObject("SM").AddComponent<SceneManager>());
		EngineHost.RegisterLevel("Scene3", 3, Hall);
		EngineHost.RegisterLevel("Menu", 5, () => S.Cam());
		var assets = Inactive("Assets");
		Object.DontDestroyOnLoad(assets);
		var prefab = Inactive("Curtain", assets.transform);
		prefab.SetActive(true);
		S.Add<Image>("Screenshot Image", prefab.transform);
		S.Add<Image>("Back Image", prefab.transform);
		S.Add<Text>("Text", prefab.transform);
		S.Cam();
		var sm = S.Add<SceneManager>("SM");
		sm.frameReceiver = prefab;
		return sm;
	}

	[Fact]
	public void LoadSceneGoesThroughTheEmptyLevelUnderTheCurtain()
	{
		var sm = Boot();
		Frames(1);
		// LoadScene(2, 1) ends in Scene3, which is registered at index 3. It completes act 0 (Tap)
		// and leaves act 1 (Rub) in process.
		sm.LoadScene(2, 1);
		// The screenshot sprite is already set in the same frame as the call, before any level
		// changes.
		var shot = Curtain().GetComponentInChildren<Image>();
		Assert.NotNull(shot.sprite);
		// The load takes one frame on the empty level and arrives in Scene3 on the next frame.
		Frames(1);
		Assert.Equal("empty", Level);
		Frames(1);
		Assert.Equal("Scene3", Level);
		Assert.Same(sm, Object.FindObjectsOfType<SceneManager>().Single());
		// The curtain is fully opaque on arrival; within 30 more frames every curtain Image has
		// faded to alpha 0.
		Assert.Equal(1, shot.color.a);
		Frames(30);
		Assert.True(shot);
		Assert.All(Curtain().GetComponentsInChildren<Image>(), i => Assert.Equal(0, i.color.a));
		Assert.Equal(Gameplay.Status.Complete, Object.FindObjectOfType<Tap>().GameplayStatus);
		Assert.Equal(Gameplay.Status.InProcess, Object.FindObjectOfType<Rub>().GameplayStatus);
		// A later level loaded without an act starts at its first act.
		S.Add<LoadScene>("Load").SceneName = "Scene3";
		Frames(3);
		Assert.Equal(Gameplay.Status.InProcess, Object.FindObjectOfType<Tap>().GameplayStatus);
		// Splitting into two parts means "Try to authenticate" was logged exactly once, across two
		// SceneManagers and two loads.
		Assert.Equal(2, Log.Split("Try to authenticate").Length);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void ByNameTheCurtainIsReusedThenHidden()
	{
		var sm = Boot();
		sm.LoadScene("Menu");
		Frames(2);
		sm.LoadScene("Scene3");
		Frames(2);
		Assert.Equal("Scene3", Level);
		// Two loads by name leave exactly one "Back Image", so the curtain is reused rather than
		// created again.
		Assert.Single(Object.FindObjectsOfType<Image>(), i => i.name == "Back Image");
		sm.HideLoadingScreen();
		Frames(20);
		Assert.All(Curtain().GetComponentsInChildren<Image>(), i => Assert.Equal(0, i.color.a));
		// Passing true disables the curtain image at once, whereas the call without an argument
		// fades it over frames.
		sm.HideLoadingScreen(true);
		Assert.False(Curtain().GetComponentInChildren<Image>().enabled);
	}

	[Fact]
	public void OtherLoadersLoadTheirLevels()
	{
		Boot().LoadScene(2);
		Frames(2);
		// SkipScene disables the curtain image immediately, and its load lands one frame later.
		S.Add<SkipScene>("Skip").LoadScene("Menu");
		Assert.False(Curtain().GetComponentInChildren<Image>().enabled);
		Frames(1);
		Assert.Equal("Menu", Level);
		// A LoadScene component needs two frames: the level is still Menu after the first.
		S.Add<LoadScene>("Load").SceneName = "Scene3";
		Frames(1);
		Assert.Equal("Menu", Level);
		Frames(1);
		Assert.Equal("Scene3", Level);
		S.Add<DemoFinal>("Demo").SendMessage("OnMouseDown");
		Frames(1);
		Assert.Equal("MainMenu", Level);
		S.Cam();
		var epilogue = S.Add<EpilogueController>("E");
		epilogue.soundButton = new AudioClip("click", 1);
		Frames(1);
		epilogue.OnButtonMainMenu();
		// The click clip plays exactly once as a one-shot before the epilogue's load completes on
		// the next frame.
		Assert.Equal("click", epilogue.GetComponent<AudioSource>().OneShots.Single());
		Frames(1);
		Assert.Equal("MainMenu-2", Level);
	}
}

public class PlatformTests : EngineTest
{
	[Fact]
	public void AnUntouchedJarIsReportedToThePlatform()
	{
		// Only ACHIEVEMENT_ID_18 is registered, so the platform knows no other achievement id.
		PlayGamesPlatform.AddAchievement("ACHIEVEMENT_ID_18", "Glow", "Do not touch");
		S.Add<SceneManager>("SM");
		Frames(1);
		Assert.Contains("Username: Local Player", Log);
		Assert.Contains("ACHIEVEMENT_ID_18 Glow Do not touch", Log);
		var jar = S.Add<GlowingJar>("Jar");
		// The jar is started and tested without any click in between, which reports full progress
		// (100) and leaves the status at 0.
		jar.SendMessage("SetStarted", S.Args());
		jar.SendMessage("TestGlowingJarStatus", S.Args());
		Assert.Equal(100, PlayGamesPlatform.Instance.Reported["ACHIEVEMENT_ID_18"]);
		Assert.Equal(0, Game.GetGlowingJarStatus());
	}

	[Fact]
	public void ATouchedJarGrantsNothingAndFailuresWarn()
	{
		var jar = S.Add<GlowingJar>("Jar");
		jar.SetStarted(S.Args());
		jar.SetClicked(S.Args());
		// A click between two starts, the second with the flag set, means the test grants nothing.
		jar.SetStarted(S.Args(0, true));
		jar.TestGlowingJarStatus(S.Args());
		Assert.DoesNotContain("Achievement unlocked", Log);
		// Before activation and authentication, DoAchievement only logs a warning.
		AchievementsManager.DoAchievement(A.PoorYorick);
		Assert.Contains("Warning: localUser is not authenticated", Log);
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(null);
		AchievementsManager.DoAchievement(A.PoorYorick);
		// PoorYorick maps to ACHIEVEMENT_ID_17, which was never registered, so the report fails
		// with an error.
		Assert.Contains("Error: Achievement NOT reported : ACHIEVEMENT_ID_17", Log);
		// An enum value with no defined member is logged as not found.
		AchievementsManager.DoAchievement((A)99);
		Assert.Contains("Warning: Achievement '99' not found", Log);
	}

	/// <summary>
	/// Exposes whether the stats-received callback field was assigned.
	/// </summary>
	class Steam : SteamScript { public bool Hooked => m_UserStatsReceived != null; }

	[Fact]
	public void SteamStatsAreRequestedAndResetOnlyWithSteam()
	{
		SteamUserStats.HostSetStat("jars", 3);
		var off = S.Add<Steam>("Off");
		Frames(1);
		// Without a SteamManager nothing is hooked, and Reset leaves the stored stat in place.
		SteamScript.Reset();
		Assert.False(off.Hooked);
		Assert.Single(SteamUserStats.Stats);
		S.Add<SteamManager>("Steam");
		var on = S.Add<Steam>("On");
		Frames(1);
		Assert.True(on.Hooked);
		// With a SteamManager present, stats are requested exactly once and Reset clears them.
		Assert.Equal(1, SteamUserStats.StatsRequested);
		SteamScript.Reset();
		Assert.Empty(SteamUserStats.Stats);
	}
}

public class CameraTests : EngineTest
{
	[Fact]
	public void CameraFitsTheAspectKeepingItsTopEdge()
	{
		var cam = S.Cam();
		var gc = S.Add<GameCamera>("GC");
		var pause = S.Add<Image>("Pause").rectTransform;
		gc.buttonPause = pause.gameObject;
		gc.buttonHelp = S.Add<Image>("Help").gameObject;
		gc.buttonSelect = S.Add<Image>("Select").gameObject;
		gc.borderSide = new GameObject("Border");
		int changes = 0;
		gc.SizeChanged += () => changes++;
		Frames(2);
		// Size and position keep the top edge fixed: 7.625 + (-2.625) = 5, and after the resize
		// 6.75 + (-1.75) = 5.
		Assert.Equal(7.625f, cam.orthographicSize);
		Assert.Equal(-2.625f, cam.transform.position.y, 4);
		Assert.False(gc.borderSide.activeSelf);
		Assert.Equal(new Vector2(38, -563.5f), pause.anchoredPosition);
		// At 1590 by 1000 the side border is shown and the pause button moves.
		EngineHost.SetScreen(1590, 1000);
		Frames(2);
		Assert.Equal(6.75f, cam.orthographicSize);
		Assert.Equal(-1.75f, cam.transform.position.y, 4);
		Assert.True(gc.borderSide.activeSelf);
		Assert.Equal(new Vector2(41.5f, -39.5f), pause.anchoredPosition);
		// SizeChanged fired once per screen size, two in all.
		Assert.Equal(2, changes);
	}
}

public class IntroTests : EngineTest
{
	[Fact]
	public void PagesFadeTypeAndEndInTheNextScene()
	{
		// A French device reads the English texts, as every language but Russian does.
		EngineHost.SystemLanguage = SystemLanguage.French;
		S.Cam();
		var sr = S.Add<SpriteRenderer>("Intro");
		var intro = sr.gameObject.AddComponent<Intro>();
		intro.IntroTextScript = S.Add<Intro_Text>("Text");
		intro.Intro_Text_En = new[] { "Hello world", "Bye 2" };
		intro.Intro_Img = new[] { S.Sprite(1), S.Sprite(2) };
		intro.nextScene = "Menu";
		// After 1.25 seconds, 10 of the 11 characters are visible, the rest is written in a
		// transparent color, and the sprite is half faded in.
		Frames(5, 0.25f);
		Assert.Equal("Hello worl<color=#00000000>d</color>", intro.IntroTextScript.text);
		Assert.Equal(0.5f, sr.color.a);
		// The first tap completes the current page; the second tap turns to the next image.
		intro.SendMessage("OnMouseDown");
		Frames(1, 0.25f);
		Assert.Equal("Hello world", intro.IntroTextScript.text);
		Assert.Equal(1, sr.color.a);
		intro.SendMessage("OnMouseDown");
		Frames(1, 0.25f);
		Assert.Same(intro.Intro_Img[1], sr.sprite);
		// The last page fades out over these frames, and the next scene is loaded only afterwards.
		Frames(34, 0.25f);
		Assert.Equal(0.5f, sr.color.a, 4);
		Assert.Null(EngineHost.LoadedLevelName);
		Frames(5, 0.25f);
		Assert.Equal("Menu", EngineHost.LoadedLevelName);
		Assert.DoesNotContain("Exception:", Log);
	}
}

public class SceneryTests : EngineTest
{
	/// <summary>
	/// Builds a strip whose centre piece is a 10-unit sprite, with inactive end pieces L and R,
	/// count pieces in all and the given speed.
	/// </summary>
	static MovingBack Strip(int count, float speed)
	{
		var strip = new GameObject("Back").AddComponent<MovingBack>();
		var root = strip.transform;
		strip.left = Inactive("L", root);
		strip.right = Inactive("R", root);
		var c = S.Add<SpriteRenderer>("C", root);
		c.sprite = S.Sprite(10);
		strip.center = c.gameObject;
		strip.count = count;
		strip.speed = speed;
		return strip;
	}
	static string Xs(MovingBack strip, string skip = "")
	{
		// Lists the child names with their local x, skipping the root and any object named skip,
		// in hierarchy order.
		return string.Join(" ", strip.GetComponentsInChildren<Transform>().Skip(1).Where(t => t.name != skip).Select(t => t.name + t.localPosition.x));
	}

	[Fact]
	public void AStripScrollsWrapsAndFinishesOnItsLeftEnd()
	{
		var strip = Strip(3, 10);
		strip.SendMessage("StartCenter", S.Args());
		// Three pieces sit 10 apart, centred on 0.
		Assert.Equal("C-10 C(Clone)0 C(Clone)10", Xs(strip));
		Frames(2, 0.25f);
		// In 0.5 seconds at speed 10 each piece moves 5 units. The third would be at 15, so it
		// wraps by the strip length of 3 × 10 to -15.
		Assert.Equal("C-5 C(Clone)5 C(Clone)-15", Xs(strip));
		strip.SendMessage("SetSpeed", S.Args(-20));
		strip.SendMessage("SetSpeed", S.Args(0));
		Frames(1, 0.25f);
		Assert.Equal("C-10 C(Clone)0 C(Clone)10", Xs(strip));
		strip.SendMessage("SetSpeed", S.Args(10));
		// After FinishLeft the left end piece L is placed in the row and clones are dropped until
		// only L and C remain, at -5 and 5.
		strip.SendMessage("FinishLeft", S.Args());
		Frames(2, 0.25f);
		Assert.Equal("L-15 C-5 C(Clone)5", Xs(strip));
		Frames(4, 0.25f);
		Assert.Equal("L-5 C5", Xs(strip));
		// Stay holds the strip where it is.
		strip.SendMessage("Stay", S.Args());
		Frames(4, 0.25f);
		Assert.Equal("L-5 C5", Xs(strip));
	}

	[Fact]
	public void EndStripsDropTheirEndPiece()
	{
		var left = Strip(2, -10);
		var right = Strip(2, 10);
		left.SendMessage("StartLeft", S.Args());
		right.SendMessage("StartRight", S.Args());
		Frames(2, 0.5f);
		// Each end strip has dropped its end piece; the centre C is skipped in the listing.
		Assert.Equal("C(Clone)0 C(Clone)10", Xs(left, "C"));
		Assert.Equal("C(Clone)0 C(Clone)-10", Xs(right, "C"));
	}

	[Fact]
	public void AnObjectLoopsAndCreditsRoll()
	{
		var mover = S.Add<MovingObject>("Bird");
		mover.transform.position = new Vector3(3, 5, 0);
		mover.positionStart = new GameObject("Start").transform;
		mover.positionFinish = new GameObject("Finish").transform;
		mover.positionFinish.position = new Vector3(10, 0, 0);
		// Run starts at positionStart (the origin) and heads for (10, 0, 0).
		mover.SendMessage("Run", S.Args());
		Frames(5, 0.015f);
		// After 0.075 seconds the bird is at x 8; two frames later it has looped back to the
		// start.
		Assert.Equal(new Vector3(8, 0, 0), mover.transform.position);
		Frames(2, 0.015f);
		Assert.Equal(Vector3.zero, mover.transform.position);
		var credits = S.Add<CreditsMover>("Credits");
		credits.positionFinish = new Vector3(0, 20, 0);
		credits.movingTime = 2;
		credits.StartMoving();
		// 9 frames of 0.25 seconds make 2.25 seconds, past movingTime 2, so the credits rest at y
		// 20.
		Frames(9, 0.25f);
		Assert.Equal(20, credits.transform.localPosition.y);
		Assert.DoesNotContain("Error:", Log);
	}

	[Fact]
	public void ScrollSnowAndActiveByTarget()
	{
		S.Cam().gameObject.AddComponent<BoxCollider2D>().size = new Vector2(10, 8);
		var scene = new GameObject("Game Scene").transform;
		scene.position = new Vector3(9, 0, 3);
		var back = Inactive("Background");
		back.AddComponent<BoxCollider2D>().size = new Vector2(20, 12);
		var pan = back.AddComponent<TouchScript.Gestures.Simple.SimplePanGesture>();
		back.AddComponent<SceneScroll>().isEnabled = true;
		back.SetActive(true);
		// Enabling clamps the scene to the background: half widths 10 − 5 = 5, so x 9 becomes 5,
		// and z stays 3.
		Assert.Equal(new Vector3(5, 0, 3), scene.position);
		pan.BeginPan(Vector3.zero);
		pan.MoveTo(new Vector3(-3, 1, 0));
		// The pan delta (-3, 1) moves the scene from (5, 0) to (2, 1).
		Assert.Equal(new Vector3(2, 1, 3), scene.position);
		pan.MoveTo(new Vector3(-3, -9, 0));
		// y is clamped to half heights 6 − 4 = 2, so -9 ends at -2.
		Assert.Equal(new Vector3(2, -2, 3), scene.position);
		var snow = S.Add<SpriteRenderer>("Snow");
		snow.gameObject.AddComponent<SnowController>();
		var target = S.Add<ActiveByTarget>("Target");
		Frames(1);
		Assert.Equal("UI", snow.sortingLayerName);
		// An ActiveByTarget with no target set deactivates itself within a frame.
		Assert.False(target.gameObject.activeSelf);
	}
}

public class EncipherTests : EngineTest
{
	[Fact]
	public void ATextComesBack()
	{
		// Non-ASCII text checks that Decrypt with the same password returns the input; the empty
		// string maps to the empty string both ways.
		var text = "Привет, Фесте!";
		var cipher = Encipherer.Encrypt(text, "pw");
		Assert.NotEqual(text, cipher);
		Assert.Equal(text, Encipherer.Decrypt(cipher, "pw"));
		Assert.Equal("", Encipherer.Encrypt("", "pw"));
		Assert.Equal("", Encipherer.Decrypt("", "pw"));
	}
}

public class SmallPartsTests : EngineTest
{
	[Fact]
	public void VersionShowsAndSettingsKeepsItsInstance()
	{
		var version = S.Add<VersionIndicator>("Version");
		version.label = S.Add<Text>("Label");
		Frames(1);
		Assert.Equal("ver. 1.0", version.label.text);
		var settings = S.Add<Settings>("Settings");
		// Settings.instance points at the newest Settings and is cleared once its object is
		// destroyed.
		Assert.Same(settings, Settings.instance);
		Object.Destroy(settings.gameObject);
		Frames(1);
		Assert.Null(Settings.instance);
	}

	[Fact]
	public void APreviewShowsOnlyWhenInteractableAndSet()
	{
		var with = S.Add<Button>("With").gameObject.AddComponent<ButtonScene>();
		var without = S.Add<Button>("Without").gameObject.AddComponent<ButtonScene>();
		with.imagePreview = S.Add<Image>("P1");
		without.imagePreview = S.Add<Image>("P2");
		with.spritePreview = S.Sprite(4);
		Frames(1);
		Assert.Same(with.spritePreview, with.imagePreview.sprite);
		// A ButtonScene with no spritePreview keeps its preview hidden, even when interactable.
		Assert.False(without.imagePreview.enabled);
		with.interactable = false;
		// Setting interactable to false turns off both the Button and the preview image together.
		Assert.False(with.imagePreview.enabled || with.GetComponent<Button>().interactable);
		with.interactable = true;
		without.interactable = true;
		Assert.True(with.imagePreview.enabled);
		Assert.False(without.imagePreview.enabled);
	}
}
