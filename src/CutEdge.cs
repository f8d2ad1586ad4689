/*
 * A cut line between the Owner and Other cells. It starts hidden, is shown by its owning cell's
 * hover and turns dark red while pointed at.
 */
using UnityEngine;

public class CutEdge : MonoBehaviour
{
	public Cell Owner;
	public Cell Other;

	static Color HoverColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
	static Color OutColor = new Color(0.0f, 0.0f, 1.0f, 0.8f);

	private SpriteRenderer SR;

	void Start ()
	{
		SR = GetComponent<SpriteRenderer>();
		StopHover();
		// Stays inactive until Cell.ActiveCuts enables it.
		gameObject.SetActive(false);
	}

	public void StartHover()
	{
		SR.color = new Color(0.5f, 0.0f, 0.0f);
	}

	public void StopHover()
	{
		SR.color = OutColor;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
