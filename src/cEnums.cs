/// <summary>
/// Enums shared by the game, the rules and the rules files (which name their values).
/// </summary>
public class cEnums {

	public enum ePROJECT { eSPIDER, ePYRAMID }		// cMainMenu indexes its menus by these values

	public enum eGAME_MODE { eSTART_DEAL, eGAME, eGAME_DONE, eGAME_SELECT_TYPE }

	public enum eROOT_TYPE { DESK, DESK2, HAND, FOUNDATION, TABLEAU, FREE_CELL }

	public enum eCARD { ACE = 1, TWO, THREE, FOUR, FIVE, SIX, SEVEN, EIGHT, NINE, TEN, JACK, QUEEN, KING }

	public enum eSUIT { HEARTS, SPADES, DIAMONDS, CLUBS }

	public enum eCARD_MOVE_DIR { FOWARD, BACKWARD }

	public enum eFLYING_CARD_MODE { NONE, ONE_BY_ONE, ALL }

	public enum eBUILD_ORDER { eBUILD_ORDER_UP, eBUILD_ORDER_DOWN }

	public enum eSUIT_ORDER { eSUIT_ORDER_ANY, eSUIT_ORDER_SAME }

	public enum eFILL_FREE_TABLEAU_RULES { eFILL_FREE_TABLEAU_RULES_BASE_CARD, eFILL_FREE_TABLEAU_RULES_ANY_CARD }

	public enum eTAKE_RULES { eTAKE_RULES_TABLEAU, eTAKE_RULES_FOUNDATION }

	public enum eSPECIAL_RULES { NONE, PAIRS_13, PAIRS_14 }		// pairing games: the ranks of a removed set add up to 13 or 14
}
