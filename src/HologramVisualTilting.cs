using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HologramVisualTilting : MonoBehaviour
{
    [SerializeField]
    private Image Background;
    [SerializeField]
    private Color defaultTextColor;
    [SerializeField]
    private Color defaultBackgroundColor;
    [SerializeField]
    private Text displayedText;
    [SerializeField]
    private float tilting;
    [SerializeField]
    private SpriteRenderer smilingFace;
    [SerializeField]
    private SpriteRenderer neutralFace;
    [SerializeField]
    private Vector3 hologramDefaultScale = Vector3.zero;

    /// <summary>
    /// The tilting loop is kept in this field so it can be stopped when the text target changes.
    /// </summary>
    private Coroutine currentCoroutine;

    /// <summary>
    /// The tilt that the loop is running, stopped with the loop.
    /// </summary>
    private Coroutine tiltCoroutine;

    /// <summary>
    /// The front object that the last increase tinted, until the decrease that follows it.
    /// </summary>
    private Component tiltedObject;

    private Coroutine deactivationCoroutine;

    /// <summary>
    /// Called by Unity on object initialization
    /// </summary>
    private void Start()
    {
        displayedText.color = defaultTextColor;
        Background.color = defaultBackgroundColor;

        // ChangeDisplayedText may already have started the loop on the frame that activated the
        // hologram; a second loop would never be stopped.
        if (currentCoroutine == null)
        {
            currentCoroutine = StartCoroutine(HologramTiltingAnimation());
        }
    }

    /// <summary>
    /// change what number is displayed on this hologram
    /// </summary>
    /// <param name="textHolder">GameObject that holds the number to display</param>
    public void ChangeDisplayedText(GameObject textHolder)
    {
        // A tilt stopped half-way gets the decrease that it still owes.
        if (tiltedObject != null)
        {
            DecreaseSaturationFrontObject();
        }
        displayedText.color = defaultTextColor;
        Background.color = defaultBackgroundColor;

        // The old loop and its tilt are stopped before a new one starts; without this, two loops
        // would tilt the colours at the same time.
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }
        if (tiltCoroutine != null)
        {
            StopCoroutine(tiltCoroutine);
        }

        displayedText = textHolder.GetComponent<Text>();
        currentCoroutine = StartCoroutine(HologramTiltingAnimation());
    }

    //
    // tilting visual animation
    //

    /// <summary>
    /// Routine to handle hologram tilting
    /// </summary>
    private IEnumerator HologramTiltingAnimation()
    {
        while (true)
        {
            // Tilts occur after a random pause of 0 to 3 seconds and repeat forever while the
            // object is active.
            yield return StartCoroutine(CoroutineManager.Instance.WaitFor(UnityEngine.Random.Range(0f, 3f)));
            yield return tiltCoroutine = StartCoroutine(TiltingAnimation(0.2f));
        }
    }

    //
    // activation animation
    //

    /// <summary>
    /// Activate this hologram
    /// </summary>
    public void Activate()
    {
        // A zero scale means not yet captured; the first activation records the inspector scale as
        // the default.
        if(hologramDefaultScale == Vector3.zero)
        {
            hologramDefaultScale = transform.localScale;
        }
        // The hologram grows from zero width along x, keeping its y and z scale.
        Vector3 startingScale = new Vector3(0, hologramDefaultScale.y, hologramDefaultScale.z);

        if (deactivationCoroutine != null)
        {
            StopCoroutine(deactivationCoroutine);
        }

        gameObject.SetActive(true);
        // Disabling stopped the tilting loop; if it had been started, it is started again here.
        if (currentCoroutine != null)
        {
            ChangeDisplayedText(displayedText.gameObject);
        }
        StartCoroutine(HologramActivationAnimation(0.5f, startingScale));
    }

    /// <summary>
    /// Deactivate this hologram
    /// </summary>
    public void Deactivate()
    {
        if(hologramDefaultScale == Vector3.zero)
        {
            hologramDefaultScale = transform.localScale;
        }
        deactivationCoroutine = StartCoroutine(HologramDeactivationAnimation(0.5f, () =>
        {
            gameObject.SetActive(false);
        }));
    }

    /// <summary>
    /// Hologram appeariing animation
    /// </summary>
    /// <param name="duration">animation duration</param>
    /// <param name="startingScale">initial scale of the hologram</param>
    /// <returns></returns>
    private IEnumerator HologramActivationAnimation(float duration, Vector3 startingScale)
    {
        transform.localScale = startingScale;

        float time = 0;
        // The loop can overshoot the duration, so the exact final scale is set after it.
        while (time < duration)
        {
            time += Time.deltaTime;
            transform.localScale = Vector3.Lerp(startingScale, hologramDefaultScale, time / duration);

            yield return new WaitForEndOfFrame();
        }

        transform.localScale = hologramDefaultScale;
    }

    /// <summary>
    /// Hologram disappearing animation
    /// </summary>
    /// <param name="duration">Animation duration</param>
    /// <param name="DeactivateHologram">function to call after animation -> mostly to disable the hologram as we don't want to use coroutines here</param>
    /// <returns></returns>
    private IEnumerator HologramDeactivationAnimation(float duration, Action DeactivateHologram)
    {
        Vector3 targetScale = new Vector3(0, hologramDefaultScale.y, hologramDefaultScale.z);

        float time = 0;
        while (time < duration)
        {
            time += Time.deltaTime;
            transform.localScale = Vector3.Lerp(hologramDefaultScale, targetScale, time / duration);

            yield return new WaitForEndOfFrame();
        }

        transform.localScale = targetScale; 
        DeactivateHologram();
    }

    /// <summary>
    /// visual effect that make the hologram change saturations and blur.
    /// </summary>
    /// <param name="duration">animaiton duration</param>
    /// <returns></returns>
    private IEnumerator TiltingAnimation(float duration)
    {
        // Colour steps come in matched pairs of plus and minus tilting, so they cancel out unless
        // Color clamping breaks the balance.
        Background.color = new Color(Background.color.r + tilting, Background.color.g + tilting, Background.color.b + tilting, Background.color.a + tilting);
        IncreaseSaturationFrontObject();
        //wait
        yield return new WaitForSecondsRealtime(0.05f);

        Background.color = new Color(Background.color.r - tilting, Background.color.g - tilting, Background.color.b - tilting, Background.color.a - tilting);
        DecreaseSaturationFrontObject();
        //wait
        yield return new WaitForSecondsRealtime(0.05f);

        Background.color = new Color(Background.color.r + tilting, Background.color.g + tilting, Background.color.b + tilting, Background.color.a + tilting);
        IncreaseSaturationFrontObject();
        //wait then come back to base on second longer
        yield return new WaitForSecondsRealtime(duration);

        Background.color = new Color(Background.color.r - tilting, Background.color.g - tilting, Background.color.b - tilting, Background.color.a - tilting);
        DecreaseSaturationFrontObject();
        //wait
        yield return new WaitForSecondsRealtime(0.05f);

        Background.color = new Color(Background.color.r + tilting, Background.color.g + tilting, Background.color.b + tilting, Background.color.a + tilting);
        IncreaseSaturationFrontObject();
        //wait
        yield return new WaitForSecondsRealtime(0.05f);

        Background.color = new Color(Background.color.r - tilting, Background.color.g - tilting, Background.color.b - tilting, Background.color.a - tilting);
        DecreaseSaturationFrontObject();
    }

    /// <summary>
    /// Increase front object Saturation -> the saturation depends on the object we are displaying and on the tilting variable
    /// </summary>
    public void IncreaseSaturationFrontObject()
    {
        // Only one front object is tinted: the text when visible, otherwise the face that is
        // showing.
        if (displayedText.isActiveAndEnabled)
        {
            displayedText.color = new Color(displayedText.color.r + tilting, displayedText.color.g + tilting, displayedText.color.b + tilting, displayedText.color.a + tilting);
            tiltedObject = displayedText;
        }
        else if(smilingFace.gameObject.activeInHierarchy)
        {
            smilingFace.color = new Color(smilingFace.color.r + tilting, smilingFace.color.g + tilting, smilingFace.color.b + tilting, smilingFace.color.a + tilting);
            tiltedObject = smilingFace;
        }
        else
        {
            neutralFace.color = new Color(neutralFace.color.r + tilting, neutralFace.color.g + tilting, neutralFace.color.b + tilting, neutralFace.color.a + tilting);
            tiltedObject = neutralFace;
        }
    }

    /// <summary>
    /// Decrease front object Saturation -> the saturation depends on the object we are displaying and on the tilting variable
    /// </summary>
    public void DecreaseSaturationFrontObject()
    {
        // The object that the increase tinted is untinted, even if another one is in front now.
        if (tiltedObject == displayedText)
        {
            displayedText.color = new Color(displayedText.color.r - tilting, displayedText.color.g - tilting, displayedText.color.b - tilting, displayedText.color.a - tilting);
        }
        else if (tiltedObject == smilingFace)
        {
            smilingFace.color = new Color(smilingFace.color.r - tilting, smilingFace.color.g - tilting, smilingFace.color.b - tilting, smilingFace.color.a - tilting);
        }
        else
        {
            neutralFace.color = new Color(neutralFace.color.r - tilting, neutralFace.color.g - tilting, neutralFace.color.b - tilting, neutralFace.color.a - tilting);
        }
        tiltedObject = null;
    }

    /// <summary>
    /// Display effect to confirm a right response.
    /// </summary>
    public void RightAnswerFeedback()
    {
        // Exactly one of the text and the two faces is made visible, which decides what the
        // saturation effects tint.
        displayedText.gameObject.SetActive(false);
        smilingFace.gameObject.SetActive(true);
        neutralFace.gameObject.SetActive(false);
    }

    /// <summary>
    /// Display effect to confirm a wrong response
    /// </summary>
    public void WrongAnswerFeedback()
    {
        displayedText.gameObject.SetActive(false);
        smilingFace.gameObject.SetActive(false);
        neutralFace.gameObject.SetActive(true);
    }

    /// <summary>
    /// Display the hologram as usual with its default values.
    /// </summary>
    public void DefaultFeedback()
    {
        displayedText.gameObject.SetActive(true);
        smilingFace.gameObject.SetActive(false);
        neutralFace.gameObject.SetActive(false);
    }
}
