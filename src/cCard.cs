using UnityEngine;

/// <summary>
/// One card: its rank, suit and face, the pile it lies in, and its view on the game field.
/// </summary>
public class cCard {

	public cEnums.eCARD type;
	public cEnums.eSUIT suit;

	public int m_indexInRoot;
	public cCardRoots myRoot;
	public bool m_isCollisionOn = true;

	public GameObject m_view;

	private bool m_isOpen = false;
	private Vector3 m_pos;

	public cCard(cEnums.eCARD t, cEnums.eSUIT s) {
		type = t;
		suit = s;
	}

	public string name {
		get { return type + " " + suit; }
	}

	/// <summary>
	/// Turns the shown face at once.
	/// </summary>
	public bool isOpen {
		get { return m_isOpen; }
		set {
			m_isOpen = value;
			if (m_view != null) render(m_view.activeSelf);
		}
	}

	/// <summary>
	/// The view's local position on the game field.
	/// </summary>
	public Vector3 cardPos {
		get { return m_pos; }
		set {
			m_pos = value;
			if (m_view != null) m_view.transform.localPosition = m_pos;
		}
	}

	/// <summary>
	/// A card higher in a pile, and a pile drawn over another, gets a higher depth; held cards are drawn above all.
	/// </summary>
	public int getDepth() {
		int depth = 10 + myRoot.m_rootIndex * 50 + m_indexInRoot;
		if (myRoot.m_rootType == cEnums.eROOT_TYPE.HAND) depth += 5000;
		return depth;
	}

	/// <summary>
	/// The z that goes with a depth: a higher depth is nearer the camera, so a click hits the card that is seen on top.
	/// </summary>
	public static float depthToZ(int depth) {
		return -depth * 0.1f;
	}

	public void render(bool show) {
		if (m_view == null) {
			m_view = Object.Instantiate(Resources.Load("Card")) as GameObject;
			m_view.name = name;
			m_view.transform.parent = GameObject.Find("Code").GetComponent<cGame>().m_gameField;
			m_view.transform.localScale = Vector3.one;
			m_view.AddComponent<cCardView>().card = this;
		}

		m_view.SetActive(show);

		int depth = getDepth();
		m_pos.z = depthToZ(depth);
		m_view.transform.localPosition = m_pos;

		UISprite sprite = m_view.transform.FindChild("b0").GetComponent<UISprite>();
		sprite.spriteName = m_isOpen ? cCardView.getCardSpriteName(type, suit) : cCardView.getCardBackSpriteName();
		sprite.depth = depth;

		m_view.GetComponent<BoxCollider>().enabled = m_isCollisionOn;
	}

	public void highlight(bool on, Color c) {
		if (m_view == null) return;
		m_view.transform.FindChild("b0").GetComponent<UISprite>().color = on ? c : Color.white;
	}
}
