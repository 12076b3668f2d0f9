/*
 * Checks through PlayerPrefs that progress and settings outlive an engine restart, that a save
 * reset clears only progress, and that the language is taken from the system just the first time
 * it is read.
 */
using UnityEngine;
using Xunit;

/// <summary>Progress and settings are kept in PlayerPrefs.</summary>
public class GameTests : EngineTest
{
	[Fact]
	public void ProgressAndSettingsSurviveARestart()
	{
		Game.SetOpenedScene(5);
		// A lower scene does not lower the opened one: after 5 then 3 the saved value stays 5.
		Game.SetOpenedScene(3);
		Game.SetCurrentScene(4);
		Game.SetCurrentAct(2);
		Game.SetVolumeMusic(0.8f);
		Game.SetLanguage("de");
		EngineHost.Restart();
		Assert.Equal(5, PlayerPrefs.GetInt("Opened Scene", 0));
		Assert.Equal(5, Game.GetOpenedScene());
		Assert.Equal(4, Game.GetCurrentScene());
		Assert.Equal(2, Game.GetCurrentAct());
		Assert.Equal(0.8f, Game.GetVolumeMusic());
		// Never set here, so 0.5 is the default sound volume.
		Assert.Equal(0.5f, Game.GetVolumeSound());
		Assert.Equal("de", Game.GetLanguage());
	}

	[Fact]
	public void ResetKeepsSettingsAndTheGameEndsAtSeventeen()
	{
		Game.SetOpenedScene(17);
		Game.SetGlowingJarStatus(2);
		Game.SetVolumeSound(0.1f);
		Assert.True(Game.IsGameOver());
		Game.ResetSaveData();
		Assert.Equal(0, Game.GetOpenedScene());
		Assert.False(Game.IsGameOver());
		Assert.Equal(2, Game.GetGlowingJarStatus());
		Assert.Equal(0.1f, Game.GetVolumeSound());
	}

	[Fact]
	public void LanguageDefaultsFromTheSystemOnce()
	{
		EngineHost.SystemLanguage = SystemLanguage.Ukrainian;
		Assert.Equal("ua", Game.GetLanguage());
		EngineHost.SystemLanguage = SystemLanguage.German;
		Assert.Equal("ua", Game.GetLanguage());
	}
}
