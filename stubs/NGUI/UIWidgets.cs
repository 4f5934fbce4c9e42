// Stand-in for the NGUI kit's widgets and panels (UIRect, UIWidget, UILabel, UISprite, UITexture,
// UIPanel, UIRoot, UIFont). Nothing is drawn: each keeps what the game sets and answers with it.
using UnityEngine;

// What a TweenAlpha fades: a widget or a panel.
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Pivot pivot = Pivot.Center;
	[SerializeField] Color _color = Color.white;
	[SerializeField] protected int _width = 100, _height = 100;

	public Color color { get { return _color; } set { _color = value; } }
	public override float alpha { get { return _color.a; } set { _color.a = Mathf.Clamp01(value); } }
	public virtual Vector2 localSize { get { return new Vector2(_width, _height); } }

	public void SetDimensions(int width, int height)
	{
		_width = width;
		_height = height;
	}

	// Rounds the position and takes the scale back to one; the size stays (no atlas to measure).
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition, s = transform.localScale;
		transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z));
		transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string _text = "";
	public Font trueTypeFont;
	public FontStyle fontStyle = FontStyle.Normal;
	public int fontSize = 16;
	public Overflow overflowMethod = Overflow.ShrinkContent;

	public string text { get { return _text; } set { _text = value ?? ""; } }

	// No glyphs to measure: each character counts half the font size wide, each line one font size high.
	public Vector2 printedSize
	{
		get
		{
			string[] lines = _text.Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			return new Vector2(longest * fontSize * 0.5f, _text.Length == 0 ? 0 : lines.Length * fontSize);
		}
	}

	public override Vector2 localSize { get { return overflowMethod == Overflow.ResizeFreely ? printedSize : base.localSize; } }
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : UIRect
{
	[SerializeField] float _alpha = 1f;
	[SerializeField] Vector2 _clipOffset, _clipSize = new Vector2(300, 200);

	public override float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
	public Vector2 clipOffset { get { return _clipOffset; } set { _clipOffset = value; } }

	public void Refresh() { }

	// The clip region's size, rounded to even numbers (the view is centred on the panel).
	public void SetRect(float x, float y, float width, float height)
	{
		_clipSize = new Vector2(Mathf.Max(2, (Mathf.FloorToInt(width + 0.5f) >> 1) << 1), Mathf.Max(2, (Mathf.FloorToInt(height + 0.5f) >> 1) << 1));
	}

	public Vector2 GetViewSize() { return _clipSize; }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIFont : MonoBehaviour
{
	[SerializeField] Font _dynamicFont;

	// A font asset is not shipped: the font stands in under this font's name.
	public Font dynamicFont
	{
		get
		{
			if (_dynamicFont == null) _dynamicFont = new Font { name = name };
			return _dynamicFont;
		}
	}
}
