using UnityEngine;
using System.IO;

/// <summary>
/// Lives through level loads: F12 saves a screenshot under a new numbered name.
/// </summary>
public class cScreenshotMaker : MonoBehaviour {

	void Start() {
		DontDestroyOnLoad(gameObject);
	}

	void Update() {
		if (!Input.GetKeyDown(KeyCode.F12)) return;

		int n = 1;
		while (File.Exists(getFilename(n))) n++;
		Application.CaptureScreenshot(getFilename(n));
		Debug.Log("screenshot " + getFilename(n));
	}

	string getFilename(int n) {
		return Application.persistentDataPath + "/screenshot" + n + ".png";
	}
}
