// Stand-in for NGUI, the user-interface toolkit: event delegates, widgets, buttons, triggers,
// slider, tweens and the centring list. The host runs the onClick / onPress / onRelease lists.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Runs the named method of its target by reflection, public or not; parameters take the values the
// scene set (as NGUI's inspector does), else their defaults. A destroyed target runs nothing.
public class EventDelegate
{
    readonly MonoBehaviour target;
    readonly string methodName;
    readonly object[] arguments;

    public EventDelegate(MonoBehaviour target, string methodName, params object[] arguments)
    {
        this.target = target;
        this.methodName = methodName;
        this.arguments = arguments;
    }

    public bool Execute()
    {
        if (target == null) return false;
        var method = Host.Method(target.GetType(), methodName);
        var values = method.GetParameters().Select((p, i) => i < arguments.Length ? arguments[i] : p.DefaultValue).ToArray();
        method.Invoke(target, values);
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToList()) d.Execute();
    }
}

public abstract class UIWidget : MonoBehaviour, IShown
{
    public Color color = Color.white;

    internal abstract string Shows { get; }

    string IShown.Shows => Shows;
}

public class UILabel : UIWidget
{
    public string text = "";

    internal override string Shows => "label \"" + text + "\"";
}

public class UISprite : UIWidget
{
    public string spriteName;

    internal override string Shows => "sprite " + spriteName;

    public void MakePixelPerfect()
    {
    }
}

public class UITexture : UIWidget
{
    public Texture2D mainTexture;

    internal override string Shows => mainTexture == null ? null : "texture " + mainTexture.name;
}

// The normal sprite is the one its UISprite shows.
public class UIButton : MonoBehaviour
{
    string normal;

    public string hoverSprite, pressedSprite, disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public string normalSprite
    {
        get => normal;
        set
        {
            normal = value;
            var sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
}

public class UISlider : MonoBehaviour
{
    float current;

    public float value
    {
        get => current;
        set => current = Mathf.Clamp01(value);
    }
}

// Moves its factor over duration seconds of unscaled time after delay, applies it, and disables itself at the end.
public abstract class UITweener : MonoBehaviour
{
    float factor, direction = 1, startAt = -1;

    public float duration = 1, delay;

    protected abstract void Apply(float f);

    void Update()
    {
        if (startAt < 0) startAt = Host.unscaledTime + delay;
        if (Host.unscaledTime < startAt) return;
        factor = Mathf.Clamp01(factor + direction * Host.FrameSeconds / duration);
        Apply(factor);
        if (direction > 0 ? factor >= 1 : factor <= 0) enabled = false;
    }

    public void PlayForward()
    {
        Play(1);
    }

    public void PlayReverse()
    {
        Play(-1);
    }

    void Play(float toward)
    {
        direction = toward;
        startAt = -1;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        startAt = -1;
        factor = direction > 0 ? 0 : 1;
        Apply(factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void Apply(float f)
    {
        transform.localPosition = from + (to - from) * f;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void Apply(float f)
    {
        transform.localScale = from + (to - from) * f;
    }
}

// Colours the widget or the sprite on its object.
public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    protected override void Apply(float f)
    {
        var color = Color.Lerp(from, to, f);
        var widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = color;
        var sprite = GetComponent<SpriteRenderer>();
        if (sprite != null) sprite.color = color;
    }
}

// Centres its first child on start (the list moves to bring it to the middle); the host calls CenterOn
// when the list settles on another.
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public GameObject centeredObject { get; private set; }

    void Start()
    {
        if (transform.children.Count > 0) CenterOn(transform.children[0]);
    }

    public void CenterOn(Transform target)
    {
        transform.localPosition = new Vector3(-target.localPosition.x, transform.localPosition.y, 0);
        centeredObject = target.gameObject;
        onCenter?.Invoke(centeredObject);
    }
}
