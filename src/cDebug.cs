/// <summary>
/// Debug switches.
/// </summary>
public class cDebug {

	public static bool m_isShuffleDeck = true;		// false deals the deck in its made order
}
