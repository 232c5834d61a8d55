using UnityEngine;

/// <summary>
/// After a wait, when no card flies, shows the no-more-moves window if no move is left; then removes itself.
/// </summary>
public class cNoMoreMoviesChecker_PyramidlikeOnly : MonoBehaviour {

	public GameObject m_window;
	public float m_waitTime = 1.5f;

	void Update() {
		m_waitTime -= Time.deltaTime;
		if (m_waitTime > 0 || cGame.m_flyingCards.Count > 0) return;

		if (cGame.m_mode == cEnums.eGAME_MODE.eGAME && cGame.m_gameData.isNoMoreMoves() == 0) {
			m_window.SetActive(true);
		}
		Destroy(this);
	}
}
