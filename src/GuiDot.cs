/*
 * A selection dot that eases its icon scale between scaleMin and scaleMax and crossfades the icon
 * and highlight alpha toward targets set by Select.
 */
using UnityEngine;

public class GuiDot : GuiComponent
{
    public Renderer icon;
    public Renderer highlight;

    public float scaleMin = 0.8f;
    public float scaleMax = 1.4f;

    bool selected;

    float targetScale;
    float currentScale;

    float targetAlpha;
    float currentAlpha;

    void Start()
    {
        currentScale = targetScale = scaleMin;
    }

    void Update()
    {
        // Moves a fixed 10% per frame, so the speed of the ease depends on frame rate.
        currentScale = Mathf.Lerp(currentScale, targetScale, 0.1f);
        Vector3 scale = Vector3.one * currentScale;
        scale.z = 1;
        icon.transform.localScale = scale;

        // Rising alpha eases twice as fast: going from 0 toward 1 at 0.2 per frame it reads 0.2,
        // 0.36, 0.49.
        if (targetAlpha < 0.5f)
        {
            currentAlpha = Mathf.Lerp(currentAlpha, targetAlpha, 0.1f);
        }
        else
        {
            currentAlpha = Mathf.Lerp(currentAlpha, targetAlpha, 0.2f);
        }
        SetHightlight(currentAlpha);
    }

    protected override void EvFadeIn()
    {
        Reset();
    }

    public void Reset()
    {
        currentScale = targetScale = scaleMin;
        selected = false;
        icon.transform.localScale = Vector3.one;

        currentAlpha = targetAlpha = 0;
        SetHightlight(currentAlpha);
    }

    public void Select(bool val)
    {
        if (val && !selected)
        {
            targetScale = scaleMax;
            targetAlpha = 1;
        }
        else if (!val && selected)
        {
            targetScale = scaleMin;
            targetAlpha = 0;
        }
        // Targets change only when the state flips, so repeated calls do not restart the ease.
        selected = val;
    }

    void SetHightlight(float val)
    {
        Color c = icon.material.color;
        // The icon and highlight alphas always sum to one.
        c.a = 1 - val;
        icon.material.color = c;
        c = highlight.material.color;
        c.a = val;
        highlight.material.color = c;
    }
}
