/*
 * Checks that texts are looked up by ID in the saved language, that localized captions update when
 * the language changes, that an unknown ID gives a marker text, and that all eight languages hold
 * every listed ID.
 */
using System.Linq;
using static System.Linq.Enumerable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Texts in the player's language.</summary>
public class LocalizationTests : EngineTest
{
	[Fact]
	public void TextsComeInTheSavedLanguageAndCaptionsFollowAChange()
	{
		Game.SetLanguage("ru");
		var caption = S.Add<Text>("Caption");
		caption.gameObject.AddComponent<ButtonLocalization>().localizationID = 1003;
		var plain = S.Add<Text>("Plain");
		plain.text = "Play";
		plain.gameObject.AddComponent<ButtonLocalization>();
		Frames(1);
		Assert.Equal("Готовится кричать", caption.text);
		Assert.Equal("## NOT FOUND ##", ClerkGame.GetText(4242));
		int changes = 0;
		ClerkGame.LanguageChanged += () => changes++;
		ClerkGame.SetLanguage("de");
		ClerkGame.SetLanguage("de");
		// Setting the same language twice raises the change event once.
		Assert.Equal(1, changes);
		Assert.Equal("de", PlayerPrefs.GetString("Language"));
		Assert.Equal("Holt Luft zum Schreien", caption.text);
		Assert.Equal("Play", plain.text);
	}

	[Fact]
	public void TheEightLanguagesCycleAndEachHoldsEveryText()
	{
		var ids = Range(1001, 10).Concat(Range(1013, 12)).Concat(Range(1070, 11)).Concat(Range(5001, 4));
		Assert.Equal("en", ClerkGame.GetCurrentLanguage());
		for (int i = 1; i <= 8; i++)
		{
			ClerkGame.SetNextLanguage();
			// After the eighth step the index wraps: 8 % 8 = 0, back to the first language.
			Assert.Equal(ClerkGame.Languages[i % 8], Game.GetLanguage());
			Assert.DoesNotContain("## NOT FOUND ##", ids.Select(ClerkGame.GetText));
		}
	}
}
