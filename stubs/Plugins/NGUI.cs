// Stands in for the NGUI 2.x widgets (UIWidget, UISprite, UILabel, UIPanel, renamed NGUI*): components that hold their values; nothing is drawn.
using UnityEngine;

public class NGUIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class NGUISprite : NGUIWidget
{
}

public class NGUILabel : NGUIWidget
{
	public string text;
}

public class NGUIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}
