using System;

/// <summary>
///  Вопрос
/// </summary>
[Serializable]
public class Question
{
    /// <summary>
    /// Question data for the dialog. id is the text key passed to ClerkGame.GetText.
    /// </summary>
    [UnityEngine.Multiline(1)]
    public string text;                              // текст вопроса                      

    public int id;                                   // ID для удобного перевода  
    public string currentText; //новое добавление

    public string newResponser; //Новый говорящий. Если тут указано что-либо - то говорит именно он
    public Dialog.CharacterPosition characterPosition; //Изображение какого персонажа должно отображаться
    public int characterImageID;                     //ID необходимого спрайта

    public Response[] responses;                     // ответы
    public Question()
    {
        // Empty rather than null, so responses.Length is 0 for a new question.
        responses = new Response[] { };             // конструктор
    }
}
