/*
 * Shows a stat as a number and two animated bars, one for the value held now and one for the
 * change after a part is picked. The SetCircle methods drive radial fill amounts, and SetBar
 * resizes horizontal bars, coloured by whether the value rises or falls. Each animation is a
 * coroutine that eases by lerpspeed each frame. Restart replaces a bar's running coroutine, so
 * only the latest target is followed. SetNewValue reuses the old and max values stored by the
 * three-argument SetCircle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stats info panel module, that displays current value and modified value (after selecting an part)
/// </summary>
public class StatsInfoPanel : MonoBehaviour
{
    [SerializeField] private Color negativeColor = Color.white;
    [SerializeField] private Color neutralsColor = Color.white;
    [SerializeField] private Color positiveColor = Color.white;

    [SerializeField] private TextMeshProUGUI valueField = null;
    [SerializeField] private Image oldValueBar = null;
    [SerializeField] private Image newValueBar = null;
    [SerializeField] private RectTransform holderBar = null;
    /// <summary>
    /// Full width of holderBar, read in SetBar; bar widths are fractions of its x.
    /// </summary>
    private Vector2 totalSize;

    /// <summary>
    /// Share of the remaining distance covered per frame, not per second; with 0.1, going from 0 to
    /// 1 gives 0.1, then 0.19.
    /// </summary>
    [SerializeField] private float lerpspeed = 0.1f;

    private int oldValue;
    private int maxValue;

    /// <summary>
    /// The running fill or size animations of the two bars; a new value stops the bar's earlier
    /// one, so the last value set is the one shown.
    /// </summary>
    private Coroutine oldValueLerp;
    private Coroutine newValueLerp;

    public void SetCircle(int oldValue, int newValue, int maxValue)
    {
        valueField.text = newValue.ToString();
        if (oldValueBar && newValueBar)
        {
            oldValueLerp = Restart(oldValueLerp, LerpCircle(oldValueBar, (float) oldValue/maxValue));
            newValueLerp = Restart(newValueLerp, LerpCircle(newValueBar, (float) newValue/maxValue));
        }

        this.maxValue = maxValue;
        // The value just shown becomes the baseline, so a later SetNewValue measures change from
        // it.
        this.oldValue = newValue;
    }

    public void SetCircle(int value, int maxValue)
    {
        valueField.text = value.ToString();
        if (oldValueBar && newValueBar)
        {
            oldValueLerp = Restart(oldValueLerp, LerpCircle(oldValueBar, (float) value/maxValue));
            if (newValueLerp != null)
                StopCoroutine(newValueLerp);
            // With a single value there is no change to show, so the change bar is emptied at once
            // without animation.
            newValueBar.fillAmount = 0;
        }
    }

    private IEnumerator LerpCircle(Image bar, float targetSize)
    {
        float currentSize = bar.fillAmount;

        // Lerp only nears the target, so the loop ends within 0.05 of it and the line after the
        // loop snaps to the exact value.
        while (Mathf.Abs(currentSize - targetSize) > .05f)
        {
            currentSize = Mathf.Lerp(currentSize, targetSize, lerpspeed);
            bar.fillAmount = currentSize;
            yield return null;
        }

        bar.fillAmount = targetSize;
    }

    public void SetNewValue(int newValue)
    {
        SetCircle(oldValue, newValue, maxValue);
    }

    /// <summary>
    /// Stops the bar's running animation, if any, and starts the next one.
    /// </summary>
    private Coroutine Restart(Coroutine running, IEnumerator next)
    {
        if (running != null)
            StopCoroutine(running);
        return StartCoroutine(next);
    }

    private IEnumerator LerpBar(Image bar, Vector2 targetSize)
    {

        // A negative anchoredPosition.x marks a bar drawn leftward by SetBarSizeAndPosition, so
        // its size is read back as negative and the lerp continues from the right signed value.
        Vector2 currentSize = (bar.rectTransform.anchoredPosition.x < 0) ? -bar.rectTransform.sizeDelta : bar.rectTransform.sizeDelta;
        
        while ((currentSize - targetSize).magnitude > .05f)
        {
            currentSize = Vector2.Lerp(currentSize, targetSize, lerpspeed);
            SetBarSizeAndPosition(currentSize, bar);
            yield return null;
        }

        SetBarSizeAndPosition(targetSize, bar);
    }

    public void SetBar(int oldValue, int newValue, int maxValue)
    {
        if (holderBar)
        {
            totalSize = holderBar.rect.size;
        }

        valueField.text = newValue.ToString();
        // 5 to 8 is positive, 8 to 5 negative; 0 to 8 and equal values are neutral, since an old
        // value of 0 rules out positive.
        Color targetColor = oldValue != 0 && oldValue < newValue ? positiveColor : oldValue > newValue ? negativeColor : neutralsColor;
        valueField.color = targetColor;
        if (oldValueBar && newValueBar)
        {
            newValueBar.color = targetColor;
            oldValueLerp = Restart(oldValueLerp, LerpBar(oldValueBar, new Vector2((float) oldValue/maxValue*(totalSize.x), 0)));
            
            // A rise gives a positive width, e.g. old 4, new 6, max 10, width 200 gives 40. A fall
            // gives a negated vector, so the bar grows leftward.
            if (oldValue < newValue)
                newValueLerp = Restart(newValueLerp, LerpBar(newValueBar, new Vector2((float)(newValue - oldValue) / maxValue * (totalSize.x), 0)));
            else
                newValueLerp = Restart(newValueLerp, LerpBar(newValueBar, -new Vector2((float)(oldValue - newValue) / maxValue * (totalSize.x), 0)));
        }
    }

    private void SetBarSizeAndPosition(Vector2 size, Image bar)
    {
        // The sign of size carries the direction. The stored size is its absolute value, and a
        // negative component moves the bar back by its own rect width so it extends the other way
        // from the anchor.
        Vector2 barSize = new Vector2(Math.Abs(size.x), Math.Abs(size.y));

        bar.rectTransform.sizeDelta = barSize;
        
        float x = (size.x < 0) ? -bar.rectTransform.rect.size.x : 0.0f;
        float y = (size.y < 0) ? -bar.rectTransform.rect.size.y : 0.0f;
        bar.rectTransform.anchoredPosition = new Vector2(x, y);
    }
}
