/*
 * Runs an endless blink cycle on two NGUI-style widgets by chaining coroutines through delayed
 * Invoke calls. Start waits startDelay, then the button fades in, then the label fades in, both
 * hold for labelWidget_onDurationTime, and then both fade out together. When the button reaches
 * its minimum, the next cycle starts after buttonWidget_offDurationTime. The only state between
 * steps is each widget's current alpha. The chain ends if the GameObject is inactive when a step
 * is due, because that step then schedules nothing further.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIWidgetBlinkAnimation : MonoBehaviour
{
    /// <summary>
    /// Seconds before the first cycle begins.
    /// </summary>
    public float startDelay = 0f;

    [SerializeField] public UIWidget buttonWidget;

    public float buttonWidget_alphaMinValue = 0f;
    public float buttonWidget_alphaMaxValue;

    public float buttonWidget_fadeInTime;
    public float buttonWidget_fadeOutTime;
    /// <summary>
    /// Pause after the button reaches its minimum alpha and before the next cycle's fade-in.
    /// </summary>
    public float buttonWidget_offDurationTime;

    [SerializeField] public UIWidget labelWidget;

    public float labelWidget_alphaMinValue = 0f;
    public float labelWidget_alphaMaxValue;

    public float labelWidget_fadeInTime;
    public float labelWidget_fadeOutTime;
    /// <summary>
    /// Time both widgets stay at full alpha before HideWidgetAnimation fades them out.
    /// </summary>
    public float labelWidget_onDurationTime;

    private void Awake()
    {
    }

    void Start()
    {
        // Invoke looks the method up by its string name, so renaming ShowWidgetAnimation breaks
        // the whole cycle here and in ButtonFadeOutAnimation.
        Invoke("ShowWidgetAnimation", startDelay);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void ShowWidgetAnimation()
    {
        // StartCoroutine cannot run on an inactive GameObject, so the step is skipped. Because no
        // later Invoke is scheduled, the cycle stops for good.
        if (!gameObject.activeSelf)
        {
            return;
        }

        Func<IEnumerator> fadeAnimation = this.ButtonFadeInAnimation;
        // The coroutine is started by name so that this name-based StopCoroutine can end a running
        // copy first, which prevents two fades pushing the same alpha at once.
        StopCoroutine(fadeAnimation.Method.Name);
        StartCoroutine(fadeAnimation.Method.Name);
    }

    private void HideWidgetAnimation()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        Func<IEnumerator> fadeAnimation = this.ButtonFadeOutAnimation;
        StopCoroutine(fadeAnimation.Method.Name);
        StartCoroutine(fadeAnimation.Method.Name);

        // The label fades out in parallel with the button, and only the button's fade-out
        // schedules the next cycle.
        Func<IEnumerator> fadeAnimation2 = this.LabelFadeOutAnimation;
        StopCoroutine(fadeAnimation2.Method.Name);
        StartCoroutine(fadeAnimation2.Method.Name);
    }

    private void ShowLabelAnimation()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        Func<IEnumerator> fadeAnimation = this.LabelFadeInAnimation;
        StopCoroutine(fadeAnimation.Method.Name);
        StartCoroutine(fadeAnimation.Method.Name);
    }
    // fade in, fade out, blink

    // Off ----> fade in ---- |
    //   |--- off <---fade out-|
    private IEnumerator ButtonFadeInAnimation()
    {
        yield return new WaitForSeconds(0.1f);

        // 0.0 - 1.0
        float alphaVariation = buttonWidget_alphaMaxValue - buttonWidget_alphaMinValue;

        // 1.0 alpha 변화율
        float deltaFadeInAlpha = alphaVariation / buttonWidget_fadeInTime;

        // The rate is applied from the widget's current alpha, not from the minimum. With min 0,
        // max 1 and fadeInTime 0.5, the rate is 2 per second, so one frame at 60 fps adds about
        // 0.033 and the fade lasts about 30 frames.
        while (true)
        {
            if (buttonWidget == null)
            {
                yield break;
            }

            float changeAlpha = deltaFadeInAlpha * Time.deltaTime;
            buttonWidget.alpha += changeAlpha;


            // Clamping first makes the equality test below exact, even when the last frame
            // overshoots. A zero fade time with a positive range gives an infinite rate, which
            // reaches the clamp in one frame.
            if (buttonWidget.alpha >= buttonWidget_alphaMaxValue)
            {
                buttonWidget.alpha = buttonWidget_alphaMaxValue;
            }

            if (buttonWidget.alpha == buttonWidget_alphaMaxValue)
            {
                // The label starts only after the button is fully shown.
                Invoke("ShowLabelAnimation", 0.1f);
                yield break;
            }
            yield return null;
        }
    }

    private IEnumerator ButtonFadeOutAnimation()
    {
        yield return new WaitForSeconds(0.1f);

        // 0.0 - 1.0
        float alphaVariation = buttonWidget_alphaMaxValue - buttonWidget_alphaMinValue;

        // 1.0 alpha 변화율
        float deltaFadeOutAlpha = alphaVariation / buttonWidget_fadeOutTime;

        while (true)
        {
            if (buttonWidget == null)
            {
                yield break;
            }

            float changeAlpha = deltaFadeOutAlpha * Time.deltaTime;
            buttonWidget.alpha -= changeAlpha;


            // 0.0 이하
            if (buttonWidget.alpha <= buttonWidget_alphaMinValue)
            {
                buttonWidget.alpha = buttonWidget_alphaMinValue;
            }

            if (buttonWidget.alpha == buttonWidget_alphaMinValue)
            {
                // This is the only place the next cycle is scheduled.
                Invoke("ShowWidgetAnimation", buttonWidget_offDurationTime);
                yield break;
            }
            yield return null;
        }
    }

    private IEnumerator LabelFadeInAnimation()
    {
        yield return new WaitForSeconds(0.1f);

        // 0.0 - 1.0
        float alphaVariation = labelWidget_alphaMaxValue - labelWidget_alphaMinValue;

        // 1.0 alpha 변화율
        float deltaFadeInAlpha = alphaVariation / labelWidget_fadeInTime;

        while (true)
        {
            if (labelWidget == null)
            {
                yield break;
            }

            float changeAlpha = deltaFadeInAlpha * Time.deltaTime;
            labelWidget.alpha += changeAlpha;


            if (labelWidget.alpha >= labelWidget_alphaMaxValue)
            {
                labelWidget.alpha = labelWidget_alphaMaxValue;
            }

            if (labelWidget.alpha == labelWidget_alphaMaxValue)
            {
                // The hold before hiding is measured from when the label reaches full alpha.
                Invoke("HideWidgetAnimation", labelWidget_onDurationTime);
                yield break;
            }
            yield return null;
        }
    }

    private IEnumerator LabelFadeOutAnimation()
    {
        yield return new WaitForSeconds(0.1f);

        // 0.0 - 1.0
        float alphaVariation = labelWidget_alphaMaxValue - labelWidget_alphaMinValue;

        // 1.0 alpha 변화율
        float deltaFadeOutAlpha = alphaVariation / labelWidget_fadeOutTime;

        while (true)
        {
            if (labelWidget == null)
            {
                yield break;
            }

            float changeAlpha = deltaFadeOutAlpha * Time.deltaTime;
            labelWidget.alpha -= changeAlpha;


            // 0.0 이하
            if (labelWidget.alpha <= labelWidget_alphaMinValue)
            {
                labelWidget.alpha = labelWidget_alphaMinValue;
            }

            if (labelWidget.alpha == labelWidget_alphaMinValue)
            {
                // The label fade-out ends here without scheduling anything, because the button's
                // fade-out drives the next cycle.
                yield break;
            }
            yield return null;
        }
    }
}
