/*
 * When the command line holds an autostart argument, clicks the menu's start button once it is
 * active in the hierarchy, after WaitFrameCount end-of-frame waits. The Image on this object stays
 * enabled only while autostart is requested.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class PatientManager_AutoStart_Menu : MonoBehaviour
{
    public bool debug_simulateGPv3Args = false;

    public int WaitFrameCount = 3;
    public Button startButton;

    bool _autoStartNeeded;
    bool autostarted;

    private Image _autoStartImage;

    void Awake()
    {
        _autoStartImage = GetComponent<Image>();
        if(_autoStartImage != null)
        {
            _autoStartImage.enabled = true;
        }
    }

    void Start()
    {
        _autoStartNeeded = CommandLineArgs.Contains("autostart");

        if(_autoStartNeeded)
        {
            Debug.Log("[GPV3] Menu : AutoStart needed");
        }
        else if(_autoStartImage != null)
        {
            _autoStartImage.enabled = false;    
        }
    }

    void Update()
    {
        if(_autoStartNeeded && startButton && startButton.gameObject.activeInHierarchy && !autostarted)
        {
            // Setting the flag before starting the coroutine keeps later frames from launching a
            // second one.
            autostarted = true;
            StartCoroutine(ChangeSceneAfterFrame());
            Debug.Log("[GPV3] Menu : AutoStart triggered");
        }
    }

    IEnumerator ChangeSceneAfterFrame()
    {
        // The first wait ends the current frame. A zero or negative count invokes onClick at once,
        // inside Update.
        for(int i = 0; i < WaitFrameCount; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        startButton.onClick.Invoke();
    }
}
