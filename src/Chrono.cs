/*
 * Singleton stopwatch that, while running, adds frame time to both a session total and a
 * per-exercise time and pushes both to Variables each frame. A single flag drives both timers, so
 * pausing, resuming or stopping either one affects both, while each Start method resets only its
 * own counter.
 */
using UnityEngine;


public class Chrono : MonoBehaviour 
{

    private static Chrono _instance;

    [SerializeField] private float SessionTime;
    [SerializeField] private float currentExerciceTime;
    [SerializeField] private bool isChronoStarted;

	public static Chrono Instance => _instance;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this.transform.gameObject);
        }
    }

    // Use this for initialization
    void Start () 
    {
        currentExerciceTime = 0;
        SessionTime = 0;
        isChronoStarted = false;
    }

    void Update () {
        if (isChronoStarted)
        {
            SessionTime += Time.deltaTime;
            currentExerciceTime += Time.deltaTime;
            Variables.Instance.SetCurrentTime(currentExerciceTime); 
            Variables.Instance.SetSessionTime(SessionTime);
        }
	}

    public void StartExerciceChrono()
    {
        currentExerciceTime = 0;
        Variables.Instance.SetCurrentTime(currentExerciceTime);
        isChronoStarted = true;
    }

    public void StartGlobalChrono()
    {
        SessionTime = 0;
        Variables.Instance.SetSessionTime(SessionTime);
        isChronoStarted = true;
    }

    public void StopExerciceChrono()
    {
        Variables.Instance.SetCurrentTime(currentExerciceTime);
        Variables.Instance.StoreLastTime();
        isChronoStarted = false;
    }

    public void StopGlobalChrono()
    {
        // Writes the session total into the current-time slot of Variables, so that slot then
        // holds the whole session time.
        Variables.Instance.SetCurrentTime(SessionTime);
        isChronoStarted = false;
    }

    public void PauseChrono()
    {
        isChronoStarted = false;
    }

    public void ResumeChrono()
    {
        isChronoStarted = true;
    }
}
