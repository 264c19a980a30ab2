// A small stand-in for NGUI, written for this project so the game builds and runs on plain .NET without Unity.
// Only the members the game calls are here. State lives in public or [SerializeField] fields so prefab cloning copies it.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
}

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	public int width = 100;
	public int height = 100;
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont bitmapFont;
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Flip flip = Flip.Nothing;
}

public class UISprite : UIBasicSprite
{
	public string spriteName = "";

	// There is no atlas here, so the widget keeps its size.
	public void MakePixelPerfect()
	{
	}
}

public class UI2DSprite : UIBasicSprite
{
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}

public class UIInput : MonoBehaviour
{
}
