/*
 * Singleton that keeps its object floating. From Start a coroutine loops forever, moving between
 * the starting position and a point 0.005 units above it while rocking between two tilts around z.
 * It also shows one of three text objects and passes that object to the hologram component.
 * UpdateLocations re-anchors the float at the current position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ovni : MonoBehaviour
{
    private static Ovni _instance;
    public static Ovni Instance => _instance;

    [SerializeField] private HologramVisualTilting Hologram;
    /// <summary>
    /// In units per second. For the 0.005 rise, each half of the float takes 0.005 / 0.0025 = 2
    /// seconds.
    /// </summary>
    private float FloatingSpeed = 0.0025f;

    Vector3 UppermostLocation;
    Vector3 LowermostLocation;

    Quaternion TiltedLeft;
    Quaternion TiltedRight;

    /// <summary>
    /// Set once in Start. UpdateLocations keeps the same 0.005 span, so the 2-second duration still
    /// holds after it.
    /// </summary>
    float distance;

    [SerializeField] private GameObject displayRotationAsked;
    [SerializeField] private GameObject displayNoRotation;
    [SerializeField] private GameObject displayMirror;

    private void Awake()
    {
        if (_instance == null) _instance = this;
        else if (_instance != this) Destroy(transform.gameObject);
    }

    private void Start()
    {
        UppermostLocation = transform.position + (Vector3.up * 0.005f);
        LowermostLocation = transform.position;
        distance = Vector3.Distance(LowermostLocation, UppermostLocation);
        // The tilt is ±1.02 degrees around z from the starting rotation.
        TiltedLeft = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z - 1.02f);
        TiltedRight = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + 1.02f);
        StartCoroutine(FloatingAnimation());
    }

    public HologramVisualTilting GetHologram() {
        return Hologram;
    }

    /// <summary>
    /// Uses the current position as the new low point. The running coroutine reads these fields
    /// every frame, so it picks up the new end points at once.
    /// </summary>
    public void UpdateLocations(){
        UppermostLocation = transform.position + (Vector3.up * 0.005f);
        LowermostLocation = transform.position;
    }

    /// <summary>
    /// Moves from the lowermost to the uppermost point while turning from TiltedLeft to TiltedRight
    /// over distance / FloatingSpeed seconds. The final line puts it exactly at the top.
    /// </summary>
    IEnumerator FloatDown()
    {
        float duration = distance / FloatingSpeed;
        float time = 0;
        transform.position = Vector3.Lerp(LowermostLocation, UppermostLocation, 0);
        while (time < duration)
        {
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(LowermostLocation, UppermostLocation, time / duration);
            transform.rotation = Quaternion.Slerp(TiltedLeft, TiltedRight, time / duration);
            yield return new WaitForEndOfFrame();
        }
        transform.position = Vector3.Lerp(LowermostLocation, UppermostLocation, 1);
    }
    /// <summary>
    /// The reverse of FloatDown: from the top back to the bottom, turning from TiltedRight to
    /// TiltedLeft.
    /// </summary>
    IEnumerator FloatUp()
    {
        float duration = distance / FloatingSpeed;
        float time = 0;
        transform.position = Vector3.Lerp(UppermostLocation, LowermostLocation, 0);
        while (time < duration)
        {
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(UppermostLocation, LowermostLocation, time / duration);
            transform.rotation = Quaternion.Slerp(TiltedRight, TiltedLeft, time / duration);
            yield return new WaitForEndOfFrame();
        }
        transform.position = Vector3.Lerp(UppermostLocation, LowermostLocation, 1);
    }

    /// <summary>
    /// Each half is awaited through yield return StartCoroutine, so the two never run at the same
    /// time.
    /// </summary>
    IEnumerator FloatingAnimation(){
        while (true){
            yield return StartCoroutine(FloatDown());
            yield return StartCoroutine(FloatUp());
        }
    }

    /// <summary>
    /// Only the three exact strings switch displays; any other string changes nothing, including
    /// the hologram.
    /// </summary>
    public void ChangeDisplayedText(string newText){
        switch (newText)
        {
            case "Mirror":
                displayMirror.SetActive(true);
                displayRotationAsked.SetActive(false);
                displayNoRotation.SetActive(false);
                Hologram.ChangeDisplayedText(displayMirror);
                break;
            case "Rotation":
                displayMirror.SetActive(false);
                displayRotationAsked.SetActive(true);
                displayNoRotation.SetActive(false);
                Hologram.ChangeDisplayedText(displayRotationAsked);
                break;
            case "No rotations":
                displayMirror.SetActive(false);
                displayRotationAsked.SetActive(false);
                displayNoRotation.SetActive(true);
                Hologram.ChangeDisplayedText(displayNoRotation);
                break;
            default:
                break;
        }
    }
}
