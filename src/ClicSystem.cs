/*
 * Runs a menu scene. Escape quits, the camera is sized and the cursor follows the pointer as in
 * DragSystem, and clicking an object named "Button" either quits or loads the next scene in build
 * order, depending on ClicIsQuit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClicSystem : MonoBehaviour {
	public Transform MouseCursor;
	public bool ClicIsQuit;

	private Camera Cam;
	
	void Start () {
		Cam = FindObjectOfType<Camera>();
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
			return;
		}
		float CamMin = 9.0f / 16.0f;
		// The half-height stays 10 unless the screen is taller than 16:9 wide. Example: a
		// 1080x1920 portrait screen gives 1.78/0.5625, for a size of about 31.6.
		float CurrentAspect = Screen.height / Mathf.Max(1.0f, Screen.width);
		Cam.orthographicSize = 10.0f * Mathf.Max(1.0f, CurrentAspect / CamMin);
		Vector3 MousePos = Input.mousePosition;
		Vector3 World = Cam.ScreenToWorldPoint(MousePos);
		World.z = -0.9f;
		MouseCursor.position = World - Vector3.forward*0.5f;
		bool DragDown = Input.GetMouseButtonDown(0);
		Collider2D Hit = Physics2D.OverlapPoint(new Vector2(World.x, World.y));
		if(Hit) {
			if(DragDown) {
				if(Hit.gameObject.name == "Button") {
					if(ClicIsQuit) Application.Quit();
					else SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
					return;
				}
			}
		}
	}
}
