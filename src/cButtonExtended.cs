using UnityEngine;

/// <summary>
/// Button counters shared by the scenes.
/// </summary>
public class cButtonExtended : MonoBehaviour {

	public static int m_numTimesBlurActivated = 0;
}
