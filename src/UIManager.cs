/*
 * Switches the exercise configuration screen between layouts and mirrors exercise settings onto
 * its controls. One instance is exposed through Instance. The layout methods show or hide blocks,
 * the Tick methods set toggle states, and difficulty, preset and hand choices go to
 * DifficultyToggleBlockButton.Instance, which marks buttons active or inactive. Warning and
 * EmptySpace are kept opposite each other, and so are the pause button and the paused panel.
 */
using UnityEngine;
using UnityEngine.UI;
using VirtualisDevelopment.Parameters;
using Valve.VR;

public class UIManager : MonoBehaviour
{

    [SerializeField] private GameObject durationBlock;

    [Space]
    [Header("Exercice parameters")]
    [SerializeField] private Toggle duplicationToggle;
    [SerializeField] private Toggle mirrorToggle;
    [SerializeField] private Toggle rotationToggle;
    [SerializeField] private Toggle multipleRotationsToggle;
    [SerializeField] private Toggle multipleMirrorsToggle;
    [SerializeField] private Toggle ghostToggle;
    [SerializeField] private GameObject difficultyButtonGroup;
    [SerializeField] private Button easyButton;
    [SerializeField] private Button mediumButton;
    [SerializeField] private Button hardButton;

    [SerializeField] private Button veryEasyButtonPreset;
    [SerializeField] private Button easyButtonPreset;
    [SerializeField] private Button mediumButtonPreset;
    [SerializeField] private Button hardButtonPreset;
    [SerializeField] private Button extremeButtonPreset;

    [Space]
    [Header("Tweaks")]
    [SerializeField] private Button leftHand;
    [SerializeField] private Button rightHand;
    [SerializeField] private GameObject enableGhostToggle;
    [SerializeField] private GameObject matrixSizeSlidder;    


    [Space]
    [SerializeField] private GameObject SkipButton;
    [SerializeField] private GameObject Warning;
    [SerializeField] private GameObject EmptySpace;
    [SerializeField] private GameObject AvgEasy;
    [SerializeField] private GameObject AvgMedium;
    [SerializeField] private GameObject AvgHard;
    [SerializeField] private GameObject PauseButton;
    [SerializeField] private GameObject StartButton;
    [SerializeField] private GameObject PausedPannel;
    private static UIManager _instance;

    public static UIManager Instance { get { return _instance; } }

    /// <summary>
    /// Keeps the first instance as the singleton; a later copy destroys its whole GameObject, so
    /// Instance is null until some Awake has run.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else {Destroy(gameObject);}
    }

    void Start() 
    {
    }

    /// <summary>
    /// Same as LoadStartingUI except that durationBlock stays hidden; SkipButton is hidden in both
    /// and the warning is cleared.
    /// </summary>
    public void LoadGPIntializedStartingUI()
    {
        durationBlock.SetActive(false);

        duplicationToggle.transform.gameObject.SetActive(true);
        mirrorToggle.transform.gameObject.SetActive(true); 
        rotationToggle.transform.gameObject.SetActive(true); 
        multipleRotationsToggle.transform.gameObject.SetActive(true); 
        multipleMirrorsToggle.transform.gameObject.SetActive(true);
        difficultyButtonGroup.transform.gameObject.SetActive(true);
        enableGhostToggle.SetActive(true);
        matrixSizeSlidder.SetActive(true);
        SkipButton.SetActive(false);
        ClearWarning();
    }   

    /// <summary>
    /// Starting layout with the duration block visible; every parameter control is shown and
    /// SkipButton is hidden.
    /// </summary>
    public void LoadStartingUI()
    {
        durationBlock.SetActive(true);

        duplicationToggle.transform.gameObject.SetActive(true);
        mirrorToggle.transform.gameObject.SetActive(true); 
        rotationToggle.transform.gameObject.SetActive(true); 
        multipleRotationsToggle.transform.gameObject.SetActive(true); 
        multipleMirrorsToggle.transform.gameObject.SetActive(true);
        difficultyButtonGroup.transform.gameObject.SetActive(true);
        enableGhostToggle.SetActive(true);
        matrixSizeSlidder.SetActive(true);
        SkipButton.SetActive(false);
        ClearWarning();
    }

    /// <summary>
    /// Layout while a session runs: duration hidden, SkipButton shown, parameter controls still
    /// visible, warning cleared.
    /// </summary>
    public void SessionLaunchedUI()
    {
        durationBlock.SetActive(false);

        duplicationToggle.transform.gameObject.SetActive(true);
        mirrorToggle.transform.gameObject.SetActive(true); 
        rotationToggle.transform.gameObject.SetActive(true); 
        multipleRotationsToggle.transform.gameObject.SetActive(true); 
        multipleMirrorsToggle.transform.gameObject.SetActive(true);
        difficultyButtonGroup.transform.gameObject.SetActive(true);
        enableGhostToggle.SetActive(true);
        matrixSizeSlidder.SetActive(true);
        SkipButton.SetActive(true);
        ClearWarning();
    }

    /// <summary>
    /// The warning takes the place of EmptySpace; the activeSelf check makes repeated calls no-ops,
    /// and ClearWarning reverses both steps.
    /// </summary>
    public void DisplayWarning()
    {
        if(Warning.activeSelf == false)
        {
            Warning.SetActive(true);
            EmptySpace.SetActive(false);
        }
    }
    public void ClearWarning()
    {
        if(Warning.activeSelf == true)
        {
            Warning.SetActive(false);
            EmptySpace.SetActive(true);
        }
    }
 
    /// <summary>
    /// Only ever shows the average-time block; nothing in this class hides it again.
    /// </summary>
    public void DisplayAverageTimeEasy()
    {
        if(AvgEasy.activeSelf == false)
        {
            AvgEasy.SetActive(true);
        }

    }

    public void DisplayAverageTimeMedium()
    {
        if(AvgMedium.activeSelf == false)
        {
            AvgMedium.SetActive(true);
        }

    }

    public void DisplayAverageTimeHard()
    {
        if(AvgHard.activeSelf == false)
        {
            AvgHard.SetActive(true);
        }

    }

    /// <summary>
    /// Setting isOn from code acts like a user click when the value changes, so any onValueChanged
    /// listeners on the toggle also run.
    /// </summary>
    public void TickDuplicationBox(bool value)
    {
        duplicationToggle.isOn = value;
    }

    public void TickMirrorBox(bool value)
    {
        mirrorToggle.isOn = value;
    }

    public void TickRotationBox(bool value)
    {
        rotationToggle.isOn = value;
    }

    public void TickMutipleRotationsBox(bool value)
    {
        multipleRotationsToggle.isOn = value;
    }

    public void TickMultipleMirrorsBox(bool value)
    {
        multipleMirrorsToggle.isOn = value;
    }
    public void TickGhostBox(bool value)
    {
        ghostToggle.isOn = value;
    }

    /// <summary>
    /// Maps easy, medium and hard to button indices 0, 1 and 2 for ButtonActiveBehavior, always
    /// with false as the second argument; any other Difficulty value does nothing.
    /// </summary>
    public void SelectDifficulty(Difficulty difficulty)
    {
        switch (difficulty)
        {
            case Difficulty.easy:
                DifficultyToggleBlockButton.Instance.ButtonActiveBehavior(0,false);
                break;
            case Difficulty.medium:
                DifficultyToggleBlockButton.Instance.ButtonActiveBehavior(1,false);
                break;
            case Difficulty.hard:
                DifficultyToggleBlockButton.Instance.ButtonActiveBehavior(2,false);
                break;
        }
    }

    /// <summary>
    /// Writes RawValue on the SliderBlockV2 component of the slider object, looking the component
    /// up again on each call.
    /// </summary>
    public void ChangeGridSizeValue(float value)
    {
        matrixSizeSlidder.GetComponent<SliderBlockV2>().RawValue = value; 
    }

    /// <summary>
    /// Clears all five presets before activating the clicked one, so only it stays active.
    /// Variables then picks the preset by the button's GameObject name, so renaming that button
    /// changes which preset is selected.
    /// </summary>
    public void SelectPreset(Button presetChoiceButton)
    {
        UnselectAllPreset(true);
        DifficultyToggleBlockButton.Instance.Activate(presetChoiceButton);
        Variables.Instance.SelectPreset(presetChoiceButton.name);
    }

    /// <summary>
    /// With false nothing happens; only a true argument deactivates the five preset buttons.
    /// </summary>
    public void UnselectAllPreset(bool isCalledFromClick)
    {
        if (isCalledFromClick) {
            DifficultyToggleBlockButton.Instance.Deactivate(veryEasyButtonPreset);
            DifficultyToggleBlockButton.Instance.Deactivate(easyButtonPreset);
            DifficultyToggleBlockButton.Instance.Deactivate(mediumButtonPreset);  
            DifficultyToggleBlockButton.Instance.Deactivate(hardButtonPreset);
            DifficultyToggleBlockButton.Instance.Deactivate(extremeButtonPreset);          
        }
    }

    /// <summary>
    /// The left and right hand buttons are kept exclusive: one is activated and the other
    /// deactivated.
    /// </summary>
    public void ActivateLeftHand()
    {
        DifficultyToggleBlockButton.Instance.Activate(leftHand);
        DifficultyToggleBlockButton.Instance.Deactivate(rightHand);
    }

    public void ActivateRightHand()
    {
        DifficultyToggleBlockButton.Instance.Activate(rightHand);
        DifficultyToggleBlockButton.Instance.Deactivate(leftHand);
    }

    /// <summary>
    /// Hides the pause button while the paused panel is shown; UnpausedInterface swaps them back.
    /// </summary>
    public void PausedInterface()
    {
        PauseButton.SetActive(false);
        PausedPannel.SetActive(true);
    }

    public void UnpausedInterface()
    {
        PauseButton.SetActive(true);
        PausedPannel.SetActive(false);
    }
}
