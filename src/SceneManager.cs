/*
 * Acts as a persistent singleton that loads scenes through an intermediate empty level. LoadScene
 * freezes the current frame into a loading overlay that survives scene loads, stores the target,
 * and loads the empty level. The next SceneManager to wake finds the existing instance, which then
 * unloads unused assets and loads the stored target, and the newcomer removes itself. Start
 * separately sets up Google Play Games, authenticates the local user and logs the achievement
 * descriptions.
 */
using System;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SceneManager : MonoBehaviour {
	public static SceneManager instance;
	public string emptyLevelName = "empty";
	public int fastForwardToAct;
	public GameObject frameReceiver;
	public int nextLevelIndex = -1;
	public string nextLevelName;

	public static string ReceiverHolderName
	{
		get	{return "Curtain Loading";}
	}

	/// <summary>
	/// Loads the scene by index
	/// </summary>
	/// <param name="index">scene index in EditorBuildSettings.scenes</param>
	/// <param name="act">act index</param>
	public void LoadScene(int index, int act = -1) {
		// Shifts the index by one before storing it, so LoadScene(2) loads build index 3.
		StartCoroutine(LoadSceneCoroutine(index + 1, null, act));
	}
	public void LoadScene(string sceneName, int act = -1) {
		StartCoroutine(LoadSceneCoroutine(-1, sceneName, act));
	}

	/// <summary>
	/// Waiting one frame after the screenshot lets the overlay show before the empty level loads.
	/// </summary>
	public IEnumerator LoadSceneCoroutine(int index = -1, string sceneName = null, int act = -1) {
		SetLoadingScreen();
		fastForwardToAct = act;
		nextLevelIndex = index;
		nextLevelName = sceneName;
		yield return null;
		Application.LoadLevel(emptyLevelName);
	}

	/// <summary>
	/// Renders the main camera into a render texture and copies it to a Texture2D. It then restores
	/// the camera target and the active texture so later frames draw to the screen again.
	/// </summary>
	public void SetLoadingScreen() {
		var width = Screen.width;
		var height = Screen.height;
		var screenshot = new RenderTexture(width, height, 24);
		var mainCamera = Camera.main;
		mainCamera.targetTexture = screenshot;
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		mainCamera.Render();
		RenderTexture.active = screenshot;
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();
		mainCamera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(screenshot);
		// Reuses the existing holder if there is one, so only one overlay is created and kept
		// across loads.
		var receiverHolder = GameObject.Find(ReceiverHolderName);
		if(null == receiverHolder) {
			receiverHolder = Instantiate<GameObject>(frameReceiver);
			receiverHolder.name = ReceiverHolderName;
			DontDestroyOnLoad(receiverHolder);
		}
		// screenshot image
		var screenshotFrame = receiverHolder.transform.FindChild("Screenshot Image").GetComponent<Image>();
		if(null != screenshotFrame)
		{
			screenshotFrame.enabled = true;
			var color = screenshotFrame.color;
			color.a = 1;
			screenshotFrame.color = color;
			// The sprite is centred, with 40 pixels per unit.
			var sprite = Sprite.Create(texture, new Rect(0,0, width, height), new Vector2(0.5f, 0.5f), 40);
			screenshotFrame.sprite = sprite;
		}
		// back image
		var backFrame = receiverHolder.transform.FindChild("Back Image").GetComponent<Image>();
		var backFrameColor = backFrame.color;
		backFrameColor.a = 1;
		backFrame.color = backFrameColor;
		// text
		var text = receiverHolder.transform.GetComponentInChildren<Text>();
		var textColor = text.color;
		textColor.a = 1;
		text.color = textColor;
	}
	/// <summary>
	/// With immediately set, it disables only the first Image found under the holder. Otherwise the
	/// whole holder fades out over 0.25 seconds.
	/// </summary>
	public void HideLoadingScreen(bool immediately = false) {
		var receiverHolder = GameObject.Find(ReceiverHolderName);
		if(null != receiverHolder) {
			if(immediately) {
				var renderer = receiverHolder.GetComponentInChildren<Image>();
				if(null != renderer) {
					renderer.enabled = false;
				}
			}
			else {
				StandardAnimations.DoVanishingUI(receiverHolder, 0.25f);
			}
		}
	}

	/// <summary>
	/// The first instance is kept for good. A later one passes control to it through onNewLevel and
	/// then destroys only its own component, not its GameObject.
	/// </summary>
	void Awake()
	{
		if(null == instance) {
			instance = this;
			DontDestroyOnLoad(instance);
		}
		else
		{
			instance.onNewLevel();
			Destroy(this);
		}
	}

	void Start() {

		Debug.Log("Try to init Google Play Games");
		// Each stage sits in its own try block, so a failure is logged and the next stage still
		// runs.
		try {

			// recommended for debugging:
			PlayGamesClientConfiguration config = new
				PlayGamesClientConfiguration.Builder()
					.Build();

			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.DebugLogEnabled = true;

			PlayGamesPlatform.Activate();

		} catch (Exception e) {
			Debug.Log("Exception: "+e);
		}

		Debug.Log("Try to authenticate");
		try {
			// An already authenticated user skips the sign-in prompt and goes straight to logging
			// achievements.
			if(!Social.localUser.authenticated) {
				Social.localUser.Authenticate((bool success) => {
					if (success) {
						Debug.Log("Authentication successful");
						string userInfo = "Username: " + Social.localUser.userName
										+ "\nUser ID: " + Social.localUser.id
										+ "\nIsUnderage: " + Social.localUser.underage;
						Debug.Log(userInfo);
						showAuthenticatedPopup();
					} else {
						Debug.Log ("Authentication failed");
					}
				});
			}
			else {
				showAuthenticatedPopup();
			}

		} catch (Exception e) {
			Debug.Log("Exception: "+e);
		}

	}

	private void showAuthenticatedPopup() {
		Social.LoadAchievementDescriptions((IAchievementDescription[] descriptions) => {
			if (descriptions.Length > 0) {
				Debug.Log ("Got " + descriptions.Length + " achievement descriptions");
				string toshow = "Achievement Descriptions:\n";
				foreach (IAchievementDescription ad in descriptions) {
					toshow += "\t" + ad.id + " " + ad.title + " "
						+ ad.unachievedDescription+ "\n";
				}
				Debug.Log(toshow);
			} else {
				Debug.Log("Failed to load achievement descriptions");
			}
		});
	}

	/// <summary>
	/// A stored index takes priority over a name. Clearing both means a later call, such as one
	/// from a SceneManager in the target level, only unloads assets instead of loading again.
	/// </summary>
	void onNewLevel() {
		Resources.UnloadUnusedAssets();
		if(-1 != nextLevelIndex) {
			Application.LoadLevel(nextLevelIndex);
		}
		else if(null != nextLevelName) {
			Application.LoadLevel(nextLevelName);
		}
		nextLevelIndex = -1;
		nextLevelName = null;
	}
}
