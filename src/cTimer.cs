using UnityEngine;

/// <summary>
/// The game timer of the object tagged GameTimer; shown on the object's label.
/// </summary>
public class cTimer : MonoBehaviour {

	public bool m_isPaused = true;		// cGame unpauses it when the deal ends
	public float curTime = 0;

	void Update() {
		if (!m_isPaused) curTime += Time.deltaTime;

		UILabel label = GetComponent<UILabel>();
		if (label != null) label.text = getTimeString(curTime);
	}

	/// <summary>
	/// Minutes and seconds: 125 gives "02:05".
	/// </summary>
	public static string getTimeString(float seconds) {
		int s = (int)seconds;
		return (s / 60).ToString("00") + ":" + (s % 60).ToString("00");
	}
}
