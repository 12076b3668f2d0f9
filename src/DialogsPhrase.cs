/*
 * Shows one dialog phrase: a character image with text buttons, filled either with a plain opening
 * line or with answer variants, unused buttons hidden. When the player picks a button,
 * SelectAnswer collapses all buttons onto the first one, fades the unchosen ones, greys and
 * disables every button, and then hands the choice to the owning DialogNew. SetLeft mirrors the
 * phrase for the left-hand speaker.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogsPhrase : MonoBehaviour {
    public DialogNew dialog;

    public Button[] buttons;
    public Text[] texts;
    public Image imageCharacter;
    
    public float buttonsHideTime = 0.4f;       ///< Время принятия положений кнопками, закрывающими ответы
    public float buttonsVanishTime = 0.2f;     ///< Время исчезновения кнопок совсем

    private int[] textIds = new int[3];

    /// Установить варианты ответов
    public void SetVariants(int a)
    {
        // Each setter touches buttons 0 to 2, so buttons needs at least three entries.
        textIds[0] = a;

        texts[0].text = ClerkGame.GetText(a);
        buttons[0].gameObject.SetActive(true);

        buttons[1].gameObject.SetActive(false);
        buttons[2].gameObject.SetActive(false);
    }

    /// Установить варианты ответов
    public void SetVariants(int a, int b)
    {
        textIds[0] = a;
        textIds[1] = b;

        texts[0].text = ClerkGame.GetText(a);
        texts[1].text = ClerkGame.GetText(b);

        buttons[0].gameObject.SetActive(true);
        buttons[1].gameObject.SetActive(true);

        buttons[2].gameObject.SetActive(false);
    }

    /// Установить варианты ответов
    public void SetVariants(int a, int b, int c)
    {
        textIds[0] = a;
        textIds[1] = b;
        textIds[2] = c;

        texts[0].text = ClerkGame.GetText(a);
        texts[1].text = ClerkGame.GetText(b);
        texts[2].text = ClerkGame.GetText(c);

        buttons[0].gameObject.SetActive(true);
        buttons[1].gameObject.SetActive(true);
        buttons[2].gameObject.SetActive(true);
    }

    //////////// Первая фраза. Обычный текст ////////////
    ///  Установить текст (первая фраза)
    public void SetText(int txtId)
    {
        textIds[0] = txtId;
        texts[0].text = ClerkGame.GetText(txtId);

        buttons[0].gameObject.SetActive(true);

        buttons[1].gameObject.SetActive(false);
        buttons[2].gameObject.SetActive(false);
    }

    /// Выбор ответа
    public void SelectAnswer(int index)
    {
        // Перемещаем кнопку наверх слоёв, чтобы не возникало наложений при анимации кнопок
        buttons[index].transform.SetSiblingIndex(buttons[index].transform.GetSiblingIndex() + 2);

        //Перемещаем кнопки на одно положение (все в одно место)
        Vector3 pos = buttons[0].transform.localPosition;
        // Every button, the chosen one included, moves to the first button's position.
        for (int i = 0, n = buttons.Length; i < n; i++)
            StandardAnimations.DoMoveFromToTime(buttons[i].gameObject, buttons[i].transform.localPosition, pos, buttonsHideTime);
        
        //Скрываем кнопки, которые не нажали
        for (int i = 0, n = buttons.Length; i < n; i++)
            if (index != i)
            {
                StandardAnimations.DoVanishingUI(buttons[i].gameObject, buttonsVanishTime);
            }

        //Отключаем все кнопки
        for (int i = 0, n = buttons.Length; i < n; i++)
        {
            // Disabling the Button components keeps a second answer from being chosen on this
            // phrase.
            buttons[i].enabled = false;
            buttons[i].GetComponent<Image>().color = new Color(0.35f, 0.35f, 0.35f);
        }

        // index is the button's position, which DialogNew uses as the response index of the
        // current question.
        dialog.NextPhrase(index);
    }

    /// Установить левое изображение
    public void SetLeft(Sprite image)
    {
        // Negating x mirrors the whole phrase; the texts are negated once more so they read
        // normally. A second call would mirror it back.
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        for (int i = 0, n = texts.Length; i < n; i++)
        {
            var buf = texts[i];
            buf.transform.localScale = new Vector3(-buf.transform.localScale.x, buf.transform.localScale.y, buf.transform.localScale.z);
        }
        imageCharacter.sprite = image;
    }

    /// Установить правое изображение
    public void SetRight(Sprite image)
    {
        imageCharacter.sprite = image;
    }

    public void Start()
    {
        // Registers each answer button with CustomCursor as a trigger.
        for (int i = 0, n = buttons.Length; i < n; i++)
            CustomCursor.SetTriggetTo(buttons[i].gameObject);
    }
}
