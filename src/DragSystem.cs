/*
 * Runs a level. Each frame it sizes the camera, restacks cells in z by their list order, and then
 * handles the pointer. Clicking a cut removes it, recomputes links and pushes the two sides apart
 * if they no longer connect. Otherwise it hovers and grabs the cell nearest the camera. While the
 * button is held, the grabbed group follows the pointer on whole units, and R or T turns it 90
 * degrees. The score comes from rendering the Verification layer with a replacement shader into a
 * half-size texture and counting pixels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class DragSystem : MonoBehaviour
{
	public Transform MouseCursor;
	public Transform CutPrefab;
	public List<Cell> AllCells = new List<Cell>();

	public RenderTexture VerifTexture;
	public Texture2D VerifTexture2D;
	public Shader VerifShader;
	public MeshRenderer DebugTex;

	public Material BorderMat;

	public bool LastLevel;
	public bool BlockRotation;

	public static DragSystem Instance;

	private Camera Cam;
	private Cell LastCellHover;
	private CutEdge LastCutHover;
	private Vector3 DragOffset;
	private Cell CurrentDrag;
	private int VerifLayer;
	private TextMesh Title;
	private TextMesh Sentence;
	private TextMesh Job;
	private Transform VictoryButton;

	private bool IsFinish;

	private bool FirstFrame = true;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Picks Num entries at random, repeats allowed, each followed by a space.
	/// </summary>
	private string GetRandString(int Num, List<string> Tab)
	{
		string Ret = string.Empty;
		for(int i = 0; i < Num; i++) {
			Ret += Tab[UnityEngine.Random.Range(0, Tab.Count)];
			Ret += " ";
		}
		return Ret;
	}

	void Start ()
	{
		Cam = FindObjectOfType<Camera>();
		VerifLayer = LayerMask.NameToLayer("Verification");
		Title = transform.Find("Title").GetComponent<TextMesh>();

		Transform Vignet = transform.Find("Vignet");
		Sentence = Vignet.Find("Response").GetComponent<TextMesh>();
		Job = Vignet.Find("JobDescription").GetComponent<TextMesh>();
		VictoryButton = Vignet.Find("Button");
		VictoryButton.gameObject.SetActive(false);
		if(!LastLevel) {
			List<string> Jobs = new List<string>();
			Jobs.Add("Assistant");
			Jobs.Add("Director");
			Jobs.Add("Chief");
			Jobs.Add("Trainee");
			Jobs.Add("Manager");
			// Integer Random.Range excludes its upper bound, so this appends two or three words.
			Job.text += GetRandString(2 + UnityEngine.Random.Range(0, 2), Jobs);
			List<string> Responses = new List<string>();
			Responses.Add("What a great day!");
			Responses.Add("So let's look at our candidate.");
			Responses.Add("I'm hungry, I should speed up");
			Responses.Add("It's nearly lunch time.");
			Responses.Add("Ok, let's do a great job today");
			Sentence.text = GetRandString(1, Responses);
		}
	}

	void Victory()
	{
		List<string> Responses = new List<string>();
		Responses.Add("Productivity will take such a boost!");
		Responses.Add("My boss will be happy");
		Responses.Add("One less unemployed person!");
		Responses.Add("And one more happy new emplyoee!");
		Responses.Add("I'm a killer at this job!");
		Sentence.text = GetRandString(1, Responses);
		VictoryButton.gameObject.SetActive(true);
	}

	void NextLevel()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}

	void ResetLevel()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	private void Verification(bool UpdateStat)
	{
		// Half the screen size in each axis cuts the pixels to read back by four.
		int Divider = 2;
		int WidthVerif = Screen.width / Divider;
		int HeightVerif = Screen.height / Divider;
		// The textures are rebuilt whenever the screen size changes.
		if(!VerifTexture || VerifTexture.width != WidthVerif || VerifTexture.height != HeightVerif) {
			if(VerifTexture) {
				VerifTexture.Release();
				VerifTexture = null;
			}
			VerifTexture = new RenderTexture(WidthVerif, HeightVerif, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
			VerifTexture2D = new Texture2D(WidthVerif, HeightVerif, TextureFormat.RGBAHalf, false, true);
		}
		Cam.targetTexture = VerifTexture;
		Cam.SetReplacementShader(VerifShader, string.Empty);
		// The mask, shader and target are restored after the render so normal drawing is
		// unaffected.
		int LastMask = Cam.cullingMask;
		Cam.cullingMask = 1 << VerifLayer;
		Cam.Render();
		if(DebugTex) {
			DebugTex.material.mainTexture = VerifTexture;
		}
		Cam.cullingMask = LastMask;
		Cam.ResetReplacementShader();
		Cam.targetTexture = null;

		if(UpdateStat) {
			RenderTexture.active = VerifTexture;
			VerifTexture2D.ReadPixels(new Rect(0, 0, WidthVerif, HeightVerif), 0, 0);

			Color32[] BufferColors = VerifTexture2D.GetPixels32();
			int GreenCount = 0;
			int CorrectCount = 0;
			// The score is the share of pixels with nonzero green that also have red between 1 and
			// 26.
			foreach(Color32 C in BufferColors) {
				bool Green = false;
				if(C.g > 0) {
					GreenCount++;
					Green = true;
				}
				if(C.r > 0 && C.r < 27) {
					if(Green) {
						CorrectCount++;
					}
				}
			}
			float Percent = CorrectCount * 100.0f / GreenCount;
			Title.text = "Match : " + Mathf.RoundToInt(Percent) + "%";
			// IsFinish makes Victory run only once, though checks continue.
			if(Percent > 99.5f) {
				if(!IsFinish) {
					Victory();
				}
				IsFinish = true;
			}
			RenderTexture.active = null;
		}
	}

	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
			return;
		}
		bool Optimize = false;
		float CamMin = 9.0f/16.0f;
		float CurrentAspect = Screen.height / Mathf.Max(1.0f, Screen.width);
		Cam.orthographicSize = 10.0f * Mathf.Max(1.0f, CurrentAspect / CamMin);

		// Each later cell in the list sits 0.01 further along -z, so moving a cell to the end of
		// the list restacks it.
		float BufZ = 0;
		for(int i = 0; i < AllCells.Count; i++) {
			Cell C = AllCells[i];
			Vector3 P = C.transform.position;
			P.z = BufZ;
			C.transform.position = P;
			BufZ -= 0.01f;
		}

		Vector3 MousePos = Input.mousePosition;
		Vector3 World = Cam.ScreenToWorldPoint(MousePos);
		World.z = -0.9f;
		MouseCursor.position = World - Vector3.forward*0.5f;
		bool Drag = Input.GetMouseButton(0);
		bool DragDown = Input.GetMouseButtonDown(0);
		CutEdge Cut = null;
		// Cut clicks and grabbing are checked only while nothing is being dragged.
		if(!CurrentDrag) {
			Collider2D Hit = Physics2D.OverlapPoint(new Vector2(World.x, World.y));
			if(Hit) {
				Cut = Hit.gameObject.GetComponent<CutEdge>();
				if(DragDown) {
					if(Hit.gameObject.name == "Button") {
						this.NextLevel();
						return;
					}
					if(Hit.gameObject.name == "Reset") {
						this.ResetLevel();
						return;
					}
					if(LastCellHover) {
						LastCellHover.StopHover();
						LastCellHover = null;
					}
					// The cut's up axis, rounded to whole units, sets the push; the owner side
					// moves +Push and the other side -Push.
					Vector3 Push = Cut.transform.up * 1.0f;
					Push.x = Mathf.Round(Push.x);
					Push.y = Mathf.Round(Push.y);
					if(Cut.Owner) {
						Cut.Owner.RemoveEdge(Cut);
					}
					if(Cut.Other) {
						Cut.Other.RemoveEdge(Cut);
					}
					if(Cut.Owner && Cut.Owner.Owner) {
						Cut.Owner.Owner.UpdateLinks();
					}
					// The push happens only when, after relinking, the two sides are no longer in
					// one group.
					if(Cut.Owner && Cut.Other && !Cut.Other.Links.Contains(Cut.Owner)) {
						Cut.Owner.SetVelocity(Push);
						Cut.Other.SetVelocity(-Push);
					}
					if(LastCutHover == Cut) {
						LastCellHover = null;
					}
					Destroy(Cut.gameObject);
				}
			} else {
				Cell TopCell = null;
				// The ray starts 10 units along -z and runs 20 units along +z; the smallest hit
				// distance picks the cell nearest that end, and ties go to the later hit.
				RaycastHit[] Hits = Physics.RaycastAll(World - Vector3.forward * 10.0f, Vector3.forward, 20.0f);
				float ClosestDistance = 1000.0f;
				for(int i = 0; i < Hits.Length; i++) {
					var RayHit = Hits[i];
					if(RayHit.collider) {
						Cell C = RayHit.collider.GetComponent<Cell>();
						if(C) {
							if(RayHit.distance <= ClosestDistance) {
								TopCell = C;
								if(DragDown) {
									CurrentDrag = C;
								}
								ClosestDistance = RayHit.distance;
							}
						}
					}
				}
				if(LastCellHover != TopCell) {
					if(LastCellHover) {
						LastCellHover.StopHover();
					}
					if(TopCell) {
						TopCell.StartHover();
					}
				}
				LastCellHover = TopCell;
				if(CurrentDrag) {
					// Keeps the grab point fixed relative to the pointer for the whole drag.
					DragOffset = CurrentDrag.transform.position - World;
					// Moving the group to the end of the list gives it the most negative z in the
					// next restacking.
					for(int i = 0; i < CurrentDrag.Links.Count; i++) {
						Cell C = CurrentDrag.Links[i];
						if(C) {
							AllCells.Remove(C);
							AllCells.Add(C);
						}
					}
					AllCells.Remove(CurrentDrag);
					AllCells.Add(CurrentDrag);
				}
			}
		}
		if(LastCutHover != Cut) {
			if(LastCutHover) {
				LastCutHover.StopHover();
			}
			if(Cut) {
				Cut.StartHover();
			}
		}
		LastCutHover = Cut;
		if(CurrentDrag) {
			if(Drag) {
				if(!BlockRotation) {
					float Angle = 0;
					if(Input.GetKeyDown(KeyCode.R)) {
						Angle += 90.0f;
					}
					if(Input.GetKeyDown(KeyCode.T)) {
						Angle -= 90.0f;
					}
					if(Mathf.Abs(Angle) > 0.01f) {
						CurrentDrag.RotateLinked(World, Angle);
						var Rot = Quaternion.Euler(0.0f, 0.0f, Angle);
						// The offset is turned with the group, which rotates about the pointer, so
						// the cell stays under the pointer.
						DragOffset = Rot * DragOffset;
					}
				}
				Vector3 Target = World + DragOffset;
				// Flooring keeps dragged cells on whole units, matching the snapping in Block and
				// Goal.
				Target.x = Mathf.Floor(Target.x);
				Target.y = Mathf.Floor(Target.y);
				Vector3 P = Target - CurrentDrag.transform.position;
				P.z = 0;
				CurrentDrag.transform.position += P;
				// Dragging cancels any slide still running on the group.
				CurrentDrag.SetVelocity(Vector3.zero);
				CurrentDrag.MoveLinked(P);
			} else {
				// Releasing ends the drag and rescores at once.
				CurrentDrag = null;
				this.Verification(true);
				Optimize = true;
			}
		}
		// The verification render runs every frame except a release frame, which has already
		// rendered; pixels are counted only on the first frame and on release.
		if(!Optimize || FirstFrame) {
			this.Verification(FirstFrame);
			FirstFrame = false;
		}
	}
}
