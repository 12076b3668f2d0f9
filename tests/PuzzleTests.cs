/*
 * Plays the three puzzles, jigsaw, chest and road, as acts started with a receiver object's name
 * and a method name. The tests check their sounds, sorting orders, fades, gesture handling and the
 * goal and help lock. Hud builds the camera, sound, conductor, goal panel and pause button around
 * them, and keeps the help button for checks. Each builder creates its puzzle inactive, wires the
 * parts and activates it last. A finished puzzle ends by calling Done on the receiver, and the
 * tests count those calls.
 */
using System.Linq;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The jigsaw, the chest and the road, played as acts with taps and drags.</summary>
public class PuzzleTests : EngineTest
{
	/// <summary>
	/// Done is private, so only a by-name call, such as the one Play is given, reaches it.
	/// </summary>
	class Receiver : MonoBehaviour { public int count; void Done() { count++; } }

	Goal goal;
	Button help;
	Receiver receiver;

	void Hud()
	{
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		new GameObject("Sound", typeof(Sound));
		new GameObject("Cutscene");
		new GameObject("Conductor", typeof(AudioSource), typeof(Conductor));
		receiver = new GameObject("Receiver").AddComponent<Receiver>();
		var g = Inactive("Goal", null, true);
		g.AddComponent<Animator>();
		goal = g.AddComponent<Goal>();
		goal.GoalTab = new GameObject("Tab", typeof(Image)).GetComponent<Image>();
		goal.GoalText = new GameObject("Text", typeof(Text)).GetComponent<Text>();
		goal.goalPanDown = new GameObject("Down");
		goal.goalPanUp = new GameObject("Up");
		g.SetActive(true);
		var p = Inactive("Pause Button");
		var pause = p.AddComponent<PauseButton>();
		pause.pauseCurtain = goal.GoalTab;
		pause.pauseCollider = p.AddComponent<BoxCollider2D>();
		pause.goal = goal;
		pause.HelpButton = help = new GameObject("Help", typeof(Button)).GetComponent<Button>();
		p.SetActive(true);
	}

	/// <summary>
	/// Counts every source whose clip has this name, whatever its object is called.
	/// </summary>
	static int Played(string clip)
	{
		return Object.FindObjectsOfType<AudioSource>().Count(s => s.clip != null && s.clip.name == clip);
	}

	static GameObject Child(string name, Transform parent, Vector3 at, params System.Type[] types)
	{
		var go = new GameObject(name, types);
		go.transform.SetParent(parent);
		go.transform.localPosition = at;
		return go;
	}

	static Tap Act(string name)
	{
		return new GameObject(name, typeof(TapGesture), typeof(Tap)).GetComponent<Tap>();
	}

	PuzzlesGameplay Jigsaw(string name, Object encore)
	{
		var root = Inactive(name);
		var jigsaw = root.AddComponent<PuzzlesGameplay>();
		jigsaw.holder = Child("Holder", root.transform, Vector3.zero, typeof(SpriteRenderer));
		jigsaw.actions = new Gameplay[2];
		for (int i = 0; i < 2; i++)
		{
			// Piece i starts at (3i, -3), and its place is at (3i, 2).
			var piece = Child("Piece" + i, root.transform, new Vector3(3 * i, -3, 0), typeof(SpriteRenderer), typeof(SimplePanGesture)).AddComponent<PuzzlesPieceDragAndDrop>();
			piece.stroke = Child("Stroke", piece.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			piece.targetPosition = Child("Place" + i, root.transform, new Vector3(3 * i, 2, 0));
			piece.soundStartDrag = new AudioClip("take", 99);
			piece.soundCancel = new AudioClip("cancel", 99);
			jigsaw.actions[i] = piece;
		}
		jigsaw.audioCompleteAllPieces = new AudioClip("all", 99);
		jigsaw.encore = encore;
		root.SetActive(true);
		return jigsaw;
	}

	static void Drag(Gameplay piece, Vector3 to)
	{
		var pan = piece.GetComponent<SimplePanGesture>();
		// Begins on the piece itself, moves to the point and releases.
		pan.BeginPan(piece.transform.position);
		pan.MoveTo(to);
		pan.EndPan();
	}

	[Fact]
	public void JigsawPiecesDroppedOnTheirPlacesCompleteIt()
	{
		Hud();
		var encore = Act("Encore");
		var jigsaw = Jigsaw("Jigsaw", encore);
		var piece = (PuzzlesPieceDragAndDrop)jigsaw.actions[0];
		var sprite = piece.GetComponent<SpriteRenderer>();
		// Pieces stay hidden until played and have faded in by 70 frames.
		Assert.False(sprite.enabled);
		jigsaw.Play("Receiver", "Done", false);
		Assert.True(goal.IsBlock() && !help.interactable && jigsaw.holder.activeSelf);
		Frames(70);
		Assert.True(sprite.enabled && sprite.material.color.a > 0.95f);
		var pan = piece.GetComponent<SimplePanGesture>();
		pan.BeginPan(new Vector3(0, -3, 0));
		Assert.Equal(1, Played("take"));
		// Taking a piece plays the take sound, lifts it to sorting order 15 over its stroke at 14,
		// and scales it by 1/0.75.
		Assert.Equal(15, sprite.sortingOrder);
		Assert.Equal(14, piece.stroke.sortingOrder);
		Assert.Equal(1 / 0.75f, piece.transform.localScale.x, 4);
		pan.MoveTo(new Vector3(1, 0, 0));
		Assert.True(new Vector3(1, 0, 0) == piece.transform.position);
		// Released at (1, 0), far from its place, the piece cancels: order 13, scale 1, still in
		// process.
		pan.EndPan();
		Assert.Equal(1, Played("cancel"));
		Assert.Equal(13, sprite.sortingOrder);
		Assert.Equal(1f, piece.transform.localScale.x, 4);
		Assert.Equal(Gameplay.Status.InProcess, piece.GameplayStatus);
		// Dropped at (0.3, 2.2), close to its place at (0, 2), it snaps there at order 11 and
		// completes.
		Drag(piece, new Vector3(0.3f, 2.2f, 0));
		Assert.True(piece.targetPosition.transform.position == piece.transform.position);
		Assert.Equal(11, sprite.sortingOrder);
		Assert.Equal(Gameplay.Status.Complete, piece.GameplayStatus);
		Assert.Equal(0, Played("all"));
		// Only the last piece plays the all-pieces sound and starts the encore act; Done waits for
		// the encore's tap.
		Drag(jigsaw.actions[1], new Vector3(3, 2, 0));
		Assert.Equal(1, Played("all"));
		Assert.Equal(Gameplay.Status.InProcess, encore.GameplayStatus);
		Assert.Equal(0, receiver.count);
		encore.GetComponent<TapGesture>().Tap();
		Assert.Equal(1, receiver.count);
		// Then the goal is unblocked, help enabled and the holder hidden; pieces fade to half by
		// 30 frames and hide by 70.
		Assert.True(!goal.IsBlock() && help.interactable && !jigsaw.holder.activeSelf);
		Frames(30);
		Assert.True(sprite.enabled);
		Assert.Equal(0.5f, sprite.material.color.a, 1);
		Frames(40);
		Assert.False(sprite.enabled);
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void JigsawFastForwardCompletesAtOnceAndUnplayedPiecesIgnoreDrags()
	{
		Hud();
		var jigsaw = Jigsaw("Jigsaw", null);
		// Fast-forward calls Done at once and leaves the goal unblocked; the unplayed pieces then
		// ignore drags and make no sound.
		jigsaw.Play("Receiver", "Done", true);
		Assert.Equal(1, receiver.count);
		Assert.False(goal.IsBlock());
		Drag(jigsaw.actions[0], new Vector3(0, 2, 0));
		Assert.True(new Vector3(0, -3, 0) == jigsaw.actions[0].transform.position);
		Assert.Equal(0, Played("take") + Played("all"));
	}

	PuzzleChest Chest()
	{
		var root = Inactive("Chest");
		var chest = root.AddComponent<PuzzleChest>();
		chest.parts = new PuzzleChestPart[9];
		for (int i = 0; i < 9; i++)
		{
			var part = chest.parts[i] = Child("Part" + i, root.transform, Vector3.zero, typeof(SpriteRenderer), typeof(TapGesture)).AddComponent<PuzzleChestPart>();
			part.stroke = part.GetComponent<SpriteRenderer>();
			// Sprites of up, right, down, left: a border's two edges share a name, outer edges are "o".
			string[] names = { i < 3 ? "o" : "v" + (i - 3), i % 3 == 2 ? "o" : "h" + i, i > 5 ? "o" : "v" + i, i % 3 == 0 ? "o" : "h" + (i - 1) };
			var edges = names.Select(n =>
			{
				var edge = Child("Edge", part.transform, Vector3.zero, typeof(SpriteRenderer)).AddComponent<PuzzleChestPartEdge>();
				edge.stroke = edge.GetComponent<SpriteRenderer>();
				edge.stroke.sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGB24, false), new Rect(0, 0, 1, 1), Vector2.one, 1);
				edge.stroke.sprite.name = n;
				return edge;
			}).ToArray();
			// Part 4 alone is dealt its sprites two places on: its up edge gets v4 and its down
			// edge v1, the reverse of its neighbours' v1 above and v4 below, so two quarter turns
			// solve the chest.
			int turn = i == 4 ? 2 : 0;
			part.EdgeUp = edges[turn];
			part.EdgeRight = edges[(1 + turn) % 4];
			part.EdgeDown = edges[(2 + turn) % 4];
			part.EdgeLeft = edges[(3 + turn) % 4];
		}
		chest.rotateTime = 0.5f;
		chest.soundRotate = new AudioClip("rotate", 99);
		chest.completeSound = new AudioClip("chest", 99);
		root.SetActive(true);
		return chest;
	}

	[Fact]
	public void ChestPartsTurnedUntilAllEdgesMatchCompleteIt()
	{
		Hud();
		var chest = Chest();
		var parts = chest.parts;
		// A part with no direction does not turn: tapping it plays no rotate sound.
		parts[0].direction = PuzzleChestPart.Directions.None;
		chest.Play("Receiver", "Done", false);
		Assert.True(goal.IsBlock() && chest.gameObject.activeSelf);
		Frames(70);
		Assert.Equal(Gameplay.Status.InProcess, parts[8].GameplayStatus);
		Assert.Equal(1f, parts[4].stroke.material.color.a);
		// A part's stroke shows at alpha 1 when all its edges match, as for part 0, and at 0
		// otherwise; each edge's stroke does the same for that edge alone.
		Assert.Equal(0f, parts[4].stroke.color.a);
		Assert.Equal(1f, parts[0].stroke.color.a);
		parts[0].GetComponent<TapGesture>().Tap();
		Assert.Equal(0, Played("rotate"));
		parts[4].GetComponent<TapGesture>().Tap();
		Assert.Equal(1, Played("rotate"));
		Frames(40);
		// One tap turns part 4 a quarter, to 270°, which still leaves its edges against parts 1
		// and 7 mismatched.
		Assert.Equal(270f, parts[4].transform.localEulerAngles.z, 3);
		Assert.False(parts[4].EdgeUp.isRight || parts[1].EdgeDown.isRight);
		Assert.Equal(0f, parts[1].EdgeDown.stroke.color.a);
		Assert.True(parts[1].EdgeUp.isRight && parts[1].EdgeLeft.isRight);
		Assert.Equal(1f, parts[1].EdgeUp.stroke.color.a);
		Assert.Equal(0f, parts[1].stroke.color.a);
		Assert.Equal(1f, parts[0].stroke.color.a);
		Assert.Equal(0, Played("chest"));
		parts[4].GetComponent<TapGesture>().Tap();
		Frames(40);
		Assert.True(parts[4].EdgeDown.isRight && parts[7].EdgeUp.isRight);
		// The second quarter turn matches every edge and plays the chest sound; Done follows
		// within the next 70 frames, when the chest hides and the goal unblocks.
		Assert.Equal(1, Played("chest"));
		Assert.Equal(0, receiver.count);
		Frames(70);
		Assert.Equal(1, receiver.count);
		Assert.Equal(1, Played("chest"));
		Assert.False(chest.gameObject.activeSelf || goal.IsBlock());
		Assert.DoesNotContain("Exception:", Log);
	}

	PuzzleRoad Road(Object foreword, Object encore)
	{
		var root = Inactive("Road");
		var road = root.AddComponent<PuzzleRoad>();
		road.parts = new PuzzleRoadPart[3];
		road.positions = new PuzzleRoadPosition[2];
		for (int i = 0; i < 3; i++)
		{
			var part = road.parts[i] = Child("Part" + i, root.transform, new Vector3(i, 0, 0), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(TapGesture)).AddComponent<PuzzleRoadPart>();
			part.highlight = Child("Highlight", part.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			if (i < 2) road.positions[i] = Child("Position" + i, root.transform, new Vector3(i, 5, 0), typeof(PuzzleRoadPosition)).GetComponent<PuzzleRoadPosition>();
		}
		// Parts sit at x 0, 1 and 2, and the two positions above them at y 5; the right order is
		// part 2, then part 0.
		road.rightSequence = new[] { road.parts[2], road.parts[0] };
		road.partsSpeedTo = 0.5f;
		road.foreword = foreword;
		road.encore = encore;
		road.soundPartTap = new AudioClip("tap", 99);
		road.soundFail = new AudioClip("fail", 99);
		road.completeSound = new AudioClip("road", 99);
		root.SetActive(true);
		return road;
	}

	void TapParts(PuzzleRoad road, params int[] indices)
	{
		foreach (var i in indices) road.parts[i].GetComponent<TapGesture>().Tap();
	}

	[Fact]
	public void RoadPartsChosenInTheRightOrderCompleteIt()
	{
		Hud();
		var foreword = Act("Foreword");
		var encore = Act("Encore");
		var road = Road(foreword, encore);
		road.Play("Receiver", "Done", false);
		Assert.True(road.gameObject.activeSelf);
		Frames(70);
		Assert.Equal(Gameplay.Status.InProcess, foreword.GameplayStatus);
		// Before the foreword act is tapped, parts ignore taps; tapping it blocks the goal and
		// disables help.
		TapParts(road, 1);
		Assert.False(road.parts[1].IsSelect());
		foreword.GetComponent<TapGesture>().Tap();
		Assert.True(goal.IsBlock() && !help.interactable);
		TapParts(road, 0, 0);
		// A second tap on part 0 keeps it selected, with a single tap sound.
		Assert.True(road.parts[0].IsSelect() && road.parts[0].highlight.enabled);
		Assert.Equal(1, Played("tap"));
		TapParts(road, 1);
		Frames(40);
		// A wrong part plays the fail sound and clears the selection.
		Assert.Equal(1, Played("fail"));
		Assert.False(road.parts[0].IsSelect());
		TapParts(road, 2);
		Frames(60);
		Assert.True(new Vector3(1, 0, 0) == road.parts[1].transform.localPosition);
		Assert.True(new Vector3(0, 0, 0) == road.parts[0].transform.localPosition);
		TapParts(road, 2, 0);
		Frames(40);
		// After part 2 and then part 0, part 2 stands on the first position, the road sound plays,
		// the goal unblocks and the encore begins.
		Assert.True(new Vector3(0, 5, 0) == road.parts[2].transform.localPosition);
		Assert.Equal(1, Played("road"));
		Assert.False(goal.IsBlock());
		Assert.Equal(Gameplay.Status.InProcess, encore.GameplayStatus);
		encore.GetComponent<TapGesture>().Tap();
		// The encore's tap enables help; Done and the hiding of the road wait 70 more frames.
		Assert.True(help.interactable);
		Assert.Equal(0, receiver.count);
		Frames(70);
		Assert.Equal(1, receiver.count);
		Assert.False(road.gameObject.activeSelf);
		Assert.Equal(1, Played("road"));
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void WithoutActsTheRoadTakesTapsOnceShownAndFastForwardSkipsThePuzzles()
	{
		Hud();
		var road = Road(null, null);
		road.Play("Receiver", "Done", false);
		// Without a foreword, parts still ignore taps until the road has shown, which 70 frames
		// allow.
		TapParts(road, 2);
		Assert.False(road.parts[2].IsSelect());
		Frames(70);
		Assert.True(goal.IsBlock());
		TapParts(road, 2, 0);
		Frames(40);
		Assert.True(!goal.IsBlock() && help.interactable);
		Frames(70);
		Assert.Equal(1, receiver.count);
		// Fast-forward calls Done at once for a chest and a road, without their completion sounds.
		Chest().Play("Receiver", "Done", true);
		Road(null, null).Play("Receiver", "Done", true);
		Assert.Equal(3, receiver.count);
		Assert.Equal(0, Played("chest"));
		Assert.Equal(1, Played("road"));
	}
}
