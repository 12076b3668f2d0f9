/*
 * Tests Dialog in both of its layouts. The newer one is DialogNew, which stacks DialogsPhrase
 * items into slots. The older one is a panel with fixed labels, buttons and an Animator. The
 * constructor sets up a conductor, a cutscene player, sound, a goal and a pause button, because a
 * running dialog blocks the goal and disables the help button. Build wires a dialog to questions
 * made by Q and switches it on. The tests then pick answers and check texts, sprites, mirroring,
 * greying, the Historian log and the OnDialogEnded callback to the object named Scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Side = Dialog.CharacterPosition;

/// <summary>Branching dialogue through the new interface and the old panel.</summary>
public class DialogTests : EngineTest
{
	/// <summary>
	/// Play targets this object by the name Scene and the method OnDialogEnded, and ended counts
	/// those calls.
	/// </summary>
	class Scene : MonoBehaviour { public int ended; void OnDialogEnded() { ended++; } }

	Scene scene;
	PauseButton pause;
	/// <summary>
	/// The left side has two sprites so image ids 0 and 1 can be told apart, while the right side
	/// has one.
	/// </summary>
	Sprite[] left = { Pic("L0"), Pic("L1") }, right = { Pic("R0") };

	/// <summary>
	/// Only the name and identity of these sprites matter, because the tests compare them with
	/// Assert.Same.
	/// </summary>
	static Sprite Pic(string name) { var s = Sprite.Create(null, new Rect(0, 0, 1, 1), new Vector2(0, 0), 1); s.name = name; return s; }
	/// <summary>
	/// Label switches its object on at once. Other Ui objects are switched on later by Build or the
	/// constructor.
	/// </summary>
	static T Ui<T>(string name, Transform parent) where T : Component { return Inactive(name, parent, true).AddComponent<T>(); }
	static Text Label(string name, Transform parent) { var t = Ui<Text>(name, parent); t.gameObject.SetActive(true); return t; }

	/// <summary>
	/// Answers come in pairs of response text id and next question, so Q(5001, Left, 1, "", 5002,
	/// 1, 5003, 0) gives two responses: 5002 leads to 1 and 5003 leads to 0. Integer halving drops
	/// an odd trailing number.
	/// </summary>
	static Question Q(int id, Side side, int image, string newResponser, params int[] answers)
	{
		var q = new Question { id = id, characterPosition = side, characterImageID = image, newResponser = newResponser };
		q.responses = new Response[answers.Length / 2];
		for (int i = 0; i < q.responses.Length; i++) q.responses[i] = new Response { id = answers[2 * i], nextQuestionID = answers[2 * i + 1] };
		return q;
	}

	public DialogTests()
	{
		new GameObject("Conductor", typeof(AudioSource), typeof(Conductor));
		new GameObject("Cutscene", typeof(CutscenePlayer));
		new GameObject("Sound", typeof(Sound));
		scene = new GameObject("Scene").AddComponent<Scene>();
		var goal = Ui<Goal>("Goal", null);
		goal.GoalText = Label("Goal Text", goal.transform);
		goal.GoalTab = Ui<Image>("Tab", goal.transform);
		goal.goalPanDown = new GameObject("Down");
		goal.goalPanUp = new GameObject("Up");
		goal.gameObject.SetActive(true);
		pause = Ui<PauseButton>("Pause Button", null);
		pause.pauseCurtain = pause.gameObject.AddComponent<Image>();
		pause.pauseCollider = pause.gameObject.AddComponent<BoxCollider2D>();
		pause.goal = goal;
		pause.HelpButton = new GameObject("Help").AddComponent<Button>();
		pause.gameObject.SetActive(true);
	}

	/// <summary>
	/// The new layout gets three slots, a continue button and a phrase template with three answer
	/// buttons, and all of its children are switched on at the end. The old layout replaces both
	/// DialogCharacter records, so the sprite arrays set just above stay only on the new layout.
	/// </summary>
	Dialog Build(bool newInterface, params Question[] questions)
	{
		var dialog = Ui<Dialog>("Dialog", null);
		dialog.newInterface = newInterface;
		dialog.questions = questions;
		dialog.characterLeft.spriteImages = left;
		dialog.characterRight.spriteImages = right;
		if (newInterface)
		{
			var dn = dialog.dialogNew = Ui<DialogNew>("DialogNew", dialog.transform);
			dn.dialog = dialog;
			dn.positions = new Transform[3];
			// Slot i sits at y 100 times i, and the asserts expect the newest phrase in slot 0
			// with older ones lifted to y 100.
			for (int i = 0; i < 3; i++) (dn.positions[i] = Inactive("Slot" + i, dn.transform, true).transform).localPosition = new Vector3(0, 100 * i, 0);
			dn.buttonContinue = Ui<Button>("Continue", dn.transform);
			dn.phrase = Ui<DialogsPhrase>("Phrase", dn.transform);
			dn.phrase.dialog = dn;
			dn.phrase.imageCharacter = Label("Face", dn.phrase.transform).gameObject.AddComponent<Image>();
			dn.phrase.buttons = new Button[3];
			dn.phrase.texts = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				dn.phrase.buttons[i] = Ui<Button>("Answer" + i, dn.phrase.transform);
				dn.phrase.buttons[i].gameObject.AddComponent<Image>();
				dn.phrase.texts[i] = Label("Text", dn.phrase.buttons[i].transform);
			}
			foreach (var t in dn.GetComponentsInChildren<Transform>(true)) t.gameObject.SetActive(true);
		}
		else
		{
			dialog.gameObject.AddComponent<Animator>();
			dialog.characterLeft = new Dialog.DialogCharacter { spriteImage = left[0], imageObject = Ui<Image>("Left", dialog.transform), name = "Feste:", positionDelta = new Vector3(5, 0, 0), scale = 2 };
			dialog.characterRight = new Dialog.DialogCharacter { spriteImage = right[0], imageObject = Ui<Image>("Right", dialog.transform), name = "Madlen:", scale = 1 };
			dialog.message = Label("Message", dialog.transform);
			dialog.nameCharacterAsker = Label("Asker", dialog.transform);
			dialog.nameCharacterResponser = Label("Responser", dialog.transform);
			dialog.buttons = new Dialog.TextButton[3];
			for (int i = 0; i < 3; i++)
				dialog.buttons[i] = new Dialog.TextButton { button = Inactive("Button" + i, dialog.transform, true), choice = Label("Choice", dialog.transform) };
		}
		dialog.gameObject.SetActive(true);
		return dialog;
	}

	[Fact]
	public void NewInterfaceTalkRunsToItsCallback()
	{
		var dialog = Build(true, Q(5001, Side.Left, 1, "", 5002, 1, 5003, 0), Q(5003, Side.Right, 0, "", 5004, 2));
		var dn = dialog.dialogNew;
		dialog.Play("Scene", "OnDialogEnded", false);
		// While the dialog plays, the goal is blocked and the help button cannot be pressed.
		Assert.True(pause.goal.IsBlock());
		Assert.False(pause.HelpButton.interactable);
		// The first phrase starts transparent and is fully shown after one second.
		Assert.Equal(0f, dn.phrases[0].texts[0].color.a);
		EngineHost.Run(1);
		var opening = dn.phrases[0];
		Assert.Equal(1f, opening.texts[0].color.a);
		Assert.Equal("What a quiet road... too quiet.", opening.texts[0].text);
		Assert.Same(right[0], opening.imageCharacter.sprite);
		opening.SelectAnswer(0);
		EngineHost.Run(1);
		var answers = dn.phrases[1];
		Assert.Equal("Defeat the monster blocking the road", answers.texts[0].text);
		Assert.Equal("We did it! The road is free.", answers.texts[1].text);
		Assert.False(answers.buttons[2].gameObject.activeSelf);
		Assert.Same(left[1], answers.imageCharacter.sprite);
		answers.SelectAnswer(0);
		// Choosing answer 0 of question 0 logs the move as 0 -> 1.
		Assert.Contains("Log: Historian: DialogChoose Dialog 0 -> 1", Log);
		EngineHost.Run(1);
		Assert.Equal("We must retreat and try again.", dn.phrases[dn.phrases.Count - 1].texts[0].text);
		dn.phrases[dn.phrases.Count - 1].SelectAnswer(0);
		EngineHost.Run(1);
		Assert.True(dn.buttonContinue.gameObject.activeSelf);
		// A second CompleteDialog call must not produce a second OnDialogEnded, since ended is
		// checked to be 1.
		dn.CompleteDialog();
		dn.CompleteDialog();
		EngineHost.Run(1);
		Assert.False(dialog.gameObject.activeSelf);
		Assert.False(pause.goal.IsBlock());
		Assert.Equal(1, scene.ended);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void NewPhrasesLiftMirrorAndGreyOut()
	{
		var dialog = Build(true, Q(5002, Side.Left, 1, "", 5002, 5, 5003, 5, 5004, 5), Q(5001, Side.Right, 0, "", 5003, 0));
		// Starting at index 1 opens on the second entry, whose id is 5001.
		dialog.startQuestionID = 1;
		var dn = dialog.dialogNew;
		dialog.Play(null, null, false);
		var opening = dn.phrases[0];
		Assert.Equal("What a quiet road... too quiet.", opening.texts[0].text);
		Assert.Same(left[0], opening.imageCharacter.sprite);
		Assert.Equal(-1f, opening.transform.localScale.x);
		Assert.Equal(-1f, opening.texts[0].transform.localScale.x);
		opening.SelectAnswer(0);
		EngineHost.Run(1);
		var second = dn.phrases[1];
		Assert.Equal("We did it! The road is free.", second.texts[0].text);
		Assert.Same(right[0], second.imageCharacter.sprite);
		Assert.Equal(1f, second.transform.localScale.x);
		// Once a newer phrase arrives, the older one's buttons are disabled and it moves up to y
		// 100.
		Assert.False(opening.buttons[0].enabled);
		Assert.Equal(new Vector3(0, 100, 0), opening.transform.localPosition);
		Assert.Equal(new Vector3(0, 0, 0), second.transform.localPosition);
		second.SelectAnswer(0);
		EngineHost.Run(1);
		Assert.Contains("DialogChoose Dialog 1 -> 0", Log);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the first
		// phrase was destroyed when the dialog went back to question 0.
		Assert.True(opening == null);
		var third = dn.phrases[1];
		Assert.Equal(new[] { "Defeat the monster blocking the road", "We did it! The road is free.", "We must retreat and try again." },
			System.Array.ConvertAll(third.texts, t => t.text));
		Assert.Same(left[1], third.imageCharacter.sprite);
		Assert.Equal(-1f, third.transform.localScale.x);
		third.SelectAnswer(2);
		EngineHost.Run(1);
		Assert.Equal(0f, third.buttons[0].GetComponent<Image>().color.a);
		Assert.Equal(new Color(0.35f, 0.35f, 0.35f, 1f), third.buttons[2].GetComponent<Image>().color);
		// Only the last phrase is left, and the continue button takes slot 0's position.
		Assert.Equal(new[] { third }, dn.phrases);
		Assert.True(dn.buttonContinue.gameObject.activeSelf);
		Assert.Equal(new Vector3(0, 0, 0), dn.buttonContinue.transform.localPosition);
	}

	[Fact]
	public void OldPanelFollowsTheAnswers()
	{
		// -1 as the next question ends the dialog. The second question sets newResponser to Lyn,
		// which is shown with a colon added.
		var dialog = Build(false, Q(5001, Side.Left, 0, "", 5002, 1, 5003, -1), Q(5002, Side.Left, 0, "Lyn", 5004, -1));
		// The old panel fills its labels and images while it is being built, before Play is
		// called.
		Assert.Equal("Feste:", dialog.nameCharacterAsker.text);
		Assert.Equal("Madlen:", dialog.nameCharacterResponser.text);
		Assert.Equal("What a quiet road... too quiet.", dialog.message.text);
		Assert.Equal("We did it! The road is free.", dialog.buttons[1].choice.text);
		Assert.False(dialog.buttons[2].button.activeSelf);
		Assert.Same(left[0], dialog.characterLeft.imageObject.sprite);
		// The left character's positionDelta (5, 0, 0) and scale 2 are applied to its image.
		Assert.Equal(new Vector3(5, 0, 0), dialog.characterLeft.imageObject.rectTransform.localPosition);
		Assert.Equal(new Vector3(2, 2, 2), dialog.characterLeft.imageObject.rectTransform.localScale);
		dialog.Play("Scene", "OnDialogEnded", false);
		var animator = dialog.GetComponent<Animator>();
		Assert.True(animator.GetBool("isEnable"));
		Assert.True(pause.goal.IsBlock());
		// ButtonPressed counts from 1, so pressing 1 takes the first answer, which leads to
		// question index 1.
		dialog.ButtonPressed(1);
		Assert.Equal("Defeat the monster blocking the road", dialog.message.text);
		Assert.Equal("Madlen:", dialog.nameCharacterAsker.text);
		Assert.Equal("Lyn:", dialog.nameCharacterResponser.text);
		Assert.Equal("We must retreat and try again.", dialog.buttons[0].choice.text);
		Assert.False(dialog.buttons[1].button.activeSelf);
		dialog.ButtonPressed(1);
		// Ending clears the Animator's isEnable flag. The test then sends DisableDialog itself to
		// switch the object off.
		Assert.False(animator.GetBool("isEnable"));
		dialog.SendMessage("DisableDialog");
		Assert.False(dialog.gameObject.activeSelf);
		Assert.Equal(1, scene.ended);
	}

	[Fact]
	public void FastForwardCompletesAtOnce()
	{
		// Fast-forwarding either layout finishes at once and calls back.
		var old = Build(false, Q(5001, Side.Left, 0, "", 5002, -1));
		old.Play("Scene", "OnDialogEnded", true);
		Assert.False(old.GetComponent<Animator>().GetBool("isEnable"));
		var dialog = Build(true, Q(5001, Side.Left, 0, "", 5002, 1));
		dialog.Play("Scene", "OnDialogEnded", true);
		Assert.False(dialog.gameObject.activeSelf);
		Assert.Equal(2, scene.ended);
		dialog.transform.SetParent(new GameObject("Act").transform);
		dialog.transform.parent.gameObject.SetActive(false);
		// Under an inactive parent, Play is expected to log an error and still call back, so ended
		// stays in step with every Play and the goal ends unblocked.
		dialog.Play("Scene", "OnDialogEnded", true);
		Assert.Contains("Error: gameObject 'Dialog' is not active", Log);
		Assert.Equal(3, scene.ended);
		Assert.False(pause.goal.IsBlock());
		Assert.DoesNotContain("Exception:", Log);
	}
}
