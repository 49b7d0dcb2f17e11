// Stand-in for the NGUI UI library: widgets are components holding what the code sets. Nothing is
// drawn, and layout calls do nothing that can be seen.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = new Vector2(1f, 1f);
	public bool applyGradient;
	public Color gradientBottom = Color.white;
	public int spacingX;
	public Object ambigiousFont;
}

public class UISprite : UIWidget
{
	public string spriteName = "";

	/// <summary>The sprite's size in its atlas: the atlas is art and not in the files, so the widget's own.</summary>
	public UISpriteData GetAtlasSprite()
	{
		return new UISpriteData { name = spriteName, width = width, height = height };
	}
}

public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIFont : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
}

public class UISlider : MonoBehaviour
{
	public float value;
}
