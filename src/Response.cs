using System;

/// <summary>
///  Ответ
/// </summary>
[Serializable]
public class Response
{
	public int id;                  // ID текста ответа для ClerkGame.GetText
	public int nextQuestionID;      // вопрос, к которому ведёт ответ
}
