using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pile of cards (deck, waste, hand, foundation, tableau or free cell) and the moves between piles.
/// </summary>
public class cCardRoots {

	public cEnums.eROOT_TYPE m_rootType;
	public Vector3 m_pos;
	public List<cCard> m_cards = new List<cCard>();
	public int m_rootIndex;
	public int m_numOpenCardsOnTableau;
	public int m_numCloseCardsOnTableau;
	public List<int> m_tableauLockedBy;		// tableaus that must be emptied before this one can be played (pyramid rows)

	public cCardRoots() {
		m_tableauLockedBy = new List<int>();
	}

	/// <summary>
	/// A tableau fans its cards downward, closed ones less than open ones; the other roots stack them.
	/// </summary>
	private Vector3 getPosAfter(List<bool> faces) {
		Vector3 pos = m_pos;
		if (m_rootType != cEnums.eROOT_TYPE.TABLEAU) return pos;

		foreach (bool open in faces) {
			if (open) {
				pos += new Vector3(cGame.m_gameData.m_shiftCardsOnTableauByX, -cGame.m_gameData.m_shiftCardsOnTableauByY, 0);
			} else {
				pos += new Vector3(0, -cGlobal.m_shiftByCloseCards, 0);
			}
		}
		return pos;
	}

	/// <summary>
	/// The faces of the cards in the root, then, if asked, of the cards queued to fly to it.
	/// </summary>
	private List<bool> getFaces(bool withQueued) {
		List<bool> faces = new List<bool>();
		foreach (cCard c in m_cards) faces.Add(c.isOpen);
		if (!withQueued) return faces;

		foreach (cFlyingCard f in cGame.m_flyingCards) {
			if (f.m_targetRoot == this) faces.Add(f.m_endOpen);
		}
		return faces;
	}

	/// <summary>
	/// Cards queued to fly out of this root still lie in it until their flight starts.
	/// </summary>
	private int getNumQueuedFromHere() {
		int n = 0;
		foreach (cFlyingCard f in cGame.m_flyingCards) {
			if (f.m_sourceRoot == this) n++;
		}
		return n;
	}

	public void addCard(cCard card) {
		card.myRoot = this;
		card.m_indexInRoot = m_cards.Count;
		// held cards must not catch the release: it has to hit what lies under them
		card.m_isCollisionOn = m_rootType != cEnums.eROOT_TYPE.HAND;

		if (m_rootType != cEnums.eROOT_TYPE.HAND) card.cardPos = getPosAfter(getFaces(false));

		m_cards.Add(card);
	}

	public void removeCard(cCard card) {
		m_cards.Remove(card);
		for (int i = 0; i < m_cards.Count; i++) {
			m_cards[i].m_indexInRoot = i;
		}
		if (card.m_view != null) card.m_view.SetActive(false);
		card.highlight(false, Color.white);
	}

	public bool isTableauLocked() {
		foreach (int index in m_tableauLockedBy) {
			if (cGame.m_gameData.m_tableaus[index].m_cards.Count > 0) return true;
		}
		return false;
	}

	public static cCardRoots copyRoot(cCardRoots root) {
		cCardRoots copy = new cCardRoots();
		copy.m_rootType = root.m_rootType;
		copy.m_rootIndex = root.m_rootIndex;
		copy.m_pos = root.m_pos;
		copy.m_cards = new List<cCard>(root.m_cards);
		return copy;
	}

	/// <summary>
	/// Queues the flight of a card to the place it will get in target. With a source the card stays there until its flight starts.
	/// </summary>
	public static void queueFlight(cCard card, cCardRoots source, cCardRoots target, bool endOpen) {
		int depth = 4000 + cGame.m_flyingCards.Count;

		Vector3 start = card.cardPos;
		start.z = cCard.depthToZ(depth);
		Vector3 end = target.getPosAfter(target.getFaces(true));
		end.z = start.z;

		cFlyingCard flyingCard = new cFlyingCard();
		flyingCard.set(card, start, end, target, card.isOpen, endOpen, depth);
		flyingCard.m_sourceRoot = source;
		cGame.m_flyingCards.Add(flyingCard);
	}

	/// <summary>
	/// Moves the top n cards. FOWARD keeps their order, BACKWARD takes them one by one from the top.
	/// They end open, but closed in the deck.
	/// </summary>
	public static cAction moveCardsFromTo(cCardRoots from, cCardRoots to, cEnums.eCARD_MOVE_DIR dir, int n, cUndoManager undoManager, cEnums.eFLYING_CARD_MODE mode = cEnums.eFLYING_CARD_MODE.NONE) {
		int top = from.m_cards.Count - from.getNumQueuedFromHere();
		if (n > top) n = top;

		List<cCard> cards = from.m_cards.GetRange(top - n, n);
		cAction action = new cAction(from, to, cards);
		if (undoManager != null) undoManager.addAction(action);

		if (dir == cEnums.eCARD_MOVE_DIR.BACKWARD) cards.Reverse();

		bool endOpen = to.m_rootType != cEnums.eROOT_TYPE.DESK;

		foreach (cCard card in cards) {
			if (mode == cEnums.eFLYING_CARD_MODE.NONE) {
				from.removeCard(card);
				card.isOpen = endOpen;
				to.addCard(card);
				card.render(true);
			} else if (mode == cEnums.eFLYING_CARD_MODE.ONE_BY_ONE) {
				queueFlight(card, from, to, endOpen);
			} else {
				from.removeCard(card);
				queueFlight(card, null, to, endOpen);
			}
		}
		return action;
	}

	/// <summary>
	/// Deals from the top of source round by round: fromIndex[i] closed cards, then num[i] open ones to targets[i].
	/// </summary>
	public static List<cAction> moveCardsFromOneSourceToManyTargets(cCardRoots source, List<cCardRoots> targets, int[] fromIndex, int[] num, cUndoManager undoManager) {
		List<List<cCard>> dealt = new List<List<cCard>>();
		int rounds = 0;
		for (int i = 0; i < targets.Count; i++) {
			dealt.Add(new List<cCard>());
			if (fromIndex[i] + num[i] > rounds) rounds = fromIndex[i] + num[i];
		}

		int next = source.m_cards.Count - source.getNumQueuedFromHere() - 1;
		for (int round = 0; round < rounds; round++) {
			for (int i = 0; i < targets.Count && next >= 0; i++) {
				if (round >= fromIndex[i] + num[i]) continue;

				cCard card = source.m_cards[next--];
				dealt[i].Insert(0, card);
				queueFlight(card, source, targets[i], round >= fromIndex[i]);
			}
		}

		List<cAction> actions = new List<cAction>();
		for (int i = 0; i < targets.Count; i++) {
			cAction action = new cAction(source, targets[i], dealt[i]);
			actions.Add(action);

			if (undoManager == null) continue;
			if (i == 0) {
				undoManager.addAction(action);
			} else {
				undoManager.addActionToLastGroup(action);
			}
		}
		return actions;
	}
}
