/*
 * Builds the new-style dialog as a scrolling stack of phrases, each a clone of the phrase template
 * placed at positions[0]. Awake sets index to -1 and spawns the opening phrase with the start
 * question's text. Each answer chosen on a phrase calls NextPhrase, which moves index to the next
 * question, lifts older phrases one slot up and spawns a phrase holding the new question's
 * answers. Once index reaches the question count the continue button appears instead, and
 * CompleteDialog fades the dialog out, naming Complete as the fade callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DialogNew : MonoBehaviour
{
    public Dialog dialog;                       ///< Главный класс

    public DialogsPhrase phrase;                ///< Фраза, которая спавнится
    public Transform[] positions;               ///<Положения фразы

    public List<DialogsPhrase>     phrases;     ///< Заспавненные фразы

    public float liftTime = 0.5f;              ///< Время принятия положения
    public float appearanceTime = 0.5f;        ///< Время появления кнопки "продолжить"
    public float vanishingTime = 0.5f;         ///< Время исчезновения кнопки "продолжить"

    public Button   buttonContinue;            ///< Кнопка "продолжить"

    private bool    isCompleteDialog = false;
    /// <summary>
    /// Overwritten in Awake with the question count; any index at or above it means the dialog has
    /// run out.
    /// </summary>
    private int indexMax = 10;
    private int indexStart;
    /// <summary>
    /// -1 means only the opening phrase is on screen; otherwise it is the question whose answers
    /// were last spawned.
    /// </summary>
    private int index;

    enum State
    {
        appearance,
        waitForChoice, 
        buttonAnimation,
        scrollAnimation,
        vanishing
    }

    ///  Выбор ответа
    public void NextPhrase(int indexNext)
    {
        Sound.Instance.Play(dialog.soundTap);

        // The opening phrase has a single button, so the first press only moves to the start
        // question; after that indexNext picks a response of the current question, and its
        // nextQuestionID becomes the new index, recorded with Historian.
        if (index == -1) index = indexStart;
        else
        {
            int indexBuf = dialog.questions[index].responses[indexNext].nextQuestionID;
            Historian.DialogChoose(dialog.name, index, indexBuf);
            index = indexBuf;
        }

        // Поднимаем все фразы
        int n = phrases.Count;
        // The newest phrase goes to positions[1], the next to positions[2] and so on while slots
        // remain; with 4 positions and 3 phrases the oldest lands on positions[3] and is the one
        // given the DeletePhrase callback.
        for (int i = n-1, j = 1; 0 <= i && j < positions.Length; i--, j++)
        {
            string callback = j < positions.Length-1 ? null : "DeletePhrase";
            StandardAnimations.DoMoveFromToTime(phrases[i].gameObject,
                phrases[i].transform.localPosition, positions[j].localPosition, liftTime, gameObject, callback);
        }
        // Создаём новую фразу
        CreateNewChoice();
    }

    /// Удаление самой верхней фразы
    public void DeletePhrase()
    {
        // phrases[0] is the oldest, since new phrases are appended at the end.
        Destroy(phrases[0].gameObject);
        phrases.RemoveAt(0);
        
    }

    public void CompleteDialog()
    {
        // Guards against a second press restarting the fade and the callback.
        if (!isCompleteDialog)
        {
            PauseButton pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
            pauseButton.SetFullscreenGameplay(false);

            isCompleteDialog = true;
            // Fades the whole dialog object and names Complete, Dialog's method that hides it and
            // sends the act callback, to run afterwards.
            StandardAnimations.DoVanishingUI(dialog.gameObject, vanishingTime, "Complete");
        }
    }

    // Init
    protected void Awake()
    {
        indexStart = dialog.startQuestionID;
        index = -1;
        indexMax = dialog.questions.Length;
        
        // The continue button waits hidden on the newest phrase's slot until the questions run
        // out.
        buttonContinue.transform.position = positions[0].position;
        buttonContinue.gameObject.SetActive(false);

        // The template stays inactive; each clone is activated explicitly.
        phrase.gameObject.SetActive(false);

        CreateNewChoice();

        CustomCursor.SetTriggetTo(buttonContinue.gameObject);
    }

    /// <summary>
    ///  Создать текст и кнопки выбора ответов
    /// </summary>
    private void CreateNewChoice()
    {
        if (index < indexMax)
        {
            DialogsPhrase objScript = null;
            if (index == -1)
            {
                objScript = Instantiate(phrase, positions[0].position, Quaternion.identity) as DialogsPhrase;
                objScript.transform.SetParent(transform);
                objScript.GetComponent<RectTransform>().localScale = Vector3.one;
                objScript.gameObject.SetActive(true);
                objScript.SetText(dialog.questions[indexStart].id);

                // The opening phrase shows the character opposite the question's side: a Right
                // question shows the left character's first sprite, a Left question the right
                // one's.
                switch (dialog.questions[indexStart].characterPosition)
                {
                    case Dialog.CharacterPosition.Right:

                        if (0 < dialog.characterLeft.spriteImages.Length) 
                            objScript.SetLeft(dialog.characterLeft.spriteImages[0]);
                        else Debug.LogError(string.Format("dialog.questions[indexStart].characterImageID = {0} / {1}",
                     0, dialog.characterLeft.spriteImages.Length));
                        break;
                    case Dialog.CharacterPosition.Left:
                        if (0 < dialog.characterRight.spriteImages.Length) 
                            objScript.SetRight(dialog.characterRight.spriteImages[0]);
                        else Debug.LogError(string.Format("dialog.questions[indexStart].characterImageID = {0} / {1}",
                     0, dialog.characterRight.spriteImages.Length));
                        break;
                    default: Debug.LogError("dialog.questions[indexStart].characterPosition");
                        break;
                }
                phrases.Add(objScript);
            }
            else
            {
                 objScript =  Instantiate(phrase, positions[0].position, Quaternion.identity) as DialogsPhrase;
                 objScript.transform.SetParent(transform);
                 objScript.GetComponent<RectTransform>().localScale = Vector3.one;
                objScript.gameObject.SetActive(true);
                // DialogsPhrase has setters for one to three answers, so zero calls no setter and
                // more than three only logs an error.
                int count = dialog.questions[index].responses.Length;
                switch (count)
                {
                    case 0: break;
                    case 1: objScript.SetVariants(dialog.questions[index].responses[0].id); break;
                    case 2: objScript.SetVariants(dialog.questions[index].responses[0].id,
                        dialog.questions[index].responses[1].id); break;
                    case 3: objScript.SetVariants(dialog.questions[index].responses[0].id,
                        dialog.questions[index].responses[1].id, dialog.questions[index].responses[2].id);
                        break;
                    default: Debug.LogError(string.Format("Too many responses [{0}] in question #{1}", count, index));
                        break;
                }

                switch (dialog.questions[index].characterPosition)
                {
                    case Dialog.CharacterPosition.Left:
                        // characterImageID must index that side's spriteImages; out of range only
                        // logs, leaving the image as instantiated.
                        if (0 <= dialog.questions[index].characterImageID && dialog.questions[index].characterImageID < dialog.characterLeft.spriteImages.Length)
                            objScript.SetLeft(dialog.characterLeft.spriteImages[dialog.questions[index].characterImageID]);
                        else Debug.LogError(string.Format("dialog.questions[index].characterImageID = {0} / {1}",
                            dialog.questions[index].characterImageID, dialog.characterLeft.spriteImages.Length));
                        break;
                    case Dialog.CharacterPosition.Right:
                        if (0 <= dialog.questions[index].characterImageID && dialog.questions[index].characterImageID < dialog.characterRight.spriteImages.Length)
                            objScript.SetRight(dialog.characterRight.spriteImages[dialog.questions[index].characterImageID]);
                        else Debug.LogError(string.Format("dialog.questions[index].characterImageID = {0} / {1}",
                            dialog.questions[index].characterImageID, dialog.characterRight.spriteImages.Length));
                        break;
                    default: Debug.LogError("dialog.questions[index].characterPosition");
                        break;
                }
                phrases.Add(objScript);
            }
            // The new phrase slides in from one slot spacing below positions[0]: with
            // positions[0].y 0 and positions[1].y 100 it starts at y -100.
            StandardAnimations.DoMoveFromToTime(objScript.gameObject, positions[0].localPosition - positions[1].localPosition + positions[0].localPosition,
    positions[0].localPosition, liftTime);
        }
        else
        {
            //Если диалоги закончились - возвращаем кнопку завершения в нужное место.
            buttonContinue.transform.localPosition = positions[0].localPosition;
            buttonContinue.gameObject.SetActive(true);
        }
    }
}
