/*
 * A piece of a Block. Edges holds the cuts still joining it to neighbours; UpdateLinks walks those
 * cuts depth first and stores every cell reachable through them in Links, so hover colour, cut
 * visibility, rotation and velocity reach the whole connected group. After a cut is removed,
 * UpdateLinks must run again before the group splits. A velocity set through SetVelocity slides
 * the cell over about a quarter second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cell : MonoBehaviour
{
	public Block Owner;

	public List<Cell> Links;
	public List<CutEdge> Edges;

	static Color HoverColor = new Color(0.7f, 0.7f, 1.0f, 1.0f);
	static Color OutColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	private float CutMotion = 0;
	private Vector3 Velocity = new Vector3();
	private MeshRenderer MR;

	void Start ()
	{
		if(Edges == null) {
			Edges = new List<CutEdge>();
		}
		MR = GetComponent<MeshRenderer>();
		MR.material.color = OutColor;
	}

	public void UpdateLinks()
	{
		if(Links == null) {
			Links = new List<Cell>();
		}
		Links.Clear();
		List<Cell> Visited = new List<Cell>();
		Stack<Cell> Stack = new Stack<Cell>();
		Stack.Push(this);
		while(Stack.Count > 0) {
			Cell Current = Stack.Pop();
			if(Current) {
				Visited.Add(Current);
				for(int i = 0; i < Current.Edges.Count; i++) {
					CutEdge Edge = Current.Edges[i];
					// Both ends are pushed because the current cell may be either the Owner or the
					// Other of the cut.
					if(!Visited.Contains(Edge.Owner) && !Stack.Contains(Edge.Owner)) {
						Stack.Push(Edge.Owner);
					}
					if(!Visited.Contains(Edge.Other) && !Stack.Contains(Edge.Other)) {
						Stack.Push(Edge.Other);
					}
				}
				// Links never contains the cell itself.
				if(Current != this) {
					Links.Add(Current);
				}
			}
		}
	}

	public void LinkCut(CutEdge Cut)
	{
		if(Edges == null) {
			Edges = new List<CutEdge>();
		}
		Edges.Add(Cut);
	}

	public void RemoveEdge(CutEdge Cut)
	{
		Edges.Remove(Cut);
	}

	public void MoveCuts(Vector3 Offset)
	{
	}

	public void MoveLinked(Vector3 Offset)
	{
		// Only linked cells are moved here; the caller moves this cell itself.
		for(int i = 0; i < Links.Count; i++) {
			Cell C = Links[i];
			if(C) {
				C.transform.position += Offset;
				C.MoveCuts(Offset);
			}
		}
		MoveCuts(Offset);
	}

	public void RotateLinked(Vector3 Center, float Angle)
	{
		transform.RotateAround(Center, Vector3.forward, Angle);
		for(int i = 0; i < Links.Count; i++) {
			Cell C = Links[i];
			if(C) {
				C.transform.RotateAround(Center, Vector3.forward, Angle);
			}
		}
	}

	public void ActiveCuts(bool Active)
	{
		for(int i = 0; i < Edges.Count; i++) {
			CutEdge C = Edges[i];
			if(C) {
				// Each cut sits in two cells' lists, but only its owner toggles it.
				if(C.Owner == this) {
					C.gameObject.SetActive(Active);
				}
			}
		}
	}

	public void StartHover()
	{
		MR.material.color = HoverColor;
		ActiveCuts(true);
		for(int i = 0; i < Links.Count; i++) {
			Cell C = Links[i];
			if(C) {
				C.MR.material.color = HoverColor;
				C.ActiveCuts(true);
			}
		}
	}

	public void StopHover()
	{
		MR.material.color = OutColor;
		ActiveCuts(false);
		for(int i = 0; i < Links.Count; i++) {
			Cell C = Links[i];
			if(C) {
				C.MR.material.color = OutColor;
				C.ActiveCuts(false);
			}
		}
	}

	public void SetVelocity(Vector3 Vel)
	{
		// Speeds of 0.01 or less stop the slide instead of starting one.
		if(Vel.magnitude > 0.01) {
			CutMotion = 1;
		} else {
			CutMotion = 0;
		}
		Velocity = Vel;
		for(int i = 0; i < Links.Count; i++) {
			Cell C = Links[i];
			if(C) {
				C.Velocity = Vel;
				C.CutMotion = CutMotion;
			}
		}
	}
	void Update ()
	{
		// CutMotion falls from 1 by deltaTime/0.25 each frame, and the Min term removes the
		// overshoot on the last step, so the cell moves exactly Velocity in total. Example:
		// deltaTime 0.1 gives steps of 0.4 and 0.4, then CutMotion reaches -0.2, making the last
		// step 0.2.
		if(CutMotion > 0.001) {
			float MotionTime = 0.25f;
			CutMotion -= Time.deltaTime / MotionTime;
			Vector3 Off = Velocity * (Time.deltaTime / MotionTime + Mathf.Min(0, CutMotion));
			transform.position += Off;
			MoveCuts(Off);
		}
	}
}
