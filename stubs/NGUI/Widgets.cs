// Small working replacement of the NGUI toolkit (2.x) members the code calls: the widgets
// (UIWidget, UILabel, UISprite, UISlicedSprite, UITexture) and the sprite atlas. Nothing is drawn;
// each widget keeps its state so that a test or the host can read it back.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	/// <summary>Sizing the widget to its art; the stand-in has no art, so nothing changes.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public virtual Type type { get { return Type.Simple; } }
}

public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	public List<Sprite> spriteList { get { return sprites; } set { sprites = value ?? new List<Sprite>(); } }

	/// <summary>The sprite of that name, or null.</summary>
	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in sprites) if (s.name == name) return s;
		return null;
	}
}
