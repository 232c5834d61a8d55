/*
 * Moves one card from m_start to m_end under the game field, flipping it on the way when its start
 * and end open states differ, then hands it to a target root. set fills the fields and shows the
 * face or the back sprite according to startOpen. Update moves the card linearly by m_t. When m_t
 * reaches 1, Update adds the card to m_targetRoot, sets its open state, renders it and destroys
 * itself.
 */
using UnityEngine;

public class cFlyingCard : MonoBehaviour {

	public cCard m_card;
	public Vector3 m_start;
	public Vector3 m_end;
	public bool m_startOpen;
	public bool m_endOpen;
	public cCardRoots m_targetRoot;
	public cCardRoots m_sourceRoot;
	public int m_depth;
	private float m_t;
	private float m_speed;
	private bool m_isFlip;
	
	public void set(cCard card, Vector3 start, Vector3 end, cCardRoots root, bool startOpen, bool endOpen, int depth)
	{
		m_card = card;
		m_start = start;
		m_end = end;
		m_targetRoot = root;
		m_startOpen = startOpen;
		m_endOpen = endOpen;
		m_depth = depth;

		try{
		
		transform.parent = GameObject.Find("Code").GetComponent<cGame>().m_gameField.transform;
		transform.localPosition = m_start;
		transform.localScale = Vector3.one;

		transform.GetComponent<BoxCollider>().enabled = m_card.m_isCollisionOn;
		transform.FindChild("b0").GetComponent<UISprite>().depth = m_depth;

		if(m_startOpen)
		{
			transform.FindChild("b0").GetComponent<UISprite>().spriteName = cCardView.getCardSpriteName(m_card.type, m_card.suit);
		}
		else
		{
			transform.FindChild("b0").GetComponent<UISprite>().spriteName =  cCardView.getCardBackSpriteName();
		}

		m_speed = cGlobal.m_flyCardSpeed;

		}catch{}
	}

	void Update () {

			// m_speed counts trips per second, so a speed of 2 ends the flight in 0.5 seconds.
			m_t += Time.deltaTime*m_speed;
			
			if(m_t >=1)
			{
				// Clamping to exactly 1 lets the equality check at the end match.
				m_t= 1;
			}
			
			Vector3 pos = m_start + m_t*(m_end-m_start);
			transform.localPosition = pos;
			
			if(m_startOpen != m_endOpen)
			{
				float degree = m_t*180;
				if(m_isFlip)
				{
					// After the sprite swap the angle runs from -90 back to 0, so the card ends
					// unrotated instead of at 180 degrees.
					degree -= 180;
				}
				transform.localEulerAngles = new Vector3(0, degree, 0);
				
				if(degree >=90 && !m_isFlip)
				{
					if(m_endOpen)
					{
						transform.FindChild("b0").GetComponent<UISprite>().spriteName = cCardView.getCardSpriteName(m_card.type, m_card.suit);
					}
					else
					{
						transform.FindChild("b0").GetComponent<UISprite>().spriteName =  cCardView.getCardBackSpriteName();
					}
					
					m_isFlip = true;
				}
			}
			
			if(m_t == 1)
			{
				m_targetRoot.addCard(m_card);
				m_card.isOpen = m_endOpen;
				m_card.render(true);
				Destroy(gameObject);
			}
	}
}
