/*
 * Singleton that runs a physical validation button in the scene: controllers call Trigger when
 * their pointer enters the button and Release when it leaves. While the button is held during a
 * running session with at least one edge, a loading bar fills over TimeUntilValidation seconds
 * with a matching sound, and a full bar ends the exercise through ExerciceManager. Releasing
 * drains the bar back toward zero. When the buzzer is locked and proceed is false, a press acts as
 * a confirmation instead, which WaitForProceedConfirmaton polls for each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Buzzer : MonoBehaviour
{

    public bool isTriggered;
    [SerializeField] GameObject TiggeredButtonPosition;
    [SerializeField] GameObject ReleasedButtonPosition;
    [SerializeField] GameObject Button;
    [SerializeField] GameObject TriggerSphere;
    [SerializeField] Image LoadingWidget;
    [SerializeField] HologramVisualTilting Hologram;
    /// <summary>
    /// Name of the controller GameObject that pressed the button; Trigger sets it and Release
    /// clears it to null.
    /// </summary>
    [SerializeField] string lastControllerTriggeringTheBuzzer;
    [SerializeField] AudioClip LoadingSound;
    [SerializeField] AudioClip RightAnwserSound;
    [SerializeField] AudioClip WrongAnwserSound;
    [SerializeField] Material blinkingButtonColor;
    [SerializeField] Material defaultButtonColor;
    [SerializeField] float blinkingTime;
    private bool isToBeUpdated = false;
    [SerializeField] float TimeUntilValidation;
    /// <summary>
    /// Makes a full bar end the exercise only once; it is set when the fill reaches 1 and cleared
    /// each time a new fill starts.
    /// </summary>
    private bool inProcess;
    [SerializeField] bool proceed = true;
    [SerializeField] bool locked = false;

    private static Buzzer _instance;

    public bool Proceed {get => proceed; set => proceed = value;}

    public static Buzzer Instance => _instance;


    void Awake()
    {
        // Keeps the first instance; any later Buzzer destroys its whole GameObject, so Instance
        // refers to the first one to wake.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this.transform.gameObject);
        }
    }

    void Start()
    {
        locked = false;
        isTriggered = false;
        LoadingWidget.fillAmount = 0;
        proceed = true;
    }

    public HologramVisualTilting GetHologram()
    {
        return Hologram;
    }

    public string GetActivatingController()
    {
        return lastControllerTriggeringTheBuzzer;
    }

    public void Trigger(string ControllerTriggering)
    {
        if (isToBeUpdated == true)
        {
            isToBeUpdated = false;
        }
        // A normal press registers once and is then ignored until Release. While locked, a press
        // is ignored unless proceed is false. In that case it moves the button down, sets proceed
        // and unlocks the buzzer, which ends any WaitForProceedConfirmaton loop.
        if (!locked && !isTriggered)
        {
            lastControllerTriggeringTheBuzzer = ControllerTriggering;
            isTriggered = true;
            TriggeredFeedback();
        }
        else if (locked && !proceed)
        {
            Debug.Log("We can proceed to the next exercice");
            CoroutineManager.Instance.Move(this.transform, Button.transform, ReleasedButtonPosition.transform.position, TiggeredButtonPosition.transform.position, 0.2f);
            proceed = true;
            UnlockValidationBuzzer();
        }
    }

    public void Release()
    {
        // Release does nothing while locked, so the button stays down and the bar keeps its fill.
        if (!locked && isTriggered)
        {
            this.GetComponent<AudioSource>().Stop();
            lastControllerTriggeringTheBuzzer = null;
            isTriggered = false;
            ReleaseFeedback();
        }
    }

    public void LockValidationBuzzer()
    {
        locked = true;
    }

    public void UnlockValidationBuzzer()
    {
        locked = false;
    }

    public void ResetBuzzer()
    {
        Button.transform.position = ReleasedButtonPosition.transform.position;
        isTriggered = false;
        LoadingWidget.fillAmount = 0;
    }

    public void ProceedToNextExercice(bool value)
    {
        proceed = value;
    }

    private void TriggeredFeedback()
    {
        CoroutineManager.Instance.Move(this.transform, Button.transform, ReleasedButtonPosition.transform.position, TiggeredButtonPosition.transform.position, 0.2f);
        // Loading only starts when a session is running and at least one edge exists; otherwise
        // the press just moves the button.
        if (ExerciceManager.Instance.SessionInProgress == true && EdgesManager.Instance.GetEdges(true).Count > 0)
        {
            this.GetComponent<AudioSource>().volume=0.2f;
            this.GetComponent<AudioSource>().clip = LoadingSound;
            float duration = this.GetComponent<AudioSource>().clip.length;
            // Starts the sound at the point matching the current fill, so the sound and the bar
            // resume together after a partial release; for example, a 4 s clip at fill 0.25 starts
            // at 1 s.
            this.GetComponent<AudioSource>().time = duration * LoadingWidget.fillAmount;
            this.GetComponent<AudioSource>().Play();
            StartCoroutine(IncreasingLoadingWidget(TimeUntilValidation, delta => {
                LoadingWidget.fillAmount = delta;
                if (!inProcess)
                {
                    if (LoadingWidget.fillAmount >= 1)
                    {
                        inProcess = true;
                        ExerciceManager.Instance.EndExercice();
                    }
                }
            }));
            inProcess = false;
        }


    }

    private void ReleaseFeedback()
    {
        if (Button.transform.position != ReleasedButtonPosition.transform.position)
        {
            CoroutineManager.Instance.Move(this.transform, Button.transform, Button.transform.position, ReleasedButtonPosition.transform.position, 0.4f);
        }
        if (LoadingWidget.fillAmount > 0)
        {
            StartCoroutine(DecreaseLoadingWidget());
        }

    }

    /// <summary>
    /// Drains the bar by 0.01 per frame, so a full bar empties in about 100 frames. A new press
    /// stops the drain so the fill can resume from its current level, and any overshoot below zero
    /// is clamped to 0.
    /// </summary>
    IEnumerator DecreaseLoadingWidget()
    {
        while (LoadingWidget.fillAmount > 0)
        {
            if (isTriggered)
            {
                break;
            }
            LoadingWidget.fillAmount -= 0.01f;
            yield return new WaitForEndOfFrame();
        }
        if (LoadingWidget.fillAmount < 0)
        {
            LoadingWidget.fillAmount = 0;
        }
    }


    public void PlayAudioFeedBackRightAnswer()
    {
        this.GetComponent<AudioSource>().Stop();
        this.GetComponent<AudioSource>().volume=0.1f;
        this.GetComponent<AudioSource>().clip = RightAnwserSound;
        this.GetComponent<AudioSource>().Play();
    }
    public void PlayAudioFeedBackWrongAnswer()
    {
        this.GetComponent<AudioSource>().Stop();
        this.GetComponent<AudioSource>().volume=0.1f;
        this.GetComponent<AudioSource>().clip = WrongAnwserSound;
        this.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Elapsed time is derived from the current fill, so holding the button resumes the fill rather
    /// than restarting it. With duration 3 and fill 0.5, time starts at 1.5 and 1.5 s remain. The
    /// callback first reports 0, then reports time / duration each frame until the duration passes
    /// or the button is released. It reports 1 at the end only if the button is still pressed.
    /// </summary>
    public IEnumerator IncreasingLoadingWidget(float duration, System.Action<float> callback)
    {

        float time = LoadingWidget.fillAmount * duration;
        callback(0.0f);

        while(time < duration)
        {
            if (isTriggered == false)
            {
                break;
            }
            time += Time.deltaTime;
            callback(time / duration);
            yield return new WaitForEndOfFrame();
        }

        if (isTriggered)
        {
            callback(1.0f);
        }

    }

    public Vector3 InteractablePosition()
    {
        return TriggerSphere.transform.position;
    }

    public float GetButtonRadius()
    {
        // Half the diagonal of the sphere's world bounding box; controllers use it as the press
        // radius.
        return TriggerSphere.GetComponent<Renderer>().bounds.extents.magnitude;
    }

    /// <summary>
    /// Never ends on its own, so the caller must stop it. It shows the default material for 1.3 ×
    /// blinkingTime and the blinking one for blinkingTime, in real time, so the time scale does not
    /// affect it.
    /// </summary>
    public IEnumerator ButtonBlinkingAnimation()
    {
        while (true)
        {
            Button.GetComponent<MeshRenderer>().material = defaultButtonColor;
            yield return new WaitForSecondsRealtime(blinkingTime*1.3f);
            Button.GetComponent<MeshRenderer>().material = blinkingButtonColor;
            yield return new WaitForSecondsRealtime(blinkingTime);
        }
    }

    /// <summary>
    /// Polls proceed each frame and runs the callback once it is true; a press on the locked buzzer
    /// or ProceedToNextExercice(true) can set it.
    /// </summary>
    public IEnumerator WaitForProceedConfirmaton(System.Action callback)
    {
        while (!proceed)
        {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("We stop waiting for the condition");
        callback();
    }

}
