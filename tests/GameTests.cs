/*
 * Drives the example's menus and level through Program.Frame in screen coordinates, then checks
 * the positions, colours, texts and scene changes that the game's scripts produce. Every test
 * builds its scene anew with Program.Start, which destroys every object and resets the host's
 * settings, so the tests share the static Program and Engine state but never a scene. Cells are
 * found by their index in Block.AllCells and cuts by the pair of cells they join. Idle frames let
 * the scripts run their Start and settle, and positions are compared to three decimals.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Plays the example's scenes as the player does. One class, so that the tests run one at a time.
public class GameTests {
	static Cell Cell(int Index) {
		return Program.Block.AllCells[Index];
	}

	/// <summary>
	/// Single throws unless exactly one live cut has this owner and this other cell, in that order.
	/// </summary>
	static CutEdge Cut(int Owner, int Other) {
		return Program.Block.AllCuts.Single(C => C.Owner == Cell(Owner) && C.Other == Cell(Other));
	}

	/// <summary>
	/// Idle frames: the cursor and button as given, no keys.
	/// </summary>
	static void Frames(int Count, float X = 0, float Y = 0, bool Left = false) {
		for(int i = 0; i < Count; i++) Program.Frame(X, Y, Left);
	}

	static void Near(float X, float Y, Vector3 P) {
		Assert.Equal(X, P.x, 3);
		Assert.Equal(Y, P.y, 3);
	}

	// Cells A, B, C, D settle at (-2,0), (-1,0), (-2,1), (-1,1); screen X = 640 + 36 x, Y = 360 + 36 y.
	static void Level() {
		Program.Start(1);
		Frames(4);
	}

	[Fact]
	public void BlockGetsItsCutsAndSlidesOneUnit() {
		Level();
		// Four cuts, and each of the four cells has three links.
		Assert.Equal(4, Program.Block.AllCuts.Count);
		Assert.All(Program.Block.AllCells, C => Assert.Equal(3, C.Links.Count));
		Near(-2, 0, Cell(0).transform.position);
		Near(-1, 1, Cell(3).transform.position);
	}

	[Fact]
	public void HoverMarksTheLinkedCellsAndShowsTheirCuts() {
		Level();
		// Screen (586,378) is world (-1.5,0.5), the middle of cell A.
		Program.Frame(586, 378, false);
		Assert.All(Program.Block.AllCells, C => Assert.Equal(new Color(0.7f, 0.7f, 1), C.GetComponent<MeshRenderer>().material.color));
		Assert.All(Program.Block.AllCuts, C => Assert.True(C.gameObject.activeInHierarchy));
		// Screen (604,378) is world x = -1, the edge between A and B.
		Program.Frame(604, 378, false);
		Assert.Equal(new Color(0.5f, 0, 0), Cut(0, 1).GetComponent<SpriteRenderer>().color);
		Assert.Equal(new Color(0, 0, 1, 0.8f), Cut(0, 2).GetComponent<SpriteRenderer>().color);
		Program.Frame(0, 0, false);
		Assert.All(Program.Block.AllCells, C => Assert.Equal(new Color(1, 1, 1, 0), C.GetComponent<MeshRenderer>().material.color));
		Assert.All(Program.Block.AllCuts, C => Assert.False(C.gameObject.activeInHierarchy));
	}

	[Fact]
	public void CutSplitsTheBlockOnlyWhereItComesApart() {
		Level();
		CutEdge Inner = Cut(0, 1);
		Program.Frame(586, 378, false);
		// Pressing on the A-B edge removes that cut, yet after four frames A and B are still at
		// their places; the second press, at world y = 1.5, sits between C and D, after which A
		// and C end at x = -3 and B and D at x = 0.
		Program.Frame(604, 378, true);
		Frames(4);
		Assert.False(Inner);
		Near(-2, 0, Cell(0).transform.position);
		Near(-1, 0, Cell(1).transform.position);
		Program.Frame(586, 414, false);
		Program.Frame(604, 414, true);
		Frames(4);
		Assert.Equal(new[] { -3f, 0, -3, 0 }, Program.Block.AllCells.Select(C => Mathf.Round(C.transform.position.x * 1000) / 1000));
	}

	[Fact]
	public void DragMovesTheLinkedCellsOnWholeUnitsAndTurnsThem() {
		Level();
		// The drag starts at world (-1.61,0.25), inside A, and moves 1.5 units right; the cells
		// move one unit, so they stay on whole units.
		Program.Frame(582, 369, true);
		Program.Frame(636, 369, true);
		Near(-1, 0, Cell(0).transform.position);
		Near(0, 1, Cell(3).transform.position);
		// R and T turn the held cells by a quarter turn in opposite directions, taking B's offset
		// from A from (1,0) to (0,1) and back.
		Program.Frame(636, 369, true, KeyCode.R);
		Near(0, 1, Cell(1).transform.position - Cell(0).transform.position);
		Program.Frame(636, 369, true, KeyCode.T);
		Near(1, 0, Cell(1).transform.position - Cell(0).transform.position);
		Program.Frame(636, 369, false);
		// With BlockRotation set, R leaves B's offset at (1,0).
		DragSystem.Instance.BlockRotation = true;
		Program.Frame(636, 369, true);
		Program.Frame(636, 369, true, KeyCode.R);
		Near(1, 0, Cell(1).transform.position - Cell(0).transform.position);
	}

	// What the verification render would give: goal pixels green, pieces red below 27, overlapping pieces above it.
	static void Verify(params Color32[] Picture) {
		// The texture is half the 1280 by 720 screen. Picture fills its first pixels and the rest
		// is zeroed, then a press and release at A's middle triggers the check, which reads these
		// pixels because the stub camera draws nothing.
		Color32[] Pixels = DragSystem.Instance.VerifTexture.Pixels;
		Assert.Equal(640 * 360, Pixels.Length);
		System.Array.Clear(Pixels);
		Picture.CopyTo(Pixels, 0);
		Program.Frame(586, 378, true);
		Program.Frame(586, 378, false);
	}

	[Fact]
	public void TitleShowsTheMatchAndAFullMatchWins() {
		Level();
		Verify(new Color32(10, 255, 0, 255), new Color32(26, 1, 0, 255), new Color32(27, 255, 0, 255), new Color32(0, 255, 0, 255), new Color32(10, 0, 0, 255));
		Assert.Equal("Match : 50%", Program.Title.text);
		Assert.False(Program.Button.activeInHierarchy);
		Verify(new Color32(10, 255, 0, 255), new Color32(1, 9, 0, 255));
		Assert.Equal("Match : 100%", Program.Title.text);
		Assert.Contains(Program.Response.text.TrimEnd(), new[] { "Productivity will take such a boost!", "My boss will be happy", "One less unemployed person!", "And one more happy new emplyoee!", "I'm a killer at this job!" });
		// Screen (1072,144) is world (12,-6), the button's centre, and the button is shown after a
		// full match.
		Program.Frame(1072, 144, true);
		Assert.Equal("End", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ButtonsLoadTheirSceneOrQuit() {
		Level();
		Program.Frame(586, 378, true);
		Program.Frame(622, 378, true);
		Program.Frame(622, 378, false);
		// Screen (100,648) is world (-15,8), on the reset sprite, and the reset puts A back at
		// (-2,0).
		Program.Frame(100, 648, true);
		Frames(4);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Near(-2, 0, Cell(0).transform.position);
		Program.Start(0);
		// Screen (640,360) is the centre, where the menu's 4 by 2 button stands.
		Program.Frame(640, 360, false);
		Program.Frame(640, 360, true);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Assert.False(Engine.Quit);
		Program.Start(2);
		Program.Frame(640, 360, false);
		Program.Frame(640, 360, true);
		Assert.True(Engine.Quit);
		foreach(int Scene in new[] { 0, 1 }) {
			Program.Start(Scene);
			Program.Frame(0, 0, false, KeyCode.Escape);
			Assert.True(Engine.Quit);
		}
	}

	[Fact]
	public void LevelTextsAreDrawnUnlessItIsTheLastLevel() {
		Level();
		Assert.StartsWith("Job: ", Program.Job.text);
		Assert.InRange(Program.Job.text.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Length, 3, 4);
		Assert.Contains(Program.Response.text.TrimEnd(), new[] { "What a great day!", "So let's look at our candidate.", "I'm hungry, I should speed up", "It's nearly lunch time.", "Ok, let's do a great job today" });
		Program.Start(1);
		// The flag is set after loading but before the first frame, which is when the engine calls
		// the scripts' Start.
		DragSystem.Instance.LastLevel = true;
		Program.Frame(0, 0, false);
		Assert.Equal("Job: ", Program.Job.text);
		Assert.Equal("", Program.Response.text);
	}

	[Fact]
	public void GoalStandsOnWholeUnits() {
		Program.Start(1);
		Transform Goal = Object.FindObjectOfType<Goal>().transform;
		// The goal and one of its cells are moved off whole units, and one frame later both stand
		// at (-2,-4).
		Goal.position = new Vector3(-1.6f, -3.7f, 1);
		Goal.GetComponentsInChildren<MeshRenderer>()[0].transform.localPosition = new Vector3(0.5f, 0.3f, 0);
		Program.Frame(0, 0, false);
		Near(-2, -4, Goal.position);
		Near(-2, -4, Goal.GetComponentsInChildren<MeshRenderer>()[0].transform.position);
		foreach(MeshRenderer MR in Goal.GetComponentsInChildren<MeshRenderer>()) {
			Vector3 P = MR.transform.position;
			Assert.True(P == new Vector3(Mathf.Floor(P.x), Mathf.Floor(P.y), 3));
			Assert.Equal(8, MR.gameObject.layer);
		}
	}

	[Fact]
	public void ResetSpriteWavesBetweenWhiteAndRed() {
		Program.Start(1);
		float Low = 1, High = 0;
		// Forty frames are 4 s of level time, long enough for green and blue to come within 0.05
		// of both 0 and 1.
		for(int i = 0; i < 40; i++) {
			Program.Frame(0, 0, false);
			Color C = Program.Reset.color;
			Assert.Equal(1, C.r);
			Assert.Equal(C.g, C.b);
			Low = Mathf.Min(Low, C.g);
			High = Mathf.Max(High, C.g);
		}
		Assert.True(Low < 0.05f && High > 0.95f);
	}

	[Fact]
	public void PortraitScreenWidensTheView() {
		foreach(int Scene in new[] { 0, 1 }) {
			Program.Start(Scene);
			Screen.width = 720;
			Screen.height = 1280;
			Program.Frame(0, 0, false);
			// The portrait size is checked in scenes 0 and 1, to one decimal.
			Assert.Equal(31.6, Object.FindObjectOfType<Camera>().orthographicSize, 1);
		}
	}
}
