/*
 * Runs a turn-based duel between two characters, driven by four action buttons and a timed wait
 * for cutscene animations. Play starts the fight through BossFightActivate, or on fast-forward
 * goes straight to Complete. Each accepted ButtonPressed call resolves the player's move and
 * stamps PauseTime. Update then waits until both local cutscene players are idle and either runs
 * MadlenTurn or shows the buttons again. The flags PlayerTurn, MadlenAction and FesteShield and
 * the cooldown counters carry the turn from frame to frame. When a health drops to zero, winWay or
 * loseWay is written into the fork director and Complete is called.
 */
using UnityEngine;

public class BossFight1: MonoBehaviour, IAct
{
	private bool activate = false;
	[Header("Characters")]
	public GameObject ObjFeste;
	public GameObject ObjMadlen;
	
	[Header("Madlen's Animations")]
	public CutsceneDesc madlenPrepareToScream;
	public CutsceneDesc madlenScream;
	public CutsceneDesc madlenHeal;
	public CutsceneDesc madlenRage;
	public CutsceneDesc madlenTakeCateyed;
	public CutsceneDesc madlenTakeCry;
	public CutsceneDesc madlenIdle;

	[Header("Feste's Animations")]
	public CutsceneDesc festeTakeScream;
	public CutsceneDesc festeTakeRage;
	public CutsceneDesc festeIgnore;
	public CutsceneDesc festeCateyed;
	public CutsceneDesc festeCry;
	public CutsceneDesc festeSleep;
	public CutsceneDesc festeIdle;
	
	public ForkGameDirector forkGameDirector;

	/// <summary>
	/// Set by the leave action and cleared at the end of MadlenTurn, so it blocks damage only
	/// during Madlen's next response.
	/// </summary>
	private bool FesteShield = false;
	private int FesteHealth = 10;
	private int MadlenHealth = 20;
	private bool MadlenPrepare = false;
	private int MadlenHealCooldown = 0;
	/// <summary>
	/// A value above zero means a wait for animations is pending; Update only checks that it is
	/// positive and never reads the timestamp itself.
	/// </summary>
	private float PauseTime = 0f;
	private int ChangeHealth = 0;
	private CutscenePlayerLocal playerFeste;
	private CutscenePlayerLocal playerMadlen;

	[Header("UI")]
	public GUIStyle TextStyle;
	public GameObject BossFightHUD;
	private BossFightUI bossFightUI;
	/// <summary>
	/// Indices into the fork director's act list; the default -1 is outside that range, so the
	/// director completes instead of branching.
	/// </summary>
	public int winWay = -1;
	public int loseWay = -1;

	private bool PlayerTurn = true;
	private int FesteHysteriaCooldown = 1;
	private int FesteSleepCooldown = 2;
	/// <summary>
	/// Limits Madlen to one action per turn: each branch of MadlenTurn clears it, and every later
	/// branch checks it.
	/// </summary>
	private bool MadlenAction = true;
	private int MadlenScreamCooldown = 2;
	private string callbackObject;
	private string callbackFunction;

	private void Awake()
	{
		// Two separate players let both characters' cutscenes run at once, and Update waits for
		// both to finish.
		playerFeste = gameObject.AddComponent<CutscenePlayerLocal>();
		playerMadlen = gameObject.AddComponent<CutscenePlayerLocal>();
		// Hidden until Play activates the fight.
		gameObject.SetActive(false);
	}

	public void BossFightActivate()
	{
		bossFightUI = BossFightHUD.GetComponent<BossFightUI>();
		bossFightUI.ChangeFighterStatus(string.Empty, "");

		gameObject.SetActive(true);
		activate = true;
		bossFightUI.gameObject.SetActive(true);

		// Every health value, turn flag and cooldown is reset, so a repeated activation starts a
		// fresh fight.
		FesteHealth = 10;
		bossFightUI.Fighter1SetName(ClerkGame.GetText(1001));
		bossFightUI.Fighter1SetMaxHealth(FesteHealth);
		bossFightUI.Fighter1SetHealth(FesteHealth);
		
		MadlenHealth = 20;
		bossFightUI.Fighter2SetName(ClerkGame.GetText(1002));
		bossFightUI.Fighter2SetMaxHealth(MadlenHealth);
		bossFightUI.Fighter2SetHealth(MadlenHealth);

		PlayerTurn = true;
		FesteShield = false;
		FesteHysteriaCooldown = 1;
		FesteSleepCooldown = 2;
		MadlenPrepare = false;
		MadlenAction = true;
		MadlenScreamCooldown = 2;
		MadlenHealCooldown = 0;
		bossFightUI.ShowButtons();
		UpdateButtonText();
	}

	void MadlenTurn()
	{
		// Madlen's cooldowns tick before she chooses, so a cooldown of 1 is ready this turn.
		if (MadlenScreamCooldown > 0) MadlenScreamCooldown--;
		if (MadlenHealCooldown > 0) MadlenHealCooldown--;
		
		// The scream is announced one turn before it lands. Starting from 2, the first turn counts
		// down to 1 and throws. The second reaches 0 and prepares, which sets the cooldown to 4
		// and spends the action. The third finds MadlenPrepare set and screams, so the player gets
		// one turn to use the leave action.
		if (MadlenScreamCooldown == 0 && !MadlenPrepare && MadlenAction) {
			MadlenPrepare = true;
			MadlenScreamCooldown = 4;
			MadlenAction = false;
			Debug.Log("Мадлен готовится к крику");
			playerMadlen.Play(madlenPrepareToScream);
			bossFightUI.ChangeFighterStatus(string.Empty, ClerkGame.GetText(1003));
		}
		if (MadlenPrepare && MadlenAction) {
			if (!FesteShield) {
				ChangeHealth = -4;
				FesteHealth += ChangeHealth;
				playerFeste.Play(festeTakeScream);
				bossFightUI.ChangeFighterStatus(ChangeHealth.ToString(), string.Empty);
			} else {
				bossFightUI.ChangeFighterStatus(ClerkGame.GetText(1004), string.Empty);
			}
			MadlenPrepare = false;
			MadlenAction = false;
			playerMadlen.Play(madlenScream);
			Debug.Log("Мадлен кричит. 4 урона, если Фесте не притворяется.");
		}
		// Heals only below 15 health and off cooldown; the cooldown of 6 ticks once per turn, so
		// the next heal comes six turns later at the earliest.
		if (MadlenHealCooldown == 0 && MadlenHealth < 15 && MadlenAction) {
			MadlenHealth += 3;
			MadlenHealCooldown = 6;
			MadlenAction = false;
			playerMadlen.Play(madlenHeal);
			Debug.Log("Мадлен выпивает стакан воды. Лечит на 3 единиц.");
			bossFightUI.ChangeFighterStatus(string.Empty, "+3");
		}
		// Fallback when no other branch used the action; the shield blocks the damage, but Madlen
		// still plays her throw animation.
		if (MadlenAction) {
			if (!FesteShield) {
				// Integer Random.Range excludes the max, so the throw deals 1 to 3.
				ChangeHealth = -Mathf.RoundToInt(Random.Range(1, 4));
				bossFightUI.ChangeFighterStatus(ChangeHealth.ToString(), string.Empty);
				FesteHealth += ChangeHealth;
				playerFeste.Play(festeTakeRage);
			}
			MadlenAction = false;
			playerMadlen.Play(madlenRage);
			Debug.Log("Мадлен кидает случайный предмет в Фесте. Урон 1-3.");
		}
		// The shield lasts only for this response, and the new PauseTime makes Update wait for
		// these animations before the player's turn.
		FesteShield = false;
		PauseTime = Time.time;
		
		bossFightUI.Fighter1SetHealth(FesteHealth);
		bossFightUI.Fighter2SetHealth(MadlenHealth);
		
		// Feste's cooldowns tick once per full round, after Madlen acts, so hysteria starting at 1
		// is available on the player's second turn.
		if (FesteSleepCooldown > 0) FesteSleepCooldown--;
		if (FesteHysteriaCooldown > 0) FesteHysteriaCooldown--;
	}

	public void ButtonPressed(int buttonNum)
	{
		// Each accepted action ends the player's turn, sets MadlenAction so that Update runs
		// MadlenTurn next, and stamps PauseTime to wait for the animations.
		switch (buttonNum) {
			case 1: // Фесте уходит
			{
				FesteShield = true;
				PlayerTurn = false; 
				playerFeste.Play(festeIgnore);
				MadlenAction = true;
				PauseTime = Time.time;
			} break;
			case 2: // Фесте показывает нос. -2 hp Мадлен
			{
				MadlenHealth -= 2;
				bossFightUI.ChangeFighterStatus(string.Empty, "-2");
				playerMadlen.Play(madlenTakeCateyed);
				playerFeste.Play(festeCateyed);
				PlayerTurn = false; 
				MadlenAction = true;
				PauseTime = Time.time;
			} break;
			case 3: // Немного выносим мозг. Урон 1-5, если не на кулдауне
			{
				// While on cooldown the press does nothing: PlayerTurn stays true, so the buttons
				// stay shown.
				if (FesteHysteriaCooldown == 0) {
					ChangeHealth = -Mathf.RoundToInt(UnityEngine.Random.Range(1,6));
					bossFightUI.ChangeFighterStatus(string.Empty, ChangeHealth.ToString());
					MadlenHealth += ChangeHealth;
					FesteHysteriaCooldown = 2;
					PlayerTurn = false;
					playerFeste.Play(festeCry);
					playerMadlen.Play(madlenTakeCry);

					MadlenAction = true;
					PauseTime = Time.time;
				}
			} break;
			case 4: // Отоспаться. Лечит на 5, не на кулдауне
			{
				if (FesteSleepCooldown == 0) {
					// Healing is capped at 10; for example 7 + 5 = 12 is clamped to 10.
					FesteHealth += 5;
					bossFightUI.ChangeFighterStatus("+5", string.Empty);					
					playerFeste.Play(festeSleep);
					if (FesteHealth > 10) FesteHealth = 10;
					PlayerTurn = false;
					FesteSleepCooldown = 4;
					MadlenAction = true;
					PauseTime = Time.time;
				}
			} break;
			// Ends the fight at once as a win, without waiting for animations.
			case 99:
			{
				playerFeste.Play(festeIdle);
				playerMadlen.Play(madlenIdle);
				PlayerTurn = false;
				MadlenAction = false;
				bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
				activate = false;
				BossFightHUD.SetActive(false);
				MadlenHealth = 0;
				forkGameDirector.nextActWay = winWay;
				Complete();
			} break;
		}
		// Runs only when a move was taken and the fight is still on; case 99 clears activate, so
		// it skips this block.
		if (activate && !PlayerTurn) {
			bossFightUI.HideButtons();
			bossFightUI.Fighter1SetHealth(FesteHealth);
			bossFightUI.Fighter2SetHealth(MadlenHealth);
		}
	}

	void UpdateButtonText()
	{
		// Localized texts hold literal backslash-n pairs, which are turned into real line breaks
		// here. Buttons on cooldown use a format text filled with the number of turns left.
		bossFightUI.Button1SetText(ClerkGame.GetText(1005).Replace("\\n", "\n"));
		bossFightUI.Button2SetText(ClerkGame.GetText(1006).Replace("\\n", "\n"));
		if (FesteHysteriaCooldown == 0) {
			bossFightUI.Button3SetText(ClerkGame.GetText(1007).Replace("\\n", "\n"));
		} else {
			bossFightUI.Button3SetText(string.Format(ClerkGame.GetText(1008).Replace("\\n", "\n"), FesteHysteriaCooldown), false);
		}
		if (FesteSleepCooldown == 0) {
			bossFightUI.Button4SetText(ClerkGame.GetText(1009).Replace("\\n", "\n"));
		} else {
			bossFightUI.Button4SetText(string.Format(ClerkGame.GetText(1010).Replace("\\n", "\n"), FesteSleepCooldown), false);
		}
	}

	void Update()
	{
		if (activate) {
			// Turns advance only after both characters' cutscenes have finished.
			bool isPlayersIdle = !playerFeste.IsPlaying && !playerMadlen.IsPlaying;

			if (PauseTime > 0f && isPlayersIdle) {
				// A shielded Feste keeps his leave animation instead of returning to idle.
				if (!FesteShield) {
					playerFeste.Play(festeIdle);
				}
				playerMadlen.Play(madlenIdle);
				// Checked after every wait, so a death on either side ends the fight once its
				// animations finish; which side reached zero decides the director's way.
				if ((FesteHealth <= 0) || (MadlenHealth <= 0)) {
					PlayerTurn = false;
					MadlenAction = false;
					PauseTime = 0;
					bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
					activate = false;
					playerFeste.Play(festeIdle);
					playerMadlen.Play(madlenIdle);

					BossFightHUD.SetActive(false);
					if (FesteHealth <= 0) {
						forkGameDirector.nextActWay = loseWay;
						Complete();
					}
					if (MadlenHealth <= 0) {
						MadlenHealth = 0;
						forkGameDirector.nextActWay = winWay;
						Complete();
					}
				}
			}
			// Same condition as the block above. PauseTime is cleared here so each wait is handled
			// only once, and activate is checked again because the block above may have ended the
			// fight.
			if (PauseTime > 0f && isPlayersIdle)
			{
				PauseTime = 0;
				bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
				UpdateButtonText();
				if (activate) {
					// If MadlenAction is set, the player just moved and Madlen answers; otherwise
					// Madlen just acted and the player gets the buttons back.
					if (MadlenAction) {
						MadlenTurn();
					} else {
						PlayerTurn = true;
						bossFightUI.ShowButtons();
					}
				}
			}
		}
	}

	public void ResetState()
	{
	}
	public void Pause()
	{
	}
	public void Play(string callbackObject, string callbackFunction, bool fastForward)
	{
		this.callbackObject = callbackObject;
		this.callbackFunction = callbackFunction;

		// Fast-forward skips the fight entirely: the object is activated and completed at once,
		// and nextActWay is left unchanged.
		if (fastForward)
		{
			if (!gameObject.activeInHierarchy)
			{
				gameObject.SetActive(true);
				if (!gameObject.activeInHierarchy)
				{
					Debug.LogErrorFormat("gameObject '{0}' is not active", name);
				}
			}
			Complete();
		}
		else
		{
			PauseButton pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
			pauseButton.SetFullscreenGameplay(true);
			BossFightActivate();
		}
	}

	public void Complete()
	{
		PauseButton pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
		pauseButton.SetFullscreenGameplay(false);
		gameObject.SetActive(false);

		// The callback is found by GameObject name and the method is invoked by name through
		// SendMessage; if either is empty, no one is notified.
		if (!string.IsNullOrEmpty(callbackObject) && !string.IsNullOrEmpty(callbackFunction))
		{
			GameObject obj = GameObject.Find(callbackObject);
			obj.SendMessage(callbackFunction);
		}
	}

	public string GetName()
	{
		return name;
	}
}
