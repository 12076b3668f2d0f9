/*
 * Runs a turn-based duel in which the player controls Madlen through four HUD buttons and LynRyne
 * answers automatically. The IAct Play call either completes at once when fast-forwarding or calls
 * BossFightActivate, which resets health and cooldowns and shows the HUD. A valid button press
 * applies Madlen's action, starts animations on the two local cutscene players and stamps
 * PauseTime. Update then waits until both animations finish, checks for a knockout, refreshes the
 * button texts, and either runs LynRyneTurn or gives the turn back. Complete hides the object and
 * sends the stored callback message.
 */
using UnityEngine;

public class BossFight3 : MonoBehaviour, IAct
{
    /// <summary>
    /// Gates all of Update; it is set in BossFightActivate and cleared when the fight ends by
    /// knockout or by button 99.
    /// </summary>
    private bool activate = false;
    private bool PlayerTurn = true;

    private int MadlenHealth;
    /// <summary>
    /// The starting values 25 and 15 are replaced by 30 and 20 in BossFightActivate, and LynRyne's
    /// steal moves 3 points of maximum between the two fighters during the fight.
    /// </summary>
    private int MadlenHealthMax = 25;
    private int LynRyneHealth;
    private int LynRyneHealthMax = 15;

    /// <summary>
    /// Each fighter gets its own player so their animations run side by side; Update treats both
    /// IsPlaying being false as the end of a beat.
    /// </summary>
    private CutscenePlayerLocal playerLynRyne;
    private CutscenePlayerLocal playerMadlen;

    /// <summary>
    /// The object is deactivated right after adding the players, so the fight stays hidden until
    /// Play or BossFightActivate turns it on again.
    /// </summary>
    private void Awake()
    {
        playerLynRyne = this.gameObject.AddComponent<CutscenePlayerLocal>();
        playerMadlen = this.gameObject.AddComponent<CutscenePlayerLocal>();

        gameObject.SetActive(false);
    }

    [Header("Characters")]
    public GameObject ObjMadlen;
    public GameObject ObjLynRyne;

    #region Madlen's Animations
    [Header("Madlen's Animations")]
    public CutsceneDesc MadlenPrepareToScream;

    public CutsceneDesc MadlenScream;
    public CutsceneDesc MadlenHeal;
    public CutsceneDesc MadlenRage;
    public CutsceneDesc MadlenBabyHold;
    public CutsceneDesc MadlenTakeDamage;
    public CutsceneDesc MadlenIdle;

    public CutsceneDesc MadlenSummon1;
    public CutsceneDesc MadlenSummon2;
    public CutsceneDesc MadlenSummon3;

    /// <summary>
    /// True between the first and second press of the scream button; any other Madlen action resets
    /// it, so the charge is lost.
    /// </summary>
    private bool MadlenPrepare = false;
    /// <summary>
    /// Number of summons so far, from 0 to MadlenSummonChildMax; it scales Madlen's damage, so with
    /// 2 summons the basic attack deals 2*(1+2)=6 and the scream 8*(1+2)=24.
    /// </summary>
    private int MadlenSummonChild = 0;

    public CutsceneDesc Summon1;
    public CutsceneDesc Summon2;
    public CutsceneDesc Summon3;

    #endregion

    #region LynRyne's Animations
    [Header("LynRyne's Animations")]
    public CutsceneDesc LynRyneIdle;
    public CutsceneDesc LynRyneIgnore;
    public CutsceneDesc LynRyneTakeDamage;
    public CutsceneDesc LynRyneAttack;
    public CutsceneDesc LynRyneSpecialAttack;
    public CutsceneDesc LynRyneTease;
    #endregion

    #region BossFight
    public ForkGameDirector forkGameDirector;

    /// <summary>
    /// Madlen's cooldowns count turns: an action is usable only at 0, and they drop by one at the
    /// end of each LynRyneTurn.
    /// </summary>
    private int MadlenHealCooldown = 2;

    private int MadlenScreamCooldown = 2;

    private int MadlenSummonCooldown = 8;
    private int MadlenSummonChildMax = 3;

    /// <summary>
    /// Copied into forkGameDirector.nextActWay just before Complete, depending on who won.
    /// </summary>
    public int winWay = -1;
    public int loseWay = -1;

    /// <summary>
    /// When true, Madlen's next attack deals no damage; it is cleared at the start of LynRyne's
    /// following turn.
    /// </summary>
    private bool LynRyneShield = false;
    private int LynRyneShieldCooldown = 3;
    private int LynRynePowerAttackCooldown = 5;
    private int LynRyneStealCooldown = 4;

    /// <summary>
    /// True means Update should run LynRyneTurn once the animations settle; LynRyneTurn sets it
    /// false, so the next settle returns the turn to the player.
    /// </summary>
    private bool LynRyneAction = true;

    /// <summary>
    /// Time of the last action; Update only checks that it is above 0, which marks a pending step,
    /// and sets it back to 0 once that step is handled.
    /// </summary>
    private float PauseTime = 0;
    /// <summary>
    /// Last health change, reused for the status text.
    /// </summary>
    private int ChangeHealth = 0;
    #endregion

    #region UI

    [Header("UI")]
    public GUIStyle TextStyle;

    public GameObject BossFightHUD;
    private BossFightUI bossFightUI;

    #endregion

    private string callbackObject;
    private string callbackFunction;

    /// <summary>
    /// Madlen starts wounded, at 25 of 30, while LynRyne starts at full 20. Heal starts at cooldown
    /// 0, so it is available on the first turn, while summon needs eight rounds.
    /// </summary>
    public void BossFightActivate()
    {
        gameObject.SetActive(true);
        activate = true;

        bossFightUI = BossFightHUD.GetComponent<BossFightUI>();

        bossFightUI.gameObject.SetActive(true);
        bossFightUI.ChangeFighterStatus("", "");

        MadlenHealthMax = 30;
        MadlenHealth = MadlenHealthMax - 5;

        bossFightUI.Fighter1SetName(ClerkGame.GetText(1002));
        bossFightUI.Fighter1SetMaxHealth(MadlenHealthMax);
        bossFightUI.Fighter1SetHealth(MadlenHealth);

        LynRyneHealthMax = 20;
        LynRyneHealth = LynRyneHealthMax;

        bossFightUI.Fighter2SetName(ClerkGame.GetText(1080));
        bossFightUI.Fighter2SetMaxHealth(LynRyneHealthMax);
        bossFightUI.Fighter2SetHealth(LynRyneHealth);
                
        // The player always moves first.
        PlayerTurn = true;
        LynRyneShield = false;
        LynRyneAction = true;
        MadlenPrepare = false;

        MadlenHealCooldown = 0;
        MadlenScreamCooldown = 2;
        MadlenSummonCooldown = 8;
        MadlenSummonChild = 0;
        LynRyneShieldCooldown = 3;
        LynRynePowerAttackCooldown = 5;
        LynRyneStealCooldown = 4;

        bossFightUI.ShowButtons();

        UpdateButtonText();
    }
    
    /// <summary>
    /// LynRyne's own cooldowns drop first, so an action whose cooldown reaches 0 here can be used
    /// in this same turn. The first matching branch wins: steal, then power attack, then shield,
    /// then a plain attack. With the starting values the shield comes on turn 3, the steal on turn
    /// 4 and the power attack on turn 5.
    /// </summary>
    private void LynRyneTurn()
    {
        if (LynRyneShieldCooldown > 0)
        {
            LynRyneShieldCooldown--;
        }
        if (LynRyneStealCooldown > 0)
        {
            LynRyneStealCooldown--;
        }
        if (LynRynePowerAttackCooldown > 0)
        {
            LynRynePowerAttackCooldown--;
        }

        // The shield covers only one player turn, so it drops here and LynRyne returns to idle.
        if (LynRyneShield)
        {
            LynRyneShield = false;
            playerLynRyne.Play(LynRyneIdle, false);
        }

        // Only the maximums move, for example LynRyne 20→23 and Madlen 30→27. Madlen's current
        // health is cut down to the new cap, but LynRyne's current health does not rise.
        if(LynRyneAction && LynRyneStealCooldown == 0)
        {
            LynRyneHealthMax += 3;
            MadlenHealthMax -= 3;
            if (MadlenHealthMax < 0)
            {
                MadlenHealthMax = 0;
            }
            if (MadlenHealth > MadlenHealthMax)
            {
                MadlenHealth = MadlenHealthMax;
            }

            bossFightUI.ChangeFighterStatus("", ClerkGame.GetText(1070));

            playerLynRyne.Play(LynRyneTease, false);
            playerMadlen.Play(MadlenRage, false);

            LynRyneAction = false;
            Debug.Log("Лин-Райн крадет ХП у Мадлен");

            // Set back to 4 with no extra 1, so the steal comes every fourth LynRyne turn.
            LynRyneStealCooldown = 4;
        }
        else if(LynRyneAction && LynRynePowerAttackCooldown == 0)
        {
            // Takes 80% of Madlen's current health, rounded; at 25 health the change is -20, which
            // leaves 5.
            ChangeHealth = -Mathf.RoundToInt(MadlenHealth * 0.8f);
            bossFightUI.ChangeFighterStatus(ChangeHealth.ToString(), "");
            MadlenHealth += ChangeHealth;

            playerMadlen.Play(MadlenRage, false);
            playerLynRyne.Play(LynRyneSpecialAttack, false);

            LynRyneAction = false;
            Debug.Log("Лин-Райн проводит мощную атаку");

            // Six decrements at the top of this method are needed before the power attack can be
            // used again.
            LynRynePowerAttackCooldown = 5 + 1;
        }
        else if (LynRyneAction && LynRyneShieldCooldown == 0 && !LynRyneShield && MadlenHealth > 5)
        {
            ChangeHealth = Mathf.RoundToInt(LynRyneHealthMax * 0.4f);
            bossFightUI.ChangeFighterStatus("", ChangeHealth.ToString());
            LynRyneHealth += ChangeHealth;
            if (LynRyneHealth > LynRyneHealthMax)
            {
                LynRyneHealth = LynRyneHealthMax;
            }
            
            LynRyneShield = true;

            playerLynRyne.Play(LynRyneIgnore, false);

            LynRyneShieldCooldown = 3 + 1;
            LynRyneAction = false;
            Debug.Log("Лин-Райн игнорит следующую атаку");
        }
        else if (LynRyneAction)
        {
            // The integer Random.Range leaves out its upper bound, so the damage is 1 to 3.
            ChangeHealth = -Mathf.RoundToInt(Random.Range(1, 4));
            bossFightUI.ChangeFighterStatus(ChangeHealth.ToString(), "");
            MadlenHealth += ChangeHealth;

            playerMadlen.Play(MadlenTakeDamage, false);
            playerLynRyne.Play(LynRyneAttack, false);

            LynRyneAction = false;
            Debug.Log("Лин-Райн атакует на 1-3 единицы");
        }
        // Makes Update wait for these animations before it gives the turn back.
        PauseTime = Time.time;

        bossFightUI.Fighter1SetHealth(MadlenHealth);
        bossFightUI.Fighter1SetMaxHealth(MadlenHealthMax);
        bossFightUI.Fighter2SetHealth(LynRyneHealth);
        bossFightUI.Fighter2SetMaxHealth(LynRyneHealthMax);

        // Madlen's cooldowns drop once per round, after LynRyne has acted. A heal sets 2, shows 1
        // on the next player turn, and is usable again on the turn after that.
        if (MadlenScreamCooldown > 0) { MadlenScreamCooldown--; }
        if (MadlenSummonCooldown > 0) { MadlenSummonCooldown--; }
        if (MadlenHealCooldown > 0) { MadlenHealCooldown--; }
    }

    /// <summary>
    /// Reached from BossFightUI through SendMessage. Buttons 2–4 do nothing while on cooldown, and
    /// in that case the turn stays with the player.
    /// </summary>
    public void ButtonPressed(int buttonNum)
    {
        switch (buttonNum)
        {
            case 1:
                if (!LynRyneShield)
                {
                    // The basic attack is always available; a shield blocks it and shows a status
                    // text instead of damage.
                    ChangeHealth = -2 * (1 + MadlenSummonChild);
                    bossFightUI.ChangeFighterStatus("", ChangeHealth.ToString());
                    LynRyneHealth += ChangeHealth;
                    playerLynRyne.Play(LynRyneTakeDamage, false);
                }
                else
                {
                    bossFightUI.ChangeFighterStatus("", ClerkGame.GetText(1004));
                }
                // Using the basic attack cancels any scream charge.
                playerMadlen.Play(MadlenBabyHold, false);
                MadlenPrepare = false;
                LynRyneAction = true;
                PlayerTurn = false;
                PauseTime = Time.time;
                break;
            case 2:
                // The scream takes two turns: the first press only charges it, and the second
                // deals 8*(1+summons). Both presses end the player's turn.
                if(MadlenScreamCooldown == 0)
                {
                    if (!MadlenPrepare)
                    {
                        playerMadlen.Play(MadlenPrepareToScream, false);
                        bossFightUI.ChangeFighterStatus(ClerkGame.GetText(1003), "");
                        MadlenPrepare = true;
                    }
                    else
                    {
                        if (!LynRyneShield)
                        {
                            ChangeHealth = -8 * (1 + MadlenSummonChild);
                            bossFightUI.ChangeFighterStatus("", ChangeHealth.ToString());
                            LynRyneHealth += ChangeHealth;
                            playerLynRyne.Play(LynRyneTakeDamage, false);
                        }
                        else
                        {
                            bossFightUI.ChangeFighterStatus("", ClerkGame.GetText(1004));
                        }
                        playerMadlen.Play(MadlenScream, false);
                        MadlenPrepare = false;
                        MadlenScreamCooldown = 2;                        
                    }
                    PlayerTurn = false;
                    LynRyneAction = true;
                    PauseTime = Time.time;
                }
                break;
            case 3:
                if(MadlenHealCooldown == 0)
                {
                    // Heals 3 to 5, capped at the current maximum.
                    ChangeHealth = Mathf.RoundToInt(Random.Range(3, 6));
                    bossFightUI.ChangeFighterStatus("+" + ChangeHealth.ToString(), "");
                    MadlenHealth += ChangeHealth;
                    if (MadlenHealth > MadlenHealthMax)
                    {
                        MadlenHealth = MadlenHealthMax;
                    }

                    playerMadlen.Play(MadlenHeal, false);
                    MadlenHealCooldown = 2;

                    MadlenPrepare = false;

                    PlayerTurn = false;
                    LynRyneAction = true;
                    PauseTime = Time.time;
                }
                break;
            case 4:
                // Allowed at most MadlenSummonChildMax times. Each summon also plays on the global
                // CutscenePlayer and raises Madlen's damage multiplier.
                if (MadlenSummonCooldown == 0 && MadlenSummonChild<MadlenSummonChildMax)
                {
                    MadlenSummonCooldown = 2;
                    MadlenSummonChild += 1;
                    if (MadlenSummonChild == 1)
                    {
                        playerMadlen.Play(MadlenSummon1, false);
                        CutscenePlayer.Instance.Play(Summon1, false);
                        // Replaces the idle cutscene used by every later idle play.
                        // BossFightActivate does not restore it.
                        MadlenIdle = MadlenSummon1;
                    }
                    if (MadlenSummonChild == 2)
                    {
                        playerMadlen.Play(MadlenSummon2, false);
                        CutscenePlayer.Instance.Play(Summon2, false);
                        MadlenIdle = MadlenSummon2;
                    }
                    if (MadlenSummonChild == 3)
                    {
                        playerMadlen.Play(MadlenSummon3, false);
                        CutscenePlayer.Instance.Play(Summon3, false);
                        MadlenIdle = MadlenSummon3;
                    }
                    MadlenPrepare = false;

                    PlayerTurn = false;
                    LynRyneAction = true;
                    PauseTime = Time.time;
                }
                break;
            // Ends the fight at once as a win: LynRyne's health is set to 0, winWay is chosen, and
            // activate is cleared so Update stops.
            case 99:
                playerMadlen.Play(MadlenIdle, false);
                playerLynRyne.Play(LynRyneIdle, false);
                PlayerTurn = false;
                LynRyneAction = false;
                bossFightUI.ChangeFighterStatus("", "");
                activate = false;
                BossFightHUD.SetActive(false);
                LynRyneHealth = 0;
                forkGameDirector.nextActWay = winWay;
                Complete();
                break;
        }

        // Runs only after a valid action; the buttons stay hidden until Update hands the turn
        // back.
        if(activate && !PlayerTurn)
        {
            bossFightUI.HideButtons();
            bossFightUI.Fighter1SetHealth(MadlenHealth);
            bossFightUI.Fighter2SetHealth(LynRyneHealth);
        }
    }

    /// <summary>
    /// Fills the text templates with current numbers and enables a button only when its action can
    /// be used, for example showing 4 and 16 damage after one summon. The Replace turns a literal
    /// backslash-n into a line break.
    /// </summary>
    private void UpdateButtonText()
    {
        bossFightUI.Button1SetText(string.Format(
            ClerkGame.GetText(1071).Replace("\\n", "\n"),
            2 * (1 + MadlenSummonChild)
        ));
        if (MadlenScreamCooldown == 0)
        {
            if (MadlenPrepare)
            {
                bossFightUI.Button2SetText(string.Format(
                    ClerkGame.GetText(1072).Replace("\\n", "\n"),
                    8 * (1 + MadlenSummonChild)
                ), true);
            }
            else
            {
                bossFightUI.Button2SetText(string.Format(
                    ClerkGame.GetText(1073).Replace("\\n", "\n"),
                    8 * (1 + MadlenSummonChild)
                ), true);
            }
        }
        else
        {
            bossFightUI.Button2SetText(string.Format(
                    ClerkGame.GetText(1074).Replace("\\n", "\n"),
                    MadlenScreamCooldown
                ), false);
        }
        if (MadlenHealCooldown == 0) {
            bossFightUI.Button3SetText(ClerkGame.GetText(1075).Replace("\\n", "\n"), true);
        } else {
            bossFightUI.Button3SetText(string.Format(
                    ClerkGame.GetText(1076).Replace("\\n", "\n"),
                    MadlenHealCooldown
                ), false);
        }
        if (MadlenSummonCooldown == 0) {
            bossFightUI.Button4SetText(ClerkGame.GetText(1077).Replace("\\n", "\n"), true);
        }
        else {
            bossFightUI.Button4SetText(string.Format(
                    ClerkGame.GetText(1078).Replace("\\n", "\n"),
                    MadlenSummonCooldown
                ), false);
        }
        // Placed last so the maximum-summons text overrides the cooldown text set just above.
        if (MadlenSummonChild == MadlenSummonChildMax)
        {
            bossFightUI.Button4SetText(ClerkGame.GetText(1079), false);
        }
    }

    /// <summary>
    /// Two blocks share the same condition. The first handles a knockout and sets PauseTime to 0,
    /// so the second block, which passes the turn, runs only when nobody is down.
    /// </summary>
    private void Update()
    {
        if (activate)
        {
            // Worked out once, before the idle plays below make IsPlaying true again, so both
            // blocks see the same value in this frame.
            bool isIdle = !playerMadlen.IsPlaying && !playerLynRyne.IsPlaying;

            if (PauseTime > 0 && isIdle)
            {
                playerMadlen.Play(MadlenIdle);
                // A shielded LynRyne keeps the ignore pose instead of going idle.
                if (!LynRyneShield)
                {
                    playerLynRyne.Play(LynRyneIdle);
                }

                if(MadlenHealth <= 0 || LynRyneHealth <= 0)
                {
                    PlayerTurn = false;
                    LynRyneAction = false;
                    PauseTime = 0;
                    bossFightUI.ChangeFighterStatus("", "");
                    activate = false;

                    playerMadlen.Play(MadlenIdle);
                    playerLynRyne.Play(LynRyneIdle);

                    BossFightHUD.SetActive(false);

                    // Health is clamped to 0 and the matching way is written before Complete.
                    if (MadlenHealth <= 0)
                    {
                        MadlenHealth = 0;
                        forkGameDirector.nextActWay = loseWay;
                        Complete();
                    }
                    if (LynRyneHealth <= 0)
                    {
                        LynRyneHealth = 0;
                        forkGameDirector.nextActWay = winWay;
                        Complete();
                    }
                }
            }
            if (PauseTime > 0 && isIdle)
            {
                PauseTime = 0;
                bossFightUI.ChangeFighterStatus("", "");
                
                UpdateButtonText();
                // Checked again because the knockout block above may have ended the fight.
                if (activate)
                {
                    if (LynRyneAction)
                    {
                        LynRyneTurn();
                    }
                    else
                    {
                        PlayerTurn = true;
                        bossFightUI.ShowButtons();
                    }
                }
            }
        }
    }

    #region IAct - полиморфизмы требуемые интерфейсом
    /// <summary>
    /// Pause and ResetState do nothing for this act.
    /// </summary>
    public void ResetState()
    {}
    public void Pause()
    {}
    /// <summary>
    /// Stores the callback for Complete. Fast-forward skips the fight without writing nextActWay.
    /// </summary>
    public void Play(string callbackObject, string callbackFunction, bool fastForward)
    {
    this.callbackObject = callbackObject;
    this.callbackFunction = callbackFunction;

    // The only thing we need to do is "fast forward" with the cutscene Complete
    if (fastForward) {
      // Some objects can be unavailable in the object model if user skip a cutscene, so we have to activate them
      if (!gameObject.activeInHierarchy) {
        gameObject.SetActive(true);
        // SetActive(true) leaves the object inactive in the hierarchy if a parent is inactive, so
        // this is checked again and logged.
        if (!gameObject.activeInHierarchy) {
          Debug.LogErrorFormat("gameObject '{0}' is not active", name);
        }
      }
      this.Complete();
    }
    else {
        BossFightActivate();
    }
  }
    /// <summary>
    /// Hides the fight, then sends the stored message only when both the object name and the
    /// function name are set.
    /// </summary>
    public void Complete()
    {
    gameObject.SetActive(false);

    // Complete the script action
    if (!string.IsNullOrEmpty(this.callbackObject) && !string.IsNullOrEmpty(this.callbackFunction)) {
      var callbackGameObject = GameObject.Find(this.callbackObject);
      callbackGameObject.SendMessage(this.callbackFunction);
    }
  }
    public string GetName()
    {        
        return name;       
    }
    #endregion
}
