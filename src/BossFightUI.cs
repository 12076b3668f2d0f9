/*
 * Runs the duel HUD: two fighters, each with a name, a health slider with "value/max" text and a
 * floating status label, plus four action buttons. BossFight3 drives it through the setters, and
 * button clicks are sent on to BossFightObj as a "ButtonPressed" message. Each status change
 * restarts a coroutine that fades and drifts both labels.
 */
using UnityEngine;
using UnityEngine.UI;

// Элемент UI для управления боссфайтом
public class BossFightUI : MonoBehaviour
{
    public Text Fighter1;
    public Slider Fighter1Health;
    public Text Fighter1HealthText;
    public Text Fighter1Status;

    public Text Fighter2;
    public Slider Fighter2Health;
    public Text Fighter2HealthText;
    public Text Fighter2Status;

    public GameObject Button1;
    public Text Button1Text;

    public GameObject Button2;
    public Text Button2Text;

    public GameObject Button3;
    public Text Button3Text;

    public GameObject Button4;
    public Text Button4Text;
    
    private Coroutine movingCoroutine;

    /// <summary>
    /// Duration is the whole status animation in seconds; transitionDuration is the length of the
    /// fade-in at the start and of the fade-out at the end.
    /// </summary>
    public float Duration = 2.5f;
    public float transitionDuration = 0.4f;

    public Color StartColor = new Color(1, 1, 1, 0.8f);
    public Color MiddleColor = new Color(1, 1, 1, 1);
    public Color FinishColor = new Color(1, 1, 1, 0.3f);

    /// <summary>
    /// Added to each label's original position over Duration: both rise by 30, with fighter 1
    /// moving right and fighter 2 moving left.
    /// </summary>
    public Vector2 fighter1status_offset = new Vector2(20, 30);
    public Vector2 fighter2status_offset = new Vector2(-20, 30);
    
    private Vector2 fighter1status_orig;
    private Vector2 fighter2status_orig;

    public GameObject BossFightObj;

    /// <summary>
    /// Cached once so every animation starts from the layout position, not from where an
    /// interrupted animation left the label.
    /// </summary>
    private void Awake()
    {
        fighter1status_orig = Fighter1Status.rectTransform.anchoredPosition;
        fighter2status_orig = Fighter2Status.rectTransform.anchoredPosition;
    }
    
    public void Fighter1SetName(string name)
    {
        Fighter1.text = name;
    }
    public void Fighter2SetName(string name)
    {
        Fighter2.text = name;
    }

    public void Fighter1SetMaxHealth(int maxHealth)
    {
        Fighter1Health.maxValue = maxHealth;
        UpdateHealthBar();
    }
    public void Fighter1SetHealth(int health)
    {
        Fighter1Health.value = health;
        UpdateHealthBar();
    }

    public void Fighter2SetMaxHealth(int maxHealth)
    {
        Fighter2Health.maxValue = maxHealth;
        UpdateHealthBar();
    }
    public void Fighter2SetHealth(int health)
    {
        Fighter2Health.value = health;
        UpdateHealthBar();
    }

    /// <summary>
    /// Rewrites both fighters' texts, since any one setter may change either bar.
    /// </summary>
    public void UpdateHealthBar()
    {
        Fighter1HealthText.text = Fighter1Health.value.ToString() + "/" + Fighter1Health.maxValue.ToString();
        Fighter2HealthText.text = Fighter2Health.value.ToString() + "/" + Fighter2Health.maxValue.ToString();
    }

    /// <summary>
    /// Passing false greys the button out but keeps it visible; ShowButtons and HideButtons control
    /// visibility separately.
    /// </summary>
    public void Button1SetText(string text, bool touchable=true)
    {
        Button1Text.text = text;
        Button1.GetComponent<Button>().interactable = touchable;
    }

    public void Button2SetText(string text, bool touchable = true)
    {
        Button2Text.text = text;
        Button2.GetComponent<Button>().interactable = touchable;
    }

    public void Button3SetText(string text, bool touchable = true)
    {
        Button3Text.text = text;
        Button3.GetComponent<Button>().interactable = touchable;
    }

    public void Button4SetText(string text, bool touchable = true)
    {
        Button4Text.text = text;
        Button4.GetComponent<Button>().interactable = touchable;
    }

    public void ShowButtons()
    {
        Button1.SetActive(true);
        Button2.SetActive(true);
        Button3.SetActive(true);
        Button4.SetActive(true);
    }

    public void HideButtons()
    {
        Button1.SetActive(false);
        Button2.SetActive(false);
        Button3.SetActive(false);
        Button4.SetActive(false);
    }

    public void ButtonPressed(int buttonNum)
    {
        BossFightObj.SendMessage("ButtonPressed", buttonNum);
    }

    /// <summary>
    /// Any running animation is stopped first, so a new status always starts from StartColor at the
    /// original position.
    /// </summary>
    public void ChangeFighterStatus(string fighter1Status, string fighter2Status)
    {
        Fighter1Status.text = fighter1Status;
        Fighter2Status.text = fighter2Status;

        if (movingCoroutine != null)
        {
            StopCoroutine(movingCoroutine);
        }
        movingCoroutine = StartCoroutine(StatusMoving());
    }

    /// <summary>
    /// With the defaults, the labels fade in over 0–0.4 s, hold MiddleColor, and fade out over
    /// 2.1–2.5 s, while the position moves in a straight line over the whole 2.5 s. The loop ends
    /// once t reaches Duration, so the last frame may stop just short of FinishColor.
    /// </summary>
    private System.Collections.IEnumerator StatusMoving()
    {
        var t = Time.deltaTime;

        while (t < Duration)
        {
            if (t < transitionDuration)
            {
                Fighter1Status.color = Color.Lerp(StartColor, MiddleColor, t / transitionDuration);
                Fighter2Status.color = Color.Lerp(StartColor, MiddleColor, t / transitionDuration);
            }
            if (t > Duration - transitionDuration)
            {
                Fighter1Status.color = Color.Lerp(MiddleColor, FinishColor, (t - (Duration - transitionDuration)) / transitionDuration);
                Fighter2Status.color = Color.Lerp(MiddleColor, FinishColor, (t - (Duration - transitionDuration)) / transitionDuration);
            }

            Fighter1Status.rectTransform.anchoredPosition = Vector3.Lerp(fighter1status_orig, fighter1status_orig + fighter1status_offset, t / Duration);
            Fighter2Status.rectTransform.anchoredPosition = Vector3.Lerp(fighter2status_orig, fighter2status_orig + fighter2status_offset, t / Duration);

            yield return null;
            // Time.deltaTime is scaled time, so the animation stands still while timeScale is 0.
            t += Time.deltaTime;
        }
    }
}
