/*
 * Runs a turn-based fight between Feste, played through four UI buttons, and Lazy, who picks a
 * move by a fixed priority of cooldowns, then reports the outcome through
 * forkGameDirector.nextActWay and a SendMessage callback. Play stores the callback and either goes
 * straight to Complete or calls BossFightActivate, which resets the stats and shows the buttons.
 * ButtonPressed applies Feste's move, sets LazyAction and stamps PauseTime. Update then waits
 * until both cutscene players are idle, runs LazyTurn, waits again and hands the buttons back.
 * Update ends the fight once either health is zero or below, and button 99 ends it at once as a
 * win.
 */
using UnityEngine;
using System;


public class BossFight2 : MonoBehaviour, IAct
{
    private int FesteHealth = 10;
    private bool activate;
    private bool PlayerTurn = true;

    [Header("Characters")]
    public GameObject ObjFeste;
    /// <summary>
    /// Feste's cooldowns count Lazy turns, and a move is usable only at zero. Running starts at 1
    /// and jumping at 2, so on the first player turn only sitting and button 4 are ready.
    /// </summary>
    private int FesteRunningCooldown = 1;
    private int FesteJumpingCooldown = 2;
    private int FesteSittingCooldown = 0;
    /// <summary>
    /// Every Feste attack deals 1 + AdditionalDamage, which each jump raises. Running heals 1 +
    /// AdditionalHeal, which each use of button 4 raises.
    /// </summary>
    private int AdditionalDamage = 0;
    private int AdditionalHeal = 0;
    private int FesteMaxHealth = 10;
    /// <summary>
    /// Lazy starts at 50. Sleep is Lazy's only heal, and it caps health at that value.
    /// </summary>
    private int LazyHealth = 50;
    public GameObject ObjLazy;
    /// <summary>
    /// True while Lazy owes a move. Each Feste action sets it, and LazyTurn always clears it, so
    /// Lazy makes exactly one move per turn.
    /// </summary>
    private bool LazyAction = true;
    /// <summary>
    /// Set by fake death and cleared at the start of LazyTurn, so it blocks the damage of the
    /// single Feste action in between.
    /// </summary>
    private bool LazyShield = false;
    private int LazySleepCooldown = 3;
    private int LazyFakeDeathCooldown = 4;
    private int LazyHyseriaCooldown = 2;
    private int LazyEnlargeCooldown = 6;
    /// <summary>
    /// Counts enlargements. Each one adds one to Lazy's panic, sleep and puppy-eye amounts.
    /// </summary>
    private int LazyEnlarge = 0;

    [Header ("Feste's Animations")]
    public CutsceneDesc festeIdle; 
    public CutsceneDesc festeSit;
    public CutsceneDesc festeRun;
    public CutsceneDesc festeJump;
    public CutsceneDesc festeTurns;

    [Header ("Lazy's Animations")]
    public CutsceneDesc lazyIdle;
    public CutsceneDesc lazyEnlarge;
    public CutsceneDesc lazyFakeDeath;
    public CutsceneDesc lazyPanic;
    public CutsceneDesc lazySleep;
    public CutsceneDesc lazyPuppyEye;
    public CutsceneDesc lazyTakeDamage;

    public ForkGameDirector forkGameDirector;

    /// <summary>
    /// Above zero while a move's animations are pending. Update waits for both cutscene players to
    /// go idle, then zeroes it and advances the turn.
    /// </summary>
    private float PauseTime = 0f;
    int ChangeHealth = 0;
    public GUIStyle TextStyle;

    public GameObject BossFightHUD;
    BossFightUI bossFightUI;

    CutscenePlayerLocal playerFeste;
    CutscenePlayerLocal playerLazy;

    public int winWay = -1;
    public int loseWay = -1;
    
    string LabelFesteString = string.Empty;
    string LabelLazyString = string.Empty;

    /// <summary>
    /// Set by Play. Complete uses them to notify another scene object by name, and skips the notice
    /// if either is null or empty.
    /// </summary>
    string callbackObject;
    string callbackFunction;

    void Awake()
    {
        // One cutscene player per fighter lets both animations run at once and lets Update wait on
        // both. The object then starts inactive, so Update does nothing until Play.
        playerFeste = gameObject.AddComponent<CutscenePlayerLocal>();
        playerLazy = gameObject.AddComponent<CutscenePlayerLocal>();
        gameObject.SetActive(false);
    }

    public void BossFightActivate()
    {
        // Every health value, cooldown, bonus, shield and Lazy's size is reset here, so each call
        // starts a fresh fight.
        bossFightUI = BossFightHUD.GetComponent<BossFightUI>();
        bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
        gameObject.SetActive(true);
        activate = true;
        bossFightUI.gameObject.SetActive(true);
        PlayerTurn = true;
        FesteHealth = 10;
        bossFightUI.Fighter1SetName(ClerkGame.GetText(1001));
        bossFightUI.Fighter1SetMaxHealth(FesteHealth);
        bossFightUI.Fighter1SetHealth(FesteHealth);
        FesteSittingCooldown = 0;
        FesteRunningCooldown = 1;
        FesteJumpingCooldown = 2;
        AdditionalDamage = 0;
        AdditionalHeal = 0;
        FesteMaxHealth = 10;

        LazyHealth = 50;
        bossFightUI.Fighter2SetName(ClerkGame.GetText(1024));
        bossFightUI.Fighter2SetMaxHealth(LazyHealth);
        bossFightUI.Fighter2SetHealth(LazyHealth);
        LazySleepCooldown = 3;
        LazyFakeDeathCooldown = 4;
        LazyHyseriaCooldown = 2;
        LazyEnlargeCooldown = 6;
        LazyEnlarge = 0;
        LazyShield = false;
        // The negative x keeps Lazy mirrored. Enlarging adds -0.1 to x so that the mirrored model
        // grows too.
        ObjLazy.transform.localScale = new Vector3(-1.7f, 1.7f, 1.7f);

        bossFightUI.ShowButtons();
        UpdateButtonText();
    }


    /// <summary>
    /// Lazy's cooldowns drop first. Then the first ready move in a fixed order wins: enlarge, fake
    /// death, panic, sleep, else puppy eye. Feste's cooldowns age last.
    /// </summary>
    void LazyTurn()
    {
        LazyShield = false;

        if (LazySleepCooldown > 0)
        {
            LazySleepCooldown--;
        }
        if (LazyFakeDeathCooldown > 0)
        {
            LazyFakeDeathCooldown--;
        }
        if (LazyHyseriaCooldown > 0)
        {
            LazyHyseriaCooldown--;
        }
        if (LazyEnlargeCooldown > 0)
        {
            LazyEnlargeCooldown--;
        }

        // Cooldowns are decremented before these checks, so enlarge fires on the sixth Lazy turn,
        // and again seven turns after each reset to 7. A ready move beaten by an earlier one keeps
        // its zero and fires on a later turn.
        if (LazyAction && (LazyEnlargeCooldown == 0))
        {
            LazyAction = false;
            Debug.Log("Увеличение");
            playerLazy.Play(lazyEnlarge, false);
            LazyEnlarge++;
            LazyEnlargeCooldown = 7;
            bossFightUI.ChangeFighterStatus(string.Empty, ClerkGame.GetText(1023));
            ObjLazy.transform.localScale += new Vector3(-0.1f, 0.1f, 0.1f);
        }
        if (LazyAction && (LazyFakeDeathCooldown == 0))
        {
            LazyAction = false;
            Debug.Log("Лень притворяется мертвой");
            playerLazy.Play(lazyFakeDeath, false);
            LazyShield = true;
            LazyFakeDeathCooldown = 5;
        }
        if (LazyAction && (LazyHyseriaCooldown == 0))
        {
            LazyAction = false;
            Debug.Log("Лень устраивает истерику (1-5 урон)"); 
            playerLazy.Play(lazyPanic, false);
            LazyHyseriaCooldown = 3;
            // Random.Range(int, int) excludes the upper bound, so the base is 1 to 5. With
            // LazyEnlarge 2, damage is 3 to 7.
            ChangeHealth =  -Mathf.RoundToInt(UnityEngine.Random.Range (1, 6)) - LazyEnlarge;
            FesteHealth += ChangeHealth;
            bossFightUI.ChangeFighterStatus((0 <= ChangeHealth ? "+" : "-") + Mathf.Abs(ChangeHealth), string.Empty);
        }
        // Sleep needs Lazy to have lost at least 5 health. For example, at 45 with LazyEnlarge 1
        // it heals 6 to reach 51, which is clamped to 50.
        if (LazyAction && (LazySleepCooldown == 0) && (LazyHealth <= 45))
        {
            LazyAction = false;
            Debug.Log("Лень спит. Восстановление +5.");
            playerLazy.Play(lazySleep, false);
            LazySleepCooldown = 5;
            LazyHealth += 5 + LazyEnlarge;
            if (LazyHealth > 50)
                LazyHealth = 50;
            bossFightUI.ChangeFighterStatus(string.Empty, "+" + (5 + LazyEnlarge));
        }
        // Puppy eye is the fallback whenever nothing else is ready. For example, with LazyEnlarge
        // 2 it deals 4.
        if (LazyAction)
        {
            LazyAction = false;
            Debug.Log("Лень строит жалобные глаза (2 урон)"); 
            playerLazy.Play(lazyPuppyEye, false);
            FesteHealth -= 2 + LazyEnlarge;
            bossFightUI.ChangeFighterStatus("-" + (2 + LazyEnlarge), string.Empty);
        }
        // Makes Update wait for Lazy's animation. LazyAction is now false, so the next idle pass
        // shows the buttons.
        PauseTime = Time.time;

        bossFightUI.Fighter1SetHealth(FesteHealth);
        bossFightUI.Fighter2SetHealth(LazyHealth);
        // Aging Feste's cooldowns after Lazy's move means a button set to 2 stays locked on the
        // next player turn and is ready on the one after.
        if (FesteSittingCooldown > 0)
            FesteSittingCooldown--;
        if (FesteRunningCooldown > 0)
            FesteRunningCooldown--;
        if (FesteJumpingCooldown > 0)
            FesteJumpingCooldown--;
    }

    /// <summary>
    /// Buttons 1 to 3 act only at zero cooldown, button 4 always acts, and 99 ends the fight as a
    /// win. Any other number changes nothing.
    /// </summary>
    public void ButtonPressed (int buttonNum)
    {
        switch (buttonNum)
        {
            case 1: if (FesteSittingCooldown == 0) 
                    {
                        playerFeste.Play (festeSit, false);
                        PlayerTurn = false;
                        FesteSittingCooldown = 2;
                        LazyAction = true;
                        PauseTime = Time.time;
                        // Sitting raises only the cap, not current health. Running can then heal
                        // up to the new cap.
                        FesteMaxHealth += 3;
                    
                        if (!LazyShield)
                        {
                            LazyHealth -= 1 + AdditionalDamage;
                            bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1020), "+3"), "-" + (1 + AdditionalDamage));
                            playerLazy.Play(lazyTakeDamage, false);
                        }
                        else
                        {
                            bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1020), "+3"), ClerkGame.GetText(1004));
                        }
                    }
                                            
                    break;

             
            case 2: if (FesteRunningCooldown == 0)
                    {
                        playerFeste.Play (festeRun, false);
                        FesteRunningCooldown = 2;
                        LazyAction = true;
                        PauseTime = Time.time;
                        PlayerTurn = false;
                        FesteHealth += 1 + AdditionalHeal;
                        // For example, at 9 of 10 health with AdditionalHeal 2, running leaves
                        // health at 10, not 12.
                        if (FesteHealth > FesteMaxHealth)
                            FesteHealth = FesteMaxHealth;
                    
                        if (!LazyShield)
                        {
                            LazyHealth -= 1 + AdditionalDamage;
                            bossFightUI.ChangeFighterStatus(string.Format("+{0}", 1 + AdditionalHeal), "-" + (1 + AdditionalDamage));
                            playerLazy.Play(lazyTakeDamage, false);
                        }
                        else
                        {
                            bossFightUI.ChangeFighterStatus(string.Format("+{0}", 1 + AdditionalHeal), ClerkGame.GetText(1004));
                        }
                    }
                    break;

            case 3:if (FesteJumpingCooldown == 0) 
                    {
                        playerFeste.Play (festeJump, false);
                        FesteJumpingCooldown = 3;
                        LazyAction = true;
                        PauseTime = Time.time;
                        PlayerTurn = false;

                        if(!LazyShield)
                        {
                            LazyHealth -= 1 + AdditionalDamage;
                            bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1021), "+1"), "-" + (1 + AdditionalDamage));
                            playerLazy.Play(lazyTakeDamage, false);
                        }
                        else
                        {
                            bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1021), "+1"), ClerkGame.GetText(1004));
                        }

                        // The increment comes after this jump's hit, so the boost applies from the
                        // next attack on. After two jumps, every attack deals 3.
                        AdditionalDamage++;
                        
                    }

                    break;
            
          case 4:   playerFeste.Play (festeTurns, false);
                    LazyAction = true;
                    PauseTime = Time.time;
                    PlayerTurn = false;
                    
                    if (!LazyShield)
                    {
                        LazyHealth -= 1 + AdditionalDamage;
                        bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1022), "+1"), "-" + (1 + AdditionalDamage));
                        playerLazy.Play(lazyTakeDamage, false);
                    }
                    else
                    {
                        bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1022), "+1"), ClerkGame.GetText(1004));
                    }
                    AdditionalHeal++;
                    break;
            
          case 99:  playerFeste.Play (festeIdle, false);
                    playerLazy.Play (lazyIdle, false);
                    PlayerTurn = false;
                    LazyAction = false;
                    bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
                    activate = false;
                    BossFightHUD.SetActive(false);
                    // The callback fires at once. Update no longer runs its health check, because
                    // activate is false and Complete deactivates the object.
                    LazyHealth = 0;
                    forkGameDirector.nextActWay = winWay;
                    Complete();
                    break;    
        }
        // After a real move, the buttons hide and the bars refresh, including the cap raised by
        // sitting. A blocked or unknown button leaves PlayerTurn true.
        if (activate)
        {
            if (!PlayerTurn)
            {
                bossFightUI.HideButtons();
                bossFightUI.Fighter1SetHealth(FesteHealth);
                bossFightUI.Fighter1SetMaxHealth(FesteMaxHealth);
                bossFightUI.Fighter2SetHealth(LazyHealth);
            }
        }

    }

    /// <summary>
    /// Buttons 1 to 3 are enabled with their ready text at zero cooldown. Otherwise they are
    /// disabled and show the turns left. Replace turns literal backslash-n pairs in the fetched
    /// text into line breaks before formatting.
    /// </summary>
    private void UpdateButtonText()
    {
        if (FesteSittingCooldown == 0)
        {
            bossFightUI.Button1SetText(      
                                       string.Format( 
                                                    ClerkGame.GetText(1013).Replace("\\n", "\n"), 
                                                    1 + AdditionalDamage
                                                    ),
                                       true); 
        }
        else
        {
            bossFightUI.Button1SetText(
                                       string.Format(
                                                    ClerkGame.GetText(1014).Replace("\\n", "\n"), 
                                                    FesteSittingCooldown
                                                    ),
                                       false);
        }

        if (FesteRunningCooldown == 0)
        {
            bossFightUI.Button2SetText( 
                                       string.Format( 
                                                    ClerkGame.GetText(1015).Replace("\\n", "\n"), 
                                                    1 + AdditionalDamage,
                                                    1 + AdditionalHeal
                                                    ),
                                       true); 
        }
        else
        {
            bossFightUI.Button2SetText(
                                       string.Format(
                                                    ClerkGame.GetText(1016).Replace("\\n", "\n"), 
                                                    FesteRunningCooldown
                                                    ),
                                       false);
        }

        if (FesteJumpingCooldown == 0)
        {
            bossFightUI.Button3SetText(
                                       string.Format(
                                                    ClerkGame.GetText(1017).Replace("\\n", "\n"), 
                                                    1 + AdditionalDamage
                                                    ),
                                       true); 
        }
        else
        {
            bossFightUI.Button3SetText(
                                       string.Format(
                                                    ClerkGame.GetText(1018).Replace("\\n", "\n"), 
                                                    FesteJumpingCooldown
                                                    ),
                                       false);
        }
        bossFightUI.Button4SetText(
                                       string.Format(
                                                    ClerkGame.GetText(1019).Replace("\\n", "\n"), 
                                                    1 + AdditionalDamage
                                                    ),
                                       true);

    }

    void Update()
    {
        if (activate)
        {
            bool playerIdle = (!playerFeste.IsPlaying) && (!playerLazy.IsPlaying);

            // Lazy's idle is skipped while shielded, so the fake-death pose stays until Feste
            // acts.
            if ((0f < PauseTime) && playerIdle)
            {
                if (!LazyShield)
                {
                    playerLazy.Play(lazyIdle, false);  
                }
                
                playerFeste.Play (festeIdle, false);
            }

            // This check runs every frame, before the turn advances, so a killing blow ends the
            // fight before Lazy replies. If both healths are at zero or below, both branches run
            // and winWay is written last.
            if ((FesteHealth <= 0) || (LazyHealth <= 0))
            {
                PlayerTurn = false;
                LazyAction = false;
                bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
                PauseTime = 0f;
                activate = false;
                BossFightHUD.SetActive(false);
                playerFeste.Play (festeIdle, false);
                playerLazy.Play (lazyIdle, false);
                if (FesteHealth <= 0)
                {
                    FesteHealth = 0;
                    forkGameDirector.nextActWay = loseWay;
                    Complete();
                }
                if (LazyHealth <= 0)
                {
                    LazyHealth = 0; 
                    forkGameDirector.nextActWay = winWay;
                    Complete();
                }
            }


            // Runs once per finished move, because it zeroes PauseTime. It refreshes the button
            // text, then runs Lazy's pending move or returns the turn to the player.
            if ((0f < PauseTime) && playerIdle)
            {
                PauseTime = 0f;
                bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
                UpdateButtonText();
                if (activate)
                {
                    if (LazyAction)
                    {
                        LazyTurn();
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

    public void ResetState()
    {
    }

    public void Pause()
    {
    }

    /// <summary>
    /// With fastForward, the object is switched on only so that Complete can switch it off and send
    /// the callback. An error is logged if a parent keeps it inactive, and nextActWay is left
    /// untouched.
    /// </summary>
    public void Play(string callbackObject, string callbackFunction, bool fastForward)
    {
        this.callbackObject = callbackObject;
        this.callbackFunction = callbackFunction;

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
            BossFightActivate();
        }
    }

    /// <summary>
    /// Deactivating stops Update. GameObject.Find looks the target up by name among active objects,
    /// and that object receives callbackFunction through SendMessage.
    /// </summary>
    public void Complete()
    {
        gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(callbackObject) && !string.IsNullOrEmpty(callbackFunction))
        {
            GameObject callback = GameObject.Find(callbackObject);
            callback.SendMessage(callbackFunction);
        }
    }
    public string GetName()
    {
        return name;
    }
}
