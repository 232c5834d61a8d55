/*
 * Slides a banner between local y 20 and -70 at 100 units per second in the direction held by
 * m_dir. When it has been stopped at one end for two seconds, it rises from the bottom, or it
 * swaps its message and descends from the top. Each m_text entry is label text and a URL joined by
 * '#'. onBanner opens the URL and raises the banner, while onClose only raises it.
 */
using UnityEngine;

public class cFloatingAdds : MonoBehaviour 
{
	public  UILabel m_label;
	private float m_top = 20;
	private float m_bottom = -70;
	private float m_timeMode;
	private float m_dir;
	private string[] m_text = {
		"Farm Games Free. Click Here!#www.portal.example",
		"Match 3 Games Free. Click Here!#www.portal.example",
		"Hidden Objects Free. Click Here!#www.portal.example",
		"Farm Games Free. Click Here!#www.portal.example",
		"Cards Games Free. Click Here!#www.portal.example",
	};
	private int m_curIndex = 0;
	void Start () 
	{
		m_dir = 0;
		m_timeMode = 0;

		Vector3 pos = transform.localPosition;
		pos.y = m_top;
		transform.localPosition = pos;

		setRandomMessage();
	}
	void Update () 
	{
		if(cGlobal.m_isMacVersion) return;


		m_timeMode+=Time.deltaTime;


		// The 90-unit trip between the two ends takes about 0.9 seconds.
		transform.localPosition += new Vector3(0, m_dir*Time.deltaTime*100, 0);

		if(m_dir == 0)
		{
			// Exact equality works here because stop snaps y onto m_top or m_bottom.
			if(transform.localPosition.y == m_bottom)
			{
				if(m_timeMode >= 2)
				{
					goUp();
				}
			}
			else if(transform.localPosition.y == m_top)
			{
				if(m_timeMode >= 2)
				{
					setRandomMessage();
					goDown();
				}
			}
		}
		else if(m_dir == 1)
		{
			if(transform.localPosition.y >= m_top)
			{
				stop(m_top);
			}

		}
		else if(m_dir == -1)
		{
			if(transform.localPosition.y <= m_bottom)
			{
				stop(m_bottom);
			}
		}
		
	}
	void onBanner()
	{
		string[] tmp = m_text[m_curIndex].Split("#"[0]);
		Application.OpenURL(tmp[1]);
		goUp();
	}
	void onClose()
	{
		goUp();
	}
	void goDown()
	{
		m_dir = -1;
		m_timeMode = 0;
	}
	void goUp()
	{
		m_dir = 1;
		m_timeMode = 0;
	}
	void stop(float pos)
	{
		m_dir = 0;
		m_timeMode = 0;
		Vector3 p = transform.localPosition;
		p.y = pos;
		transform.localPosition = p;
	}
	void setRandomMessage()
	{
		int oldIndex = m_curIndex;
		// Rerolls until the index differs from the current one, so the same message never shows
		// twice in a row.
		while(oldIndex == m_curIndex)
		{
			m_curIndex = Random.Range(0, m_text.Length);
		}
		m_label.text = m_text[m_curIndex].Split("#"[0])[0];
	}
}
