/*
 * Swings the sprite colour between HighColor and LowColor by mapping a sine into 0..1. The period
 * is 2π/Speed seconds, about 3.1 seconds at the default of 2.
 */
using UnityEngine;

public class WavingColor : MonoBehaviour
{
	public Color HighColor = Color.white;
	public Color LowColor = Color.red;
	public float Speed = 2;

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		SpriteRenderer Light = GetComponent<SpriteRenderer>();
		if(Light) {
			Light.color = Color.Lerp(HighColor, LowColor, Mathf.Sin(Time.timeSinceLevelLoad * Speed) * 0.5f + 0.5f);
		}
	}
}
