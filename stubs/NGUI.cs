// Stand-in for the NGUI interface package: only the widgets, buttons, grids and tweens the game
// calls, doing their work in the plainest form. Nothing is drawn; the host reads the labels.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color = new Color(1, 1, 1);
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public float alpha = 1;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1;
}

/// <summary>A click runs the methods wired to the button (as the editor wires them) only while it is enabled.</summary>
public class UIButton : MonoBehaviour
{
    public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
    public List<Action> onClick = new List<Action>();

    void OnClick()
    {
        if (enabled) foreach (var a in onClick.ToList()) a();
    }
}

/// <summary>Enabling it lays out its active children in rows, then it switches itself off.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 100;

    void Update()
    {
        int row = 0;
        foreach (Transform child in transform.children)
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -cellHeight * row++, 0);
        enabled = false;
    }
}

/// <summary>While enabled, moves its value from 'from' to 'to' over duration seconds, then switches itself off.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    float factor;

    protected abstract void Apply(float t);

    public void ResetToBeginning()
    {
        factor = 0;
        Apply(0);
    }

    void Update()
    {
        factor = Math.Min(1, factor + Time.deltaTime / duration);
        Apply(factor);
        if (factor >= 1) enabled = false;
    }
}

public class TweenAlpha : UITweener
{
    public float from, to = 1;

    protected override void Apply(float t)
    {
        float a = from + (to - from) * t;
        if (GetComponent<UIPanel>() is UIPanel p) p.alpha = a;
        if (GetComponent<UISprite>() is UISprite s) s.alpha = a;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var tw = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
        tw.from = go.GetComponent<UIPanel>()?.alpha ?? go.GetComponent<UISprite>()?.alpha ?? 1;
        tw.to = alpha;
        tw.duration = duration;
        tw.ResetToBeginning();
        tw.enabled = true;
        return tw;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float t) => transform.localPosition = Vector3.Lerp(from, to, t);
}

public class TweenScale : UITweener
{
    public Vector3 from, to = new Vector3(1, 1, 1);
    protected override void Apply(float t) => transform.localScale = Vector3.Lerp(from, to, t);
}
