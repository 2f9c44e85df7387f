// Replaces NGUI's widgets (UIWidget, UILabel, UISprite, UITexture): plain holders of what the game sets; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public int depth;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
}
