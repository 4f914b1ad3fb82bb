/*
 * Singleton that maps each GameController-tagged object by name, holds the detection and
 * forgetting distances that controllers copy, sends haptic pulses and turns SteamVR trigger
 * presses into drawing actions. The trigger action's down and up events for both hands feed
 * TriggerDown and TriggerUp. These look up the matching controller by its fixed name and call its
 * ControllerBehavior. A pair of flags per hand makes each press and each release act once, even if
 * the event repeats.
 */
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class ControllersManager : MonoBehaviour
{

    /// <summary>
    /// Keyed by GameObject name; the handlers expect the keys "Controller (left)" and "Controller
    /// (right)".
    /// </summary>
    Dictionary<string, GameObject > controllerMap;

    [SerializeField] private SteamVR_Action_Boolean edgeCreate;
    [SerializeField] private SteamVR_Action_Vibration hapticFeedback;

    [SerializeField] private float detectionDistance;
    [SerializeField] private float forgettingDistance;
    private float MinForgettingDistance;
    private float MinDetectionDistance;

    public GameObject[] sceneControllers;

    /// <summary>
    /// A down event sets its hand's Down flag and clears the Up flag, and an up event does the
    /// reverse, so a repeated event of the same kind is ignored until the other kind arrives.
    /// </summary>
    private bool alreadyTriggerDownLeft;

    private bool alreadyTriggerDownRight;

    private bool alreadyTriggerUpLeft;

    private bool alreadyTriggerUpRight;

    private static ControllersManager _instance;

    public static ControllersManager Instance
    {
        get { return _instance; }
    }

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

    void Start()
    {

        controllerMap = new Dictionary<string, GameObject>();
        // Controllers must exist and be tagged when Start runs; two with the same name would make
        // Dictionary.Add throw.
        sceneControllers = GameObject.FindGameObjectsWithTag("GameController");



        foreach (GameObject current in sceneControllers)
        {
            controllerMap.Add(current.name, current);
        }

        alreadyTriggerUpLeft = false;
        alreadyTriggerUpRight = false;
        alreadyTriggerDownLeft = false;
        alreadyTriggerDownRight = false;

        // Listeners are added for each hand separately; TriggerDown and TriggerUp branch on the
        // source.
        edgeCreate.AddOnStateDownListener(TriggerDown, SteamVR_Input_Sources.LeftHand);
        edgeCreate.AddOnStateUpListener(TriggerUp, SteamVR_Input_Sources.LeftHand);
        edgeCreate.AddOnStateDownListener(TriggerDown, SteamVR_Input_Sources.RightHand);
        edgeCreate.AddOnStateUpListener(TriggerUp, SteamVR_Input_Sources.RightHand);


    }


    public float GetMinForgettingDistance()
    {
        return MinForgettingDistance;
    }

    public float GetMinDetectionDistance()
    {
        return MinDetectionDistance;
    }
    /// <summary>
    /// Controllers keep their own copies of the distances, so after storing new values each
    /// controller is told to copy them again.
    /// </summary>
    public void UpdateDetection(float newDetection, float newForgetting)
    {
        SetDetectionDistance(newDetection);
        SetForgettingDistance(newForgetting);

        foreach (GameObject controller in sceneControllers)
        {
            controller.GetComponent<ControllerBehavior>().UpdateDistances();
        }

    }
    private void SetDetectionDistance(float newDistance)
    {
        detectionDistance = newDistance;
    }
    private void SetForgettingDistance(float newDistance)
    {
        forgettingDistance = newDistance;
    }

    internal float GetForgettingDistance()
    {
        return forgettingDistance;
    }
    
    internal float GetDetectionDistance()
    {
        return detectionDistance;
    }

    /// <summary>
    /// Any name other than the left controller's goes to the right hand. The arguments are passed
    /// to Execute as delay 0, duration, frequency and amplitude.
    /// </summary>
    public void VibrateController(string controllerName, float vibrationDuration, float frequence, float intensity)
    {
        if (controllerName == "Controller (left)")
        {
            hapticFeedback[SteamVR_Input_Sources.LeftHand].Execute(0f, vibrationDuration, frequence, intensity);
        }
        else
        {
            hapticFeedback[SteamVR_Input_Sources.RightHand].Execute(0f, vibrationDuration, frequence, intensity);
        }
    }

    private void TriggerDown(SteamVR_Action_Boolean fromAction, SteamVR_Input_Sources fromSource)
    {

        // Presses are ignored while paused but releases in TriggerUp are not, so a drag started
        // before a pause still ends.
        if(!Variables.Instance.IsGameInPause())
        {

        
            switch (fromSource)
            {
                    case SteamVR_Input_Sources.LeftHand:
                        alreadyTriggerUpLeft = false;
                            if (!alreadyTriggerDownLeft)
                            {
                                alreadyTriggerDownLeft = true;
                                // A highlighted vertex takes priority and starts an edge;
                                // otherwise a highlighted edge is deleted. The controller glows
                                // only when one of these happens.
                                if (controllerMap["Controller (left)"].GetComponent<ControllerBehavior>().closestVertex != null)
                                {
                                    controllerMap["Controller (left)"].GetComponent<ControllerBehavior>().StartDrawEdge();
                                    controllerMap["Controller (left)"].GetComponent<ControllerBehavior>().Glow();
                                }
                                else if (controllerMap["Controller (left)"].GetComponent<ControllerBehavior>().closestEdge != null)
                                {
                                    controllerMap["Controller (left)"].GetComponent<ControllerBehavior>().DestroySelectedEdge();
                                    controllerMap["Controller (left)"].GetComponent<ControllerBehavior>().Glow();
                                }
                            }
                        break;
                    case SteamVR_Input_Sources.RightHand:
                        alreadyTriggerUpRight = false;
                            if (!alreadyTriggerDownRight)
                            {
                                alreadyTriggerDownRight = true;
                                if (controllerMap["Controller (right)"].GetComponent<ControllerBehavior>().closestVertex != null)
                                {
                                    controllerMap["Controller (right)"].GetComponent<ControllerBehavior>().StartDrawEdge();
                                    controllerMap["Controller (right)"].GetComponent<ControllerBehavior>().Glow();
                                }
                                else if (controllerMap["Controller (right)"].GetComponent<ControllerBehavior>().closestEdge != null)
                                {
                                    controllerMap["Controller (right)"].GetComponent<ControllerBehavior>().DestroySelectedEdge();
                                    controllerMap["Controller (right)"].GetComponent<ControllerBehavior>().Glow();
                                }
                            }
                        break;
            }
        }
    }

    /// <summary>
    /// A release turns off the glow and calls StopDrawingEdge whether or not a drag was started.
    /// </summary>
    private void TriggerUp(SteamVR_Action_Boolean fromAction, SteamVR_Input_Sources fromSource)
    {

        switch(fromSource)
        {
            case SteamVR_Input_Sources.LeftHand:
                    alreadyTriggerDownLeft = false;
                        if (!alreadyTriggerUpLeft)
                        {
                            controllerMap["Controller (left)"].GetComponent<ControllerBehavior>().StopGlowing();
                            alreadyTriggerUpLeft = true;
                            controllerMap["Controller (left)"].GetComponent<ControllerBehavior>().StopDrawingEdge();
                        }
                break;
            case SteamVR_Input_Sources.RightHand:
                alreadyTriggerDownRight = false;
                    if (!alreadyTriggerUpRight)
                    {
                        controllerMap["Controller (right)"].GetComponent<ControllerBehavior>().StopGlowing();
                        alreadyTriggerUpRight = true;
                        controllerMap["Controller (right)"].GetComponent<ControllerBehavior>().StopDrawingEdge();
                    }
                break;
        }
    }
}
