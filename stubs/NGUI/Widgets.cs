// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UI2DSprite, UITexture), UIPanel, UISlider and
// UI2DSpriteAnimation. Nothing is drawn; each keeps the values the game sets and reads.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public bool autoResizeBoxCollider;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;

    public float alpha { get { return color.a; } set { color.a = value; } }
    public int width { get { return mWidth; } set { mWidth = value; ResizeCollider(); } }
    public int height { get { return mHeight; } set { mHeight = value; ResizeCollider(); } }

    void ResizeCollider()
    {
        BoxCollider2D box = autoResizeBoxCollider ? GetComponent<BoxCollider2D>() : null;
        if (box != null) box.size = new Vector2(mWidth, mHeight);
    }

    /// <summary>Asks for a redraw; nothing is drawn here.</summary>
    public void MarkAsChanged() { }

    /// <summary>Sizes this widget to the target's widget, moved in by the edge offsets (in pixels).</summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        UIWidget target = go == null ? null : go.GetComponent<UIWidget>();
        if (target == null) return;
        width = target.width - left + right;
        height = target.height - bottom + top;
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour { }

public class UI2DSpriteAnimation : MonoBehaviour { }

/// <summary>A slider's value runs from 0 to 1.</summary>
public class UISlider : MonoBehaviour
{
    public UIWidget foregroundWidget;
    [SerializeField] float mValue = 1;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
