/*
 * Stores the glowing-jar state in Game as an int taken from Status. When the check runs while the
 * jar is still Started, it grants DontTouchGlowBottle. Every check then resets the state to None.
 */
using UnityEngine;

public class GlowingJar : MonoBehaviour
{
	private enum Status
	{
		None,
		Started,
		Clicked
	}

	public int GetGlowingJarStatus()
	{
		return Game.GetGlowingJarStatus();
	}

	public void TestGlowingJarStatus(EventArgs args)
	{
		if (GetGlowingJarStatus() == (int)Status.Started)
		{
			AchievementsManager.DoAchievement(AchievementsManager.Achievement.DontTouchGlowBottle);
		}
		else
		{
			// Если банка горела и её коснулись - бонус за невнимательность не показывается
		}

		Reset();
	}

	public void SetStarted(EventArgs args)
	{
		// Fast forward writes the stored status back unchanged instead of marking the jar Started.
		if (args.fastForward)
		{
			int status = GetGlowingJarStatus();
			Game.SetGlowingJarStatus(status);
		}
		else
		{
			Game.SetGlowingJarStatus((int)Status.Started);
		}
	}

	public void SetClicked(EventArgs args)
	{
		Game.SetGlowingJarStatus((int)Status.Clicked);
	}

	private void Reset()
	{
		Game.SetGlowingJarStatus((int)Status.None);
	}
}
