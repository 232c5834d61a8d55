/*
 * Shows a popup ad on a cycle. After 300 seconds in eTop it activates the Animator on the first
 * child, plays "Open" and shows a different random message, and after 15 seconds in eBottom it
 * plays "Close". onClick closes the popup early, restarts the 300-second wait and opens the
 * current message's link. Start finds the Animator and the Button/Label UILabel under child 0,
 * then builds four messages that all share one link chosen by project.
 */
using UnityEngine;
using System.Collections.Generic;


public class cFloatingAdds2 : MonoBehaviour 
{
	private enum eADDMODE
	{
		eTop,
		eBottom
	}

	private float m_timeWaitAtTop = 300;
	private float m_timeWaitAtBottom = 15;

	private eADDMODE m_mode;
	private float m_time;
	private Animator m_anim;
	private UILabel m_label;

	private class cTextAndLink
	{
		public string m_text;
		public string m_link;
	}
	private List<cTextAndLink> m_messages;
	private int m_curMessageIndex;

	void Start () 
	{
		m_anim = transform.GetChild(0).GetComponent<Animator>();
		m_label = transform.GetChild(0).FindChild("Button").FindChild("Label").GetComponent<UILabel>();
		Debug.Log(transform.GetChild(0).name);
		// eTop times the hidden wait, and eBottom times how long the popup is shown.
		m_mode = eADDMODE.eTop;
		m_time = 0;

		setupMessages();
	}
	void Update () 
	{
		if(cGlobal.m_isMacVersion) return;

		m_time+=Time.deltaTime;

		if(m_mode == eADDMODE.eTop && m_time >= m_timeWaitAtTop)
		{
			m_time = 0;
			m_mode = eADDMODE.eBottom;
			if(m_anim != null)
			{
				m_anim.gameObject.SetActive(true);
				m_anim.Play("Open");
			}

			// random message
			pickRandomMessage();
		}
		else if(m_mode == eADDMODE.eBottom && m_time >= m_timeWaitAtBottom)
		{
			m_time = 0;
			m_mode = eADDMODE.eTop;
			if(m_anim != null)
			{
				m_anim.Play("Close");
			}
		}
	}

	void onClick()
	{
		m_time = 0;
		m_mode = eADDMODE.eTop;
		if(m_anim != null)
		{
			m_anim.Play("Close");
		}
		Application.OpenURL(m_messages[m_curMessageIndex].m_link);
	}

	void pickRandomMessage()
	{
		// m_curMessageIndex starts at 0, so the first message shown is never the first entry.
		int oldIndex = m_curMessageIndex;
		while(oldIndex == m_curMessageIndex)
		{
			m_curMessageIndex = Random.Range(0, m_messages.Count);
		}
		m_label.text = m_messages[m_curMessageIndex].m_text;
	}

	void setupMessages()
	{
		string addslnk = "lucky-spider-solitaire";
		// Spider is the default, and only the pyramid project gets the pyramid link.
		if(cGlobal.m_project == cEnums.ePROJECT.ePYRAMID)
			addslnk = "lucky-pyramid-solitaire";
		
		m_messages = new List<cTextAndLink>();

		cTextAndLink text = new cTextAndLink();
		text.m_text = "Farm Games Free.";
		text.m_link = "www.hub.example/stats/ingame/cards/"+addslnk;
		m_messages.Add(text);

		text = new cTextAndLink();
		text.m_text = "Match 3 Games Free.";
		text.m_link = "www.hub.example/stats/ingame/cards/"+addslnk;
		m_messages.Add(text);

		text = new cTextAndLink();
		text.m_text = "Hidden Objects Free.";
		text.m_link = "www.hub.example/stats/ingame/cards/"+addslnk;
		m_messages.Add(text);

		text = new cTextAndLink();
		text.m_text = "Cards Games Free.";
		text.m_link = "www.hub.example/stats/ingame/cards/"+addslnk;
		m_messages.Add(text);
	}
}
