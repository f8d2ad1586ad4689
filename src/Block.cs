/*
 * Turns every child mesh of the block into a Cell with a MeshCollider on layer 8, then finds the
 * outline edges of each cell's mesh and matches outline edges that two cells share. Each shared
 * edge becomes a CutEdge sprite laid along it and registered with both cells; then every cell is
 * handed to the DragSystem and each cell's connected group is computed. Edge and TriEdge compare
 * without direction, so A-B equals B-A. Start relies on DragSystem.Instance, which DragSystem sets
 * in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class Block : MonoBehaviour
{
	/// <summary>
	/// A world-space segment from one cell's outline; Other stays null until a matching segment
	/// from another cell is found.
	/// </summary>
	public class Edge : System.IEquatable<Edge>
	{
		public Vector3 Start;
		public Vector3 End;
		public Cell Owner;
		public Cell Other;
		public Edge(Vector3 A, Vector3 B, Cell O)
		{
			this.Start = A;
			this.End = B;
			this.Owner = O;
		}

		public bool Equals(Edge Other)
		{
			if(this.Start == Other.Start && this.End == Other.End) {
				return true;
			}
			if(this.Start == Other.End && this.End == Other.Start) {
				return true;
			}
			return false;
		}
	}

	public class TriEdge : System.IEquatable<TriEdge>
	{
		public int Start;
		public int End;
		public TriEdge(int A, int B)
		{
			this.Start = A;
			this.End = B;
		}

		public bool Equals(TriEdge Other)
		{
			if(this.Start == Other.Start && this.End == Other.End) {
				return true;
			}
			if(this.Start == Other.End && this.End == Other.Start) {
				return true;
			}
			return false;
		}
	}

	public List<Cell> AllCells;
	public List<CutEdge> AllCuts;

	public bool UseStartingVelocity;
	public Vector3 StartingVelocity;
	
	void Start ()
	{
		// Snaps the block to whole units in x and y, the same grid DragSystem floors dragged cells
		// onto.
		transform.position = new Vector3(Mathf.Floor(transform.position.x), Mathf.Floor(transform.position.y), transform.position.z);
		AllCells = new List<Cell>();
		AllCuts = new List<CutEdge>();
		DragSystem DS = DragSystem.Instance;
		foreach(MeshRenderer MR in transform.GetComponentsInChildren<MeshRenderer>()) {
			if(MR) {
				Cell C = MR.gameObject.AddComponent<Cell>();
				MR.gameObject.AddComponent<MeshCollider>();
				MR.gameObject.layer = 8;
				C.Owner = this;
				AllCells.Add(C);
			}
		}
		List<Edge> ActiveEdges = new List<Edge>();
		for(int i = 0; i < AllCells.Count; i++) {
			Cell Current = AllCells[i];
			MeshFilter MF = Current.GetComponent<MeshFilter>();
			if(MF) {
				Mesh M = MF.sharedMesh;
				if(M) {
					List<TriEdge> TriEdges = new List<TriEdge>();
					int[] Tris = M.triangles;
					Vector3[] Vertices = M.vertices;
					// Each triangle adds its three edges by vertex index, so an edge shared by two
					// triangles appears twice in the list.
					for(int s = 0; s < Tris.Length; s += 3) {
						TriEdges.Add(new TriEdge(Tris[s], Tris[s+1]));
						TriEdges.Add(new TriEdge(Tris[s+1], Tris[s+2]));
						TriEdges.Add(new TriEdge(Tris[s+2], Tris[s]));
					}
					for(int t = 0; t < TriEdges.Count; t++) {
						TriEdge Cur = TriEdges[t];
						List<TriEdge> Finds = TriEdges.FindAll(delegate(TriEdge ListEdge) {
							return ListEdge.Equals(Cur);
						});
						// A count of one means only one triangle uses the edge, so it lies on the
						// cell's outline. Example: a quad split into triangles 0-1-2 and 2-3-0
						// lists 2-0 twice, leaving four outline edges. Matching is by index, so
						// separate vertices at the same position count as different edges.
						if(Finds.Count == 1) {
							ActiveEdges.Add(new Edge(MF.transform.TransformPoint(Vertices[Cur.Start]), MF.transform.TransformPoint(Vertices[Cur.End]), Current));
						}
					}
				}
			}
		}
		for(int k = 0; k < ActiveEdges.Count; k++) {
			Edge E = ActiveEdges[k];
			bool Found = false;
			// Only later entries are checked, so each matching pair is handled once, from its
			// earlier edge; if several match, Other takes the owner of the last one.
			for(int i = k + 1; i < ActiveEdges.Count; i++) {
				Edge Other = ActiveEdges[i];
				if(Other.Equals(E)) {
					E.Other = Other.Owner;
					Found = true;
				}
			}
			if(Found) {
				Transform TRcut = Instantiate(DragSystem.Instance.CutPrefab);
				CutEdge CutE = TRcut.gameObject.AddComponent<CutEdge>();
				BoxCollider2D Col = TRcut.gameObject.AddComponent<BoxCollider2D>();
				SpriteRenderer SR = TRcut.GetComponent<SpriteRenderer>();
				if(TRcut && SR && CutE && Col) {
					// Moved 3 units along -z from the start point; the sprite then extends along
					// its local +x toward End.
					TRcut.position = E.Start - Vector3.forward*3.0f;
					Vector3 Dir = E.End - E.Start;
					SR.size = new Vector2(Dir.magnitude, SR.size.y);
					TRcut.localRotation = Quaternion.FromToRotation(Vector3.right, Dir.normalized);
					// The rotation can leave the sprite's forward along +z; a half turn about x
					// flips it so forward.z is never positive.
					if(TRcut.forward.z > 0) {
						TRcut.Rotate(180.0f, 0.0f, 0.0f);
					}
					CutE.Owner = E.Owner;
					CutE.Other = E.Other;
					Col.size = SR.size;
					// The sprite starts at the pivot and runs along +x, so the box is shifted by
					// half its length to cover it.
					Col.offset = new Vector2(SR.size.x * 0.5f, 0.0f);
					AllCuts.Add(CutE);
					TRcut.SetParent(E.Owner.transform);
				}
			}
		}
		for(int i = 0; i < AllCuts.Count; i++) {
			CutEdge C = AllCuts[i];
			if(C) {
				// A cut is linked only when both cells are known; otherwise it is logged and left
				// unlinked.
				if(!C.Owner || !C.Other) {
					Debug.LogError("Missing owner or other");
				} else {
					C.Owner.LinkCut(C);
					C.Other.LinkCut(C);
				}
			}
		}
		for(int i = 0; i < AllCells.Count; i++) {
			Cell C = AllCells[i];
			DS.AllCells.Add(C);
		}
		// Links are computed only after every cut has been registered with both of its cells.
		UpdateLinks();
		if(UseStartingVelocity && AllCells.Count > 0) {
			AllCells[0].SetVelocity(StartingVelocity);
		}
	}
	public void UpdateLinks()
	{
		for(int i = 0; i < AllCells.Count; i++) {
			Cell C = AllCells[i];
			if(C) {
				C.UpdateLinks();
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
