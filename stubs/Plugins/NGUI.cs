// Stand-in for the NGUI widget library (not available here): the widgets, tweens and NGUITools
// members that src/ calls. A widget draws nothing: enabled is its visibility.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1f, 1f, 1f);

    /// <summary>
    /// Does nothing in this stub, while NGUI's UIWidget rounds the widget's position and scale to
    /// whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;

    // Every sprite of the atlas is a blank 64 x 64 placeholder.
    public override void MakePixelPerfect()
    {
        transform.localScale = new Vector3(64f, 64f, 1f);
    }
}

public class UISlicedSprite : UISprite
{
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

// Each texture widget has a material of its own.
public class UITexture : UIWidget
{
    private Material m_Material;

    public Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material();
            }
            return m_Material;
        }
    }

    // Sized to the texture, one unit a pixel.
    public override void MakePixelPerfect()
    {
        Texture tex = material.mainTexture;
        if (tex)
        {
            transform.localScale = new Vector3(tex.width, tex.height, 1f);
        }
    }
}

// Lays its active children out in a column when asked.
public class UIGrid : MonoBehaviour
{
    public bool repositionNow = false;

    void Update()
    {
        if (!repositionNow)
        {
            return;
        }
        repositionNow = false;
        int i = 0;
        foreach (GameObject go in Host.Scene())
        {
            if (go.transform.parent == transform)
            {
                // Rows are a fixed 80 units apart here, where NGUI's UIGrid uses its cell size and
                // arrangement settings.
                go.transform.localPosition = new Vector3(0f, -80f * i++, 0f);
            }
        }
    }
}

public class UISlider : MonoBehaviour
{
    public float sliderValue = 0f;
}

// A click sends functionName to target (itself when none), with this object as the argument.
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    /// <summary>
    /// functionName is sent even when it is empty, where NGUI's UIButtonMessage sends nothing in
    /// that case.
    /// </summary>
    void OnClick()
    {
        (target ? target : gameObject).SendMessage(functionName, gameObject);
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
    }

    public Method method = Method.Linear;
    public float duration = 1f;
    public float delay = 0f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    private float m_fTime = 0f;

    // When finished the tween stops and calls callWhenFinished on eventReceiver.
    void Update()
    {
        m_fTime += Time.deltaTime;
        if (m_fTime < delay)
        {
            return;
        }
        float f = duration > 0f ? System.Math.Min((m_fTime - delay) / duration, 1f) : 1f;
        // EaseIn is f squared here, while NGUI's EaseIn is 1 - sin(pi/2 * (1 - f)); NGUI's other
        // methods and its loop and ping-pong styles are absent.
        Sample(method == Method.EaseIn ? f * f : f);
        if (f >= 1f)
        {
            enabled = false;
            if (eventReceiver && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this);
            }
        }
    }

    protected abstract void Sample(float f);

    protected static float Lerp(float from, float to, float f)
    {
        return from + (to - from) * f;
    }

    protected static T Begin<T>(GameObject go, float fDuration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (!tween)
        {
            tween = go.AddComponent<T>();
        }
        tween.duration = fDuration;
        tween.m_fTime = 0f;
        tween.eventReceiver = null;
        tween.callWhenFinished = null;
        tween.enabled = true;
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float f)
    {
        transform.localPosition = new Vector3(Lerp(from.x, to.x, f), Lerp(from.y, to.y, f), Lerp(from.z, to.z, f));
    }

    public static TweenPosition Begin(GameObject go, float fDuration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, fDuration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        return tween;
    }
    public static TweenPosition Begin(GameObject go, float fDuration, Vector3 pos, GameObject receiver, string strCall)
    {
        TweenPosition tween = Begin(go, fDuration, pos);
        tween.eventReceiver = receiver;
        tween.callWhenFinished = strCall;
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float f)
    {
        transform.localScale = new Vector3(Lerp(from.x, to.x, f), Lerp(from.y, to.y, f), Lerp(from.z, to.z, f));
    }

    public static TweenScale Begin(GameObject go, float fDuration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, fDuration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }
}

public class TweenColor : UITweener
{
    public Color from;
    public Color to;

    protected override void Sample(float f)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget)
        {
            widget.color = new Color(Lerp(from.r, to.r, f), Lerp(from.g, to.g, f), Lerp(from.b, to.b, f), Lerp(from.a, to.a, f));
        }
    }

    public static TweenColor Begin(GameObject go, float fDuration, Color color)
    {
        TweenColor tween = Begin<TweenColor>(go, fDuration);
        UIWidget widget = go.GetComponent<UIWidget>();
        tween.from = widget ? widget.color : color;
        tween.to = color;
        return tween;
    }
}

public static class NGUITools
{
    public static WWW OpenURL(string strURL)
    {
        return new WWW(strURL);
    }

    // Played on the AudioSource of the AudioListener's object.
    public static void PlaySound(AudioClip clip)
    {
        AudioListener listener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
        // With no AudioListener this stub stays silent, where NGUI adds a listener to the main
        // camera and plays the clip.
        if (clip == null || !listener)
        {
            return;
        }
        AudioSource source = listener.GetComponent<AudioSource>();
        if (!source)
        {
            source = listener.gameObject.AddComponent<AudioSource>();
        }
        source.PlayOneShot(clip);
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.transform.parent = parent.transform;
        // Only position and scale are reset, while NGUI's AddChild also resets rotation and gives
        // the child its parent's layer.
        go.transform.localPosition = new Vector3(0f, 0f, 0f);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp)
            {
                return comp;
            }
        }
        return null;
    }
}
