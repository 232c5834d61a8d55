// Stand-in for the NGUI widgets: a widget's depth and tint, a sprite's name and a label's text.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = Color.white;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}
