/*
 * Starts the exercise when its start button is clicked, or automatically after a delay given on
 * the command line. Start reads the milliseconds after "--autostart" and shows the countdown
 * canvas only for a positive delay. Update then advances the countdown text and radial fill, and
 * once time is up it clicks the active start button or starts directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatientManager_AutoStart_Exercice : MonoBehaviour
{
    public bool simulateGPV3 = false;
    
    public Button startButton;

    [Header("Wait canvas")]
    public GameObject canvas;
    public Text timeBeforeStartText;
    public Image timerClockwise;

    bool _skipMainMenu;

    bool _autoStartScene;
    float _autoStartAfterSeconds;

    bool _exerciceStarted;

    float _elapsedTime;

    void Start()
    {
        canvas.SetActive(false);

        _autoStartScene = false;

        _skipMainMenu = CommandLineArgs.Contains("autostart");

        if(startButton != null)
        {
            startButton.onClick.AddListener(()=>
            {
                StartExercice();
            });
            Debug.Log("Listener added to the button");
        }

        // The delay must directly follow the exact, case-sensitive "--autostart". With nothing
        // after it, auto start stays off. A non-integer leaves the delay at 0, so the exercise
        // starts on the first Update.
        int autoStartIndex = CommandLineArgs.Args.IndexOf("--autostart");
        if(autoStartIndex > -1 && autoStartIndex + 1 < CommandLineArgs.Args.Count)
        {
            _autoStartScene = true;

            if(int.TryParse(CommandLineArgs.Args[autoStartIndex+1], out int autoStartDelayMs))
            {
                // Milliseconds become seconds, floored at zero: "2500" gives 2.5, "-100" gives 0.
                _autoStartAfterSeconds = Mathf.Max(autoStartDelayMs / 1000.0f, 0);
            }

            Debug.Log("[GPV3] Exercice : AutoStart needed after " + _autoStartAfterSeconds.ToString() + "s");


            canvas.SetActive(_autoStartAfterSeconds > 0);
        }
    }

    void StartExercice()
    {
        _exerciceStarted = true;
        canvas.SetActive(false);
        Debug.Log("[GPV3] Exercice : Button triggered !");
    }

    void Update()
    {
        if(!_autoStartScene || _exerciceStarted)
        {
            return;
        }

        _elapsedTime += Time.deltaTime;

        float timeBeforeStartArround = Mathf.Max(_autoStartAfterSeconds - _elapsedTime, 0);
        // Whole seconds go in large text and one tenths digit in small text: 3.74 left shows "3"
        // and ",7".
        timeBeforeStartText.text = "<size=200>" + ((int)Mathf.Floor(timeBeforeStartArround)).ToString("F0") + "</size><size=50>," + ((int)((timeBeforeStartArround - Mathf.Floor(timeBeforeStartArround)) * 10.0f)).ToString("D1") + "</size>";

        // A zero delay skips the fill and avoids dividing by zero.
        if(_autoStartAfterSeconds != 0)
        {
            timerClockwise.fillAmount = _elapsedTime / _autoStartAfterSeconds;
        }

        if(_elapsedTime >= _autoStartAfterSeconds)
        {
            Debug.Log("[GPV3] Exercice : AutoStart triggered");
            if(startButton && startButton.gameObject.activeInHierarchy)
            {
                startButton.onClick.Invoke();
                Debug.Log("Trigger start button listener");
            }
            else
            {
                StartExercice();
            }
        }
    }
}
