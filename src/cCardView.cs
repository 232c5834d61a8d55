using UnityEngine;

/// <summary>
/// The view of one card: lets a click find its card, and names the atlas sprites.
/// </summary>
public class cCardView : MonoBehaviour {

	public cCard card;

	public static string getCardSpriteName(cEnums.eCARD type, cEnums.eSUIT suit) {
		return "Card" + cGlobal.m_cardsSetIndex + "_" + suit + "_" + type;
	}

	public static string getCardBackSpriteName() {
		return "CardBack" + cGlobal.m_cardsBackIndex;
	}
}
