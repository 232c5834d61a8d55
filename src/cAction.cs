using System.Collections.Generic;

/// <summary>
/// One recorded move: the cards in their source order with their faces, and the face of the source card that the move exposed.
/// </summary>
public class cAction {

	public cCardRoots m_source;
	public cCardRoots m_target;
	public List<cCard> m_cards;
	public List<bool> m_isOpen;

	private cCard m_exposedCard;
	private bool m_isExposedCardOpen;

	public cAction(cCardRoots source, cCardRoots target, List<cCard> cards) {
		m_source = source;
		m_target = target;
		m_cards = new List<cCard>(cards);
		m_isOpen = new List<bool>();

		foreach (cCard c in cards) m_isOpen.Add(c.isOpen);

		// the move may open the card under it; undo closes it again
		if (cards.Count > 0 && cards[0].m_indexInRoot > 0) {
			m_exposedCard = source.m_cards[cards[0].m_indexInRoot - 1];
			m_isExposedCardOpen = m_exposedCard.isOpen;
		}
	}

	/// <summary>
	/// Puts every card back in the source in order with its face: at once (NONE) or flying (ALL).
	/// </summary>
	public void undo(cEnums.eFLYING_CARD_MODE mode) {
		foreach (cCard c in m_cards) m_target.removeCard(c);

		if (m_exposedCard != null) m_exposedCard.isOpen = m_isExposedCardOpen;

		for (int i = 0; i < m_cards.Count; i++) {
			if (mode == cEnums.eFLYING_CARD_MODE.NONE) {
				m_cards[i].isOpen = m_isOpen[i];
				m_source.addCard(m_cards[i]);
				m_cards[i].render(true);
			} else {
				cCardRoots.queueFlight(m_cards[i], null, m_source, m_isOpen[i]);
			}
		}
	}
}
