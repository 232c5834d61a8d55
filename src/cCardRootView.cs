using UnityEngine;

/// <summary>
/// The view of a pile's place: lets a click on an empty place find its root.
/// </summary>
public class cCardRootView : MonoBehaviour {

	public cCardRoots m_root;

	void Start() {
		transform.localPosition = m_root.m_pos;
		transform.localScale = Vector3.one;
	}
}
