/*
 * Drives the speech bubble of a CutsceneLevel scene, both through a cutscene and by calling it
 * directly. The tests check where it is placed, what it shows and plays, and how taps and missed
 * taps change it.
 */
using UnityEngine;
using Xunit;
using It = CutsceneDesc.StageIteration;

/// <summary>The speech bubble shows a line at its speaker and a tap moves the cutscene on.</summary>
public class BubbleTests : CutsceneLevel
{
	[Fact]
	public void TapPopsTheBubbleThenAdvancesTheCutscene()
	{
		EngineHost.FixRandom(0);
		// The first stage shows text 5001 above Feste's head (local y 2 of his Head child) and
		// waits for a tap. The second stage places Feste at x 2 once the cutscene moves on.
		Desc("Talk", S("Feste", "Say", It.WaitForTap, text: 5001), S("Feste", "Place", x: 2)).Play("Director", "Done", false);
		Frames(1);
		Assert.Equal("What a quiet road... too quiet.", bubble.textLabel.text);
		Assert.Equal(cam.WorldToScreenPoint(new Vector3(0, 2, 0)), bubble.transform.position);
		Assert.Equal(new Vector3(0, 2, 0), bubble.prefubAnimation.transform.position);
		Assert.Equal(new Vector3(-1, 1, 1), bubble.transform.localScale);
		Assert.True(bubble.bubbleHighlight.color.a > 0);
		bubble.OnClick();
		// A tap clears the text first, and the cutscene calls Director.Done and moves on only a
		// little later.
		EngineHost.Run(0.06f);
		Assert.Equal("", bubble.textLabel.text);
		Assert.Equal(0, caller.done);
		EngineHost.Run(0.1f);
		Assert.Equal(1, caller.done);
		Assert.Equal(2, feste.transform.position.x);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip?.name == "pop");
		bubble.OnClick();
		EngineHost.Run(0.5f);
		bubble.OnClick();
		// Split gives one more piece than there are matches, so 3 pieces means two logged clicks
		// on text 5001.
		Assert.Equal(3, Log.Split("Historian: BubbleClick 5001").Length);
	}

	[Fact]
	public void MissClickPulsesHighlightsAndSounds()
	{
		bubble.Print(5002, Vector3.zero);
		var scale = bubble.transform.localScale;
		bubble.OnMissClick();
		EngineHost.Run(0.1f);
		Assert.Equal(scale.x * 1.2f, bubble.transform.localScale.x, 1);
		Assert.Equal(0.4f, bubble.bubbleHighlight.color.a, 1);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip?.name == "miss");
		EngineHost.Run(0.5f);
		Assert.Equal(scale, bubble.transform.localScale);
		Assert.Equal(0, bubble.bubbleHighlight.color.a);
	}

	[Fact]
	public void PopClipScaleFollowsTheCameraSize()
	{
		EngineHost.FixRandom(2);
		bubble.Print(5001, Vector3.zero);
		var pop = bubble.prefubAnimation.transform;
		// The pop clip's scale is -0.015 times the expected camera size over 7.65. That size is
		// 7.625 at first and 6.75 after the screen becomes 1920 by 1200.
		Assert.Equal(-0.015f * 7.625f / 7.65f, pop.localScale.y, 5);
		EngineHost.SetScreen(1920, 1200);
		Frames(1);
		Assert.Equal(-0.015f * 6.75f / 7.65f, pop.localScale.x, 5);
	}
}
