/*
 * Initialises global state, applies the saved background, shows only the current project's menu,
 * and starts a game by storing the rules name in cGlobal and loading the Game scene after a
 * one-second fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cMainMenu : MonoBehaviour {
	
	public GameObject m_fade;

	public GameObject[] m_buttonsSets;
	public GameObject[] m_mainMenus;

	int m_curButtonSet;

	void Start() {
		cGlobal.init();
		
		cButtonExtended.m_numTimesBlurActivated = 0;
					
		GameObject.FindGameObjectWithTag("TableBackground").GetComponent<UISprite>().spriteName = "Back"+cGlobal.m_backgroundIndex;

		foreach (GameObject mainMenu in m_mainMenus) {
			mainMenu.SetActive(false);
		}
		
		m_mainMenus[(int)cGlobal.m_project].SetActive(true);

		switchButtonSet(0);		
	}
	
	IEnumerator onStartGame(string gameName){

		m_fade.SetActive(true);
		yield return new WaitForSeconds(1.0F);

		cGlobal.m_rulesFilename = gameName;
		Application.LoadLevel("Game");
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	/// <summary>
	/// Only the set at the given index stays active; an index outside the array leaves every set
	/// inactive.
	/// </summary>
	void switchButtonSet(int set) {
		m_curButtonSet = set;
		for (int i=0;i<m_buttonsSets.Length;i++){
			if (i == m_curButtonSet) {
				m_buttonsSets[i].SetActive(true);
			} else {
				m_buttonsSets[i].SetActive(false);
			}
		}
	}
}
