/*
 * Runs a branching dialogue as a cutscene act, with two presentations chosen by newInterface. With
 * the old interface, this component shows the current question itself, fills answer buttons, swaps
 * the speaking side on every answer and shows or hides the panel through the Animator's isEnable
 * flag. With the new interface, it only activates and fades in its DialogNew, which builds phrases
 * from the same questions. In both modes, Play stores a callback target, Complete hides the dialog
 * and sends the stored message, and fast-forward goes straight to Complete.
 */
using UnityEngine;
using UnityEngine.UI;  // Подключили UI

public class Dialog : MonoBehaviour, IAct
{
    public DialogNew dialogNew;

    public int startQuestionID = 0;                 //стартовый вопрос
    public Question[] questions;                    //вопросы

    public DialogCharacter characterLeft;           //левый деятель картинки
    public DialogCharacter characterRight;          //правый деятель картинки
    /// <summary>
    /// Side that is currently answering; NextSpeaker flips it, and ButtonPressed renames the
    /// character on this side.
    /// </summary>
    public CharacterPosition characterCurrent;      //текущий левый / правый

    public TextButton[] buttons;                    //кнопки меню диалога

    public GameObject SceneController;              //объект Scene
    public Text message;                            //поле сообтщения
    public Text nameCharacterAsker;                 //имя автора сообщения
    public Text nameCharacterResponser;             //имя ответчика сообщения

    [Header("Dialog")]
    public bool newInterface = true;                //Новый интерфейс

    [Header("Sounds")]
    public AudioClip soundTap;                      //звук нажатия кнопки

    // Текущий вопрос
    private Question questionCurrent;

    // Animator
    private Animator animator;                      //аниматор

    //данные для выполнения callback функции
    private string callbackObject;
    /// <summary>
    /// Set by Play; Complete sends callbackFunction to the object named callbackObject only when
    /// both are non-empty.
    /// </summary>
    private string callbackFunction;
      
   
    //обновить изображения
    public void UpdateCharacters()
    {
        if (!newInterface)
        {
            characterLeft.imageObject.sprite = characterLeft.spriteImage;
            characterRight.imageObject.sprite = characterRight.spriteImage;
            //Сдвигаем изображениия для красоты
            characterLeft.imageObject.rectTransform.localPosition += characterLeft.positionDelta;
            characterRight.imageObject.rectTransform.localPosition += characterRight.positionDelta;
            //Изменяем масштаб изображениий для красоты
            characterLeft.imageObject.rectTransform.localScale = Vector3.one * characterLeft.scale;
            characterRight.imageObject.rectTransform.localScale = Vector3.one * characterRight.scale;
        }
    }



    //нажатие одной из кнопок меню диалога
    public void ButtonPressed(int choiceSelected)
    {
        if (!newInterface)
        {
            //Записываем как ответ
            Response responseSelected = questionCurrent.responses[choiceSelected-1];

            // A nextQuestionID outside 0..questions.Length-1, such as -1, ends the dialog instead
            // of advancing.
            if ( (0 <= responseSelected.nextQuestionID) && (responseSelected.nextQuestionID < questions.Length))
            {
                //Вопрос, который следует выбрать
                Question questionSelected = questions[responseSelected.nextQuestionID];
                //Пишем сообщение
                message.text = ClerkGame.GetText(responseSelected.id);

                // The rename happens before NextSpeaker flips sides, so the renamed character
                // appears in the responder name label.
                if (questionSelected.newResponser.Trim() != string.Empty)
                    switch (characterCurrent)
                    {
                        case CharacterPosition.Left: 
                            characterLeft.name = questionSelected.newResponser + ":";
                            break;

                        case CharacterPosition.Right:
                            characterRight.name = questionSelected.newResponser + ":";
                            break;
                    }

                // Вызываем следующего персонажа
                NextSpeaker();

                // Номер вопрос, который требуется задать
                questionCurrent = questionSelected;

                //Обновить текст
                UpdateButtons();

            }
            else
            {
                End();
            }

        }
    }

    //начать диалог
    public void Begin()
    {
        // Requires an object named Pause Button with a PauseButton component;
        // DialogNew.CompleteDialog switches fullscreen gameplay back off.
        PauseButton pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
        pauseButton.SetFullscreenGameplay(true);

        gameObject.SetActive(true);

        if (!newInterface) animator.SetBool("isEnable", true);
        else
        {
            dialogNew.gameObject.SetActive(true);
            StandardAnimations.DoAppearanceUI(dialogNew.gameObject, dialogNew.appearanceTime);
        }
    }

    //закончить диалог
    public void End()
    {
        // Has no effect with the new interface; there DialogNew.CompleteDialog ends the dialog.
        if (!newInterface) animator.SetBool("isEnable", false);
    }

    //отключить диалог
    private void DisableDialog()
    {
        gameObject.SetActive(false);
        Complete();
    }

    //Обновить кнопки Ответов
    void UpdateButtons()
    {
        if (!newInterface)
        {
            //Выбираем максимальное доступное количество полей
            int n = Mathf.Min(questionCurrent.responses.Length, buttons.Length);

            //Вывести кнопки, которые нам необходимы
            int i = 0;
            // i is declared outside the loop so the hiding loop below continues from the first
            // unused button.
            for (; i < n; i++)
            {
                buttons[i].button.SetActive(true);
                buttons[i].choice.text = ClerkGame.GetText(questionCurrent.responses[i].id);
            }

            //Скрыть остальные
            for (; i < buttons.Length; i++)
            {
                buttons[i].button.SetActive(false);
            }
        }
    }

    //сменить деятеля
    void NextSpeaker()
    {
        if (!newInterface)
        {
            switch (characterCurrent)
            {
                case CharacterPosition.Left:
                    characterCurrent = CharacterPosition.Right;
                    nameCharacterAsker.text = characterRight.name;
                    nameCharacterResponser.text = characterLeft.name;
                    break;

                case CharacterPosition.Right:
                    characterCurrent = CharacterPosition.Left;
                    nameCharacterAsker.text = characterLeft.name;
                    nameCharacterResponser.text = characterRight.name;
                    break;
            }
        }
    }

    // Init
    void Awake()
    {
        // With the old interface the panel content is prepared here; in both modes the object then
        // deactivates itself and stays hidden until Begin or Play.
        if (!newInterface)
        {
            UpdateCharacters();
            //роли в диалоге
            NextSpeaker();
            // Two flips leave characterCurrent as set in the inspector while filling both labels;
            // starting from Left, the asker label ends with the left name and the responder label
            // with the right one.
            NextSpeaker();
            //что спрашивает
            questionCurrent = questions[startQuestionID];
            //Обновить текст вопроса
            message.text = ClerkGame.GetText(questionCurrent.id);
            //Обновить текст ответов
            UpdateButtons();
            //Запоминаем animator
            animator = GetComponent<Animator>();
        }
        //Отключить наш Dialog
        gameObject.SetActive(false);
    }

    public void Skip()
    {
        if (!newInterface)
        {
            End(); ////Окончание диалога
        }
    }

    public void ResetState()
    {

    }

    public void Pause()
    {

    }

    /// <summary>
    /// The callback is stored first because the fast-forward path reaches Complete immediately.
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
                // activeInHierarchy stays false while a parent is inactive, which SetActive on
                // this object cannot change; the dialog still completes.
                if (!gameObject.activeInHierarchy)
                {
                    Debug.LogErrorFormat("gameObject '{0}' is not active", name);
                }
            }
            // Skipping completes the act right away, so the callback fires without the dialog
            // being shown.
            DisableDialog();
        }
        else
        {
            Begin();
        }
    }

    public string GetName()
    {
        return name;
    }

    public void Complete()
    {
        if (!newInterface)
            animator.SetBool("isEnable", false);
        else
            gameObject.SetActive(false);

        if (!string.IsNullOrEmpty(callbackObject) && !string.IsNullOrEmpty(callbackFunction))
        {
            GameObject targetGameObject = GameObject.Find(callbackObject);
            // SendMessage calls the named method on every component of the found object.
            targetGameObject.SendMessage(callbackFunction);
        }
    }


    //////// ОПЕРАЦИИ СО СТРУКТУРАМИ /////////

    //положение на экране
    public enum CharacterPosition { Left, Right }

    //описание деятеля
    [System.Serializable]
    public struct DialogCharacter
    {
        /// <summary>
        /// Used by the old interface only; the new interface picks from spriteImages by the
        /// question's characterImageID.
        /// </summary>
        public Sprite       spriteImage;            //спрайт
        public Sprite[]     spriteImages;           //спрайты
        public Image        imageObject;            //объект отображения
        public string       name;                   //имя
        public Vector3      positionDelta;          //если нам требуется сдвинуть
        public float        scale;                  //если нам требуется увеличить/уменьшить
    }

    //описание кнопок диалоговой панели
    [System.Serializable]
    public struct TextButton
    {
        public GameObject    button;                 //кнопка
        public Text choice;                 //вариант выбора
    }

}
