// The start: plays Unity's part on the stand-in. It builds the scenes in code (the art is blank), feeds input typed on
// standard input, one frame a line (`X Y [L] [KEY ...]`), steps frames of 0.1 s and prints what the scene shows.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {
	public static Transform Cursor;
	public static TextMesh Title, Job, Response;
	public static GameObject Button;
	public static SpriteRenderer Reset;
	public static Block Block;

	/// <summary>
	/// One unit square with its corner at the object's origin, made of triangles 0-1-2 and 0-2-3;
	/// every cell that Cells makes shares this single mesh.
	/// </summary>
	static Mesh Square = new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) }, triangles = new[] { 0, 1, 2, 0, 2, 3 } };

	/// <summary>
	/// Everything the host sets is set again here, so a test can call Start for any scene at any
	/// time: the 1280 by 720 screen, the scene names by build index, layer 8's name for
	/// LayerMask.NameToLayer, the scene builder and a cleared quit flag.
	/// </summary>
	public static void Start(int Index) {
		Screen.width = 1280;
		Screen.height = 720;
		Engine.SceneNames = new[] { "Menu", "Level", "End" };
		Engine.LayerNames[8] = "Verification";
		Engine.BuildScene = Build;
		Engine.Quit = false;
		SceneManager.LoadScene(Index);
	}

	/// <summary>
	/// The keys count for this frame only, because the engine clears them at the end of the step,
	/// while the position and button hold until the next call; each call advances time by 0.1 s.
	/// </summary>
	public static void Frame(float X, float Y, bool Left, params KeyCode[] Keys) {
		Input.mousePosition = new Vector3(X, Y, 0);
		Input.Buttons[0] = Left;
		Input.Keys.AddRange(Keys);
		Engine.Step(0.1f);
	}

	/// <summary>
	/// SetParent keeps the world position, so X and Y are world coordinates even when a parent is
	/// given.
	/// </summary>
	static GameObject Make(string Name, float X = 0, float Y = 0, Transform Parent = null) {
		GameObject O = new GameObject(Name);
		O.transform.position = new Vector3(X, Y, 0);
		O.transform.SetParent(Parent);
		return O;
	}

	/// <summary>
	/// The collider is centred on the object and sized like the sprite, so Physics2D.OverlapPoint
	/// finds it within half the width and half the height of the position.
	/// </summary>
	static GameObject Sprite(string Name, float X, float Y, float Width, float Height, Transform Parent = null) {
		GameObject O = Make(Name, X, Y, Parent);
		O.AddComponent<SpriteRenderer>().size = new Vector2(Width, Height);
		O.AddComponent<BoxCollider2D>().size = new Vector2(Width, Height);
		return O;
	}

	/// <summary>
	/// Corners comes as x, y pairs of offsets from the parent's position: under a parent at (-3,0),
	/// the pairs 0,0 and 1,0 give cells at (-3,0) and (-2,0).
	/// </summary>
	static void Cells(Transform Parent, params float[] Corners) {
		for(int i = 0; i < Corners.Length; i += 2) {
			GameObject O = Make("Cell", Parent.position.x + Corners[i], Parent.position.y + Corners[i + 1], Parent);
			O.AddComponent<MeshFilter>().sharedMesh = Square;
			O.AddComponent<MeshRenderer>();
		}
	}

	/// <summary>
	/// Scenes 0 and 2 get only a click system and a 4 by 2 button at the screen's centre, and in
	/// scene 2 a click quits. Scene 1 gets the level: the drag system holds the title and the
	/// vignette, the vignette holds the response, the job text and the button, and Cut is the
	/// template handed to the drag system.
	/// </summary>
	static void Build(int Index) {
		Make("Camera", 0, 0).AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		Cursor = Make("MouseCursor").transform;
		if(Index != 1) {
			ClicSystem CS = Make("ClicSystem").AddComponent<ClicSystem>();
			CS.MouseCursor = Cursor;
			CS.ClicIsQuit = Index == 2;
			Sprite("Button", 0, 0, 4, 2);
			return;
		}
		GameObject Cut = Make("Cut");
		Cut.AddComponent<SpriteRenderer>().size = new Vector2(1, 0.2f);
		DragSystem DS = Make("DragSystem").AddComponent<DragSystem>();
		DS.MouseCursor = Cursor;
		DS.CutPrefab = Cut.transform;
		Title = Make("Title", 0, 0, DS.transform).AddComponent<TextMesh>();
		Transform Vignet = Make("Vignet", 0, 0, DS.transform).transform;
		Response = Make("Response", 0, 0, Vignet).AddComponent<TextMesh>();
		Job = Make("JobDescription", 0, 0, Vignet).AddComponent<TextMesh>();
		Job.text = "Job: ";
		Button = Sprite("Button", 12, -6, 4, 2, Vignet);
		GameObject ResetSprite = Sprite("Reset", -15, 8, 2, 2);
		ResetSprite.AddComponent<WavingColor>();
		Reset = ResetSprite.GetComponent<SpriteRenderer>();
		Block = Make("Block", -3, 0).AddComponent<Block>();
		Block.UseStartingVelocity = true;
		Block.StartingVelocity = new Vector3(1, 0, 0);
		// The block's four cells start at (-3,0), (-2,0), (-3,1) and (-2,1); the goal gets a row
		// of four starting at (-2,-4).
		Cells(Block.transform, 0, 0, 1, 0, 0, 1, 1, 1);
		Cells(Make("Goal", -2, -4).AddComponent<Goal>().transform, 0, 0, 1, 0, 2, 0, 3, 0);
	}

	/// <summary>
	/// Adding 0f turns a negative zero into positive zero, so it prints as 0.00 rather than -0.00.
	/// </summary>
	static string Number(float F) {
		return (F + 0f).ToString("0.00", CultureInfo.InvariantCulture);
	}

	static string Point(Vector3 P) {
		return Number(P.x) + "," + Number(P.y);
	}

	/// <summary>
	/// The level's fields are added only once Block.AllCells is set. A cell gets a star when its
	/// material colour is exactly the hover colour, which the struct's field-by-field Equals
	/// checks.
	/// </summary>
	static string Show() {
		List<string> Fields = new List<string> { SceneManager.GetActiveScene().name, "cursor " + Point(Cursor.position) };
		if(SceneManager.GetActiveScene().buildIndex == 1 && Block.AllCells != null) {
			Color Hover = new Color(0.7f, 0.7f, 1.0f, 1.0f);
			Fields.Add(Title.text);
			Fields.Add(Job.text);
			Fields.Add(Response.text);
			Fields.Add(Button.activeInHierarchy ? "button shown" : "button hidden");
			Fields.Add("cells " + string.Join(" ", Block.AllCells.Select(C => Point(C.transform.position) + (C.GetComponent<MeshRenderer>().material.color.Equals(Hover) ? "*" : ""))));
			// Count(C => C) goes through the implicit bool, so destroyed cuts drop out of the
			// first count; the second count takes only the cuts that are active.
			Fields.Add("cuts " + Block.AllCuts.Count(C => C) + " shown " + Block.AllCuts.Count(C => C && C.gameObject.activeInHierarchy));
			Fields.Add("reset " + Number(Reset.color.r) + "," + Number(Reset.color.g) + "," + Number(Reset.color.b));
		}
		return string.Join(" | ", Fields);
	}

	/// <summary>
	/// The first argument picks the starting scene, 0 by default. On each line, L holds the left
	/// button and every other word after X and Y must name a KeyCode, or Enum.Parse throws; a line
	/// of fewer than two words is skipped. Once Application.Quit has been called, the program
	/// prints quit and ends.
	/// </summary>
	public static int Main(string[] Args) {
		Start(Args.Length > 0 ? int.Parse(Args[0]) : 0);
		string Line;
		while((Line = System.Console.ReadLine()) != null) {
			string[] Words = Line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
			if(Words.Length < 2) continue;
			KeyCode[] Keys = Words.Skip(2).Where(W => W != "L").Select(System.Enum.Parse<KeyCode>).ToArray();
			Frame(float.Parse(Words[0], CultureInfo.InvariantCulture), float.Parse(Words[1], CultureInfo.InvariantCulture), Words.Contains("L"), Keys);
			if(Engine.Quit) {
				System.Console.WriteLine("quit");
				return 0;
			}
			System.Console.WriteLine(Show());
		}
		return 0;
	}
}
