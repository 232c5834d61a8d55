using UnityEngine;

/// <summary>
/// Lives through level loads: Escape quits, and quitting saves the settings and sends the play time.
/// </summary>
public class cQuitListener : MonoBehaviour {

	void Start() {
		DontDestroyOnLoad(gameObject);
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
	}

	void OnApplicationQuit() {
		cGlobal.shutdown();
	}
}
