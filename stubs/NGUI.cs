// Stand-in for the NGUI widgets, click events and tweens that the game's screens use. Nothing is
// drawn: widgets keep their text, sprite and colour, tweens move their values frame by frame.
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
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

/// <summary>
/// A click reaches a button as an "OnClick" message to its object.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }

    void OnClick()
    {
        if (onClick != null)
            onClick(gameObject);
    }
}

/// <summary>
/// A button that is not enabled takes no click: NGUI turns its collider off.
/// </summary>
public class UIButton : MonoBehaviour
{
    private GameObject target;

    public bool isEnabled = true;

    /// <summary>
    /// Its own object unless set.
    /// </summary>
    public GameObject tweenTarget
    {
        get { return target != null ? target : gameObject; }
        set { target = value; }
    }
}

public class UIButtonRotation : MonoBehaviour
{
}

public class UIButtonScale : MonoBehaviour
{
}

/// <summary>
/// Runs from its start to its end over duration while enabled, then disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    private float factor;
    private bool forward = true;

    public void Play(bool forward)
    {
        this.forward = forward;
        enabled = true;
    }

    public void Reset()
    {
        factor = forward ? 0f : 1f;
        Sample(factor);
    }

    void Update()
    {
        factor = Mathf.Clamp01(factor + (forward ? 1f : -1f) * Time.deltaTime / duration);
        Sample(factor);
        if (factor == (forward ? 1f : 0f))
            enabled = false;
    }

    protected abstract void Sample(float factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Sample(float factor)
    {
        GetComponent<UIWidget>().color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
            from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }
}

/// <summary>
/// ResetPosition scrolls back to where the panel was when it woke.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
    private Vector3 start;

    void Awake()
    {
        start = transform.localPosition;
    }

    public void ResetPosition()
    {
        transform.localPosition = start;
    }
}

/// <summary>
/// Moves its object's localPosition towards target, and stops there.
/// </summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;

    void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, 10f * Time.deltaTime);
        if ((target - transform.localPosition).sqrMagnitude < 0.01f)
        {
            transform.localPosition = target;
            enabled = false;
        }
    }
}

public static class NGUITools
{
    /// <summary>
    /// Drops the [rrggbb] and [-] colour codes.
    /// </summary>
    public static string StripSymbols(string text)
    {
        return Regex.Replace(text, @"\[[0-9a-fA-F]{6}\]|\[-\]", string.Empty);
    }
}

public static class NGUIMath
{
    /// <summary>
    /// A label's text box, one unit a line.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform t)
    {
        UILabel label = t.GetComponent<UILabel>();
        int lines = label == null || label.text.Length == 0 ? 0 : label.text.Split('\n').Length;
        return new Bounds(Vector3.zero, new Vector3(0f, lines, 0f));
    }
}
