/*
 * Snaps the goal to whole units in x and y, puts each child mesh on layer 8, and places each child
 * on the grid 2 units further along z than the goal.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
	void Start () {
		transform.position = new Vector3(Mathf.Floor(transform.position.x), Mathf.Floor(transform.position.y), transform.position.z);
		foreach(MeshRenderer MR in transform.GetComponentsInChildren<MeshRenderer>()) {
			if(MR) {
				MR.gameObject.layer = 8;
				MR.transform.position = new Vector3(Mathf.Floor(MR.transform.position.x), Mathf.Floor(MR.transform.position.y), transform.position.z + 2.0f);
			}
		}
	}
	
	void Update () {
	}
}
