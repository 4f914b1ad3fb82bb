/*
 * Plays a looping demonstration on a cube in one of two modes. The first is a mirror that flips
 * the sign of the scale on chosen axes. The second is a sequence of rotations about X, then Y,
 * then Z, each starting from where the previous one ended. ShowRotationAsked picks the mode, sets
 * a label on Ovni and restarts the loop, while StopRotation halts it and restores the default
 * pose. The cube's material follows the current localization language.
 */
using System;
using System.Collections;
using UnityEngine;

public class ExampleCube : MonoBehaviour
{
    private static ExampleCube _instance;
    private Coroutine currentCoroutine;
    private Coroutine subCurrentCoroutine;
    private float pauseBetweenAnimation = 1f;
    [SerializeField] private Vector3 defaultScale;
    [SerializeField] private Material EnglishMaterial;
    [SerializeField] private Material FrenchMaterial;
    public static ExampleCube Instance { get { return _instance; } }
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    void Start()
    {
        // The serialized value is replaced by the scale the cube starts with, which StopRotation
        // and the mirror loop restore.
        defaultScale = transform.localScale;
        ChangeMaterialToMatchLanguage();
    }

    public void ChangeMaterialToMatchLanguage()
    {
        if (I2.Loc.LocalizationManager.CurrentLanguage == "French")
        {
            GetComponent<MeshRenderer>().material = FrenchMaterial;
        }
        else
        {
            GetComponent<MeshRenderer>().material = EnglishMaterial;
        }
    }

    /// <summary>
    /// rotations needs at least three entries. Any entry equal to 1 selects mirror mode and the
    /// other values are ignored, so {1, 0, 90} flips only X. Otherwise the entries are angles in
    /// degrees about X, Y and Z. The lambdas keep a reference to the array, so later changes the
    /// caller makes to it change the running animation.
    /// </summary>
    public void ShowRotationAsked(float RotationTime, int[] rotations) {
        if (rotations[0] == 1 || rotations[1] == 1 || rotations[2] == 1)
        {
            //We obtain the possible orientations
            float XScale = defaultScale.x;
            float YScale = defaultScale.y;
            float ZScale = defaultScale.z;

            if (rotations[0] == 1)
            {
                XScale = -XScale;
            }
            if (rotations[1] == 1)
            {
                YScale = -YScale;
            }
            if (rotations[2] == 1)
            {
                ZScale = -ZScale;
            }

            Ovni.Instance.ChangeDisplayedText("Mirror");

            StopRotation();
            currentCoroutine = StartCoroutine(AnimateMirror(RotationTime, pauseBetweenAnimation, () => { transform.localScale = new Vector3(XScale, YScale, ZScale); }));
        }
        else {

            if (rotations[0] == 0 && rotations[1] == 0 && rotations[2] == 0)
            {
                // All zeros still start the rotation loop; each step then turns by zero degrees.
                Ovni.Instance.ChangeDisplayedText("No rotations");
            }
            else
            {
                Ovni.Instance.ChangeDisplayedText("Rotation");
            }

            StopRotation();

            // Each step slerps from the orientation captured before it toward that orientation
            // times the axis rotation, so the three turns compose.
            currentCoroutine = StartCoroutine(AnimateRotations(RotationTime, pauseBetweenAnimation, (float delta, Quaternion baseRotation) => {
                if (rotations[0] != 0)
                {
                    Quaternion desiredRotation = Quaternion.AngleAxis(rotations[0], Vector3.right);
                    transform.rotation = Quaternion.Slerp(baseRotation, baseRotation * desiredRotation, delta);
                }
            }, (float delta, Quaternion baseRotation) => {
                    Quaternion desiredRotation = Quaternion.AngleAxis(rotations[1], Vector3.up);
                    transform.rotation = Quaternion.Slerp(baseRotation, baseRotation * desiredRotation, delta);
            }, (float delta, Quaternion baseRotation) => {
                    Quaternion desiredRotation = Quaternion.AngleAxis(rotations[2], Vector3.forward);
                    transform.rotation = Quaternion.Slerp(baseRotation, baseRotation * desiredRotation, delta);
            }));
        }
    }

    public void StopAndBackToDefault() {
        StopRotation();
    }

    /// <summary>
    /// The nested per-axis coroutine runs independently of the main loop, so it has to be stopped
    /// separately.
    /// </summary>
    private void StopRotation() {
        if (currentCoroutine != null) {
            StopCoroutine(currentCoroutine);
            if (subCurrentCoroutine != null) {
                StopCoroutine(subCurrentCoroutine);
            }
        }
        
        transform.rotation = Quaternion.Euler(Vector3.zero);
        transform.localScale = defaultScale;
    }

    /// <summary>
    /// One cycle resets the orientation and waits half a pause (0.5 s by default). It then turns
    /// about X, Y and Z with 0.1 s gaps and waits 1.5 pauses before repeating. The waits use real
    /// time, while the turns freeze when the game is paused.
    /// </summary>
    private IEnumerator AnimateRotations(float duration, float pausesDuration, Action<float, Quaternion> rotationX, Action<float, Quaternion> rotationY, Action<float, Quaternion> rotationZ)
    {
        while (true) {
            transform.rotation = Quaternion.Euler(Vector3.zero);
            yield return new WaitForSecondsRealtime(pausesDuration / 2);

            Quaternion startingRotation = transform.rotation;
            yield return subCurrentCoroutine = StartCoroutine(AnimateRotationPerAxis(duration, (float delta) => { rotationX(delta, startingRotation); }));

            yield return new WaitForSecondsRealtime(0.1f);

            startingRotation = transform.rotation;
            yield return subCurrentCoroutine = StartCoroutine(AnimateRotationPerAxis(duration, (float delta) => { rotationY(delta, startingRotation); }));

            yield return new WaitForSecondsRealtime(0.1f);

            startingRotation = transform.rotation;
            yield return subCurrentCoroutine = StartCoroutine(AnimateRotationPerAxis(duration, (float delta) => { rotationZ(delta, startingRotation); }));

            yield return new WaitForSecondsRealtime(pausesDuration * 1.5f);
        }
        
    }

    /// <summary>
    /// Progress stops while Variables reports a pause. The last value inside the loop may pass 1,
    /// which Quaternion.Slerp clamps, and the final call with 1 completes the turn.
    /// </summary>
    private IEnumerator AnimateRotationPerAxis(float duration, Action<float> rotation)
    {
        float time = 0;
        rotation(0);
        while (time < duration)
        {
            if (!Variables.Instance.IsGameInPause())
            {
                time += Time.deltaTime;
                rotation(time / duration);
            }
            yield return new WaitForEndOfFrame();
        }
        rotation(1);
    }

    /// <summary>
    /// Alternates between the default scale and the mirrored one every pausesDuration seconds of
    /// real time.
    /// </summary>
    private IEnumerator AnimateMirror(float duration, float pausesDuration, Action callback)
    {
        while (true)
        {
            transform.localScale = defaultScale;
            yield return new WaitForSecondsRealtime(pausesDuration);

            callback();
            yield return new WaitForSecondsRealtime(pausesDuration);
        }

    }

}
