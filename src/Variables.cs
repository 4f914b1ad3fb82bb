using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Virtualis;
using Virtualis.PatientManager;
using Virtualis.PatientManager.Settings;

/// <summary>
/// A singleton used to store the different session's variables needed or wanted by the other classes.
/// </summary>
public class Variables : MonoBehaviour
{
    // Singleton
    private static Variables _instance;
    /// <summary>
    /// Filled by Awake with the first instance; any later copy destroys its own GameObject.
    /// </summary>
    public static Variables Instance { get { return _instance; } }

    // References
    [SerializeField]
    private InputField TimeInput;

    // Exercice parameters
    [Header("Exercice parameters"), SerializeField]
    private bool duplication;
    [SerializeField]
    private bool singleRotation;
    [SerializeField]
    private bool singleMirror;
    [SerializeField]
    private bool multipleRotations;
    [SerializeField]
    private bool multipleMirrors;
    [SerializeField]
    private float SessionDuration;
    [SerializeField]
    private Difficulty ShapeDifficulty;
    [SerializeField]
    private float gridSize;

    // Infinite Session variable
    private bool infiniteSession = false;

    // Gameplay options
    [Space, Header("Gameplay options"), SerializeField]
    private bool isLeftHandedMode;
    [SerializeField]
    private bool GhostEnabled;

    // Session variables
    [Space, Header("Session variables"), SerializeField]
    private bool isPaused;
    [SerializeField]
    private bool isSessionStarted;
    [SerializeField]
    private uint vertexAmountPerDimension;
    [SerializeField]
    private string LoadedShape;
    [SerializeField]
    private string RotationInX;
    [SerializeField]
    private string RotationInY;
    [SerializeField]
    private string RotationInZ;
    [SerializeField]
    private int[] storedRotations = new int[3];

    [SerializeField]
    private int ExercicesDone;
    [SerializeField]
    private int ExercicesDoneRight;
    [SerializeField]
    private int ExercicesDoneWrong;

    [SerializeField]
    private float currentTime;
    [SerializeField]
    private float SessionTime;
    [SerializeField]
    private float lastTime;
    [SerializeField]
    private float averageTime;

    [SerializeField]
    private bool SessionInProgress;
    private int valuesAddedToAverage;
    private float totalTime;
    [SerializeField]
    private Text UIScore;
    [SerializeField]
    private Text AverageTime;
    [SerializeField]
    private Text Countdown;

    private bool GPinitialized = false;
    private bool needGPInitialization = false;

    // Getting instances and starting values
    private void Awake()
    {
        // The listener only raises a flag, so Update loads the platform parameters on the main
        // loop on the next frame.
        Communication.OnInitialization.AddListener(RequestGPInitialization);

        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    private void RequestGPInitialization()
    {
        needGPInitialization = true;
    }

    private void OnDestroy()
    {
        Communication.OnInitialization.RemoveListener(RequestGPInitialization);
    }

    /// <summary>
    /// Start sets the defaults for a session with no platform. LoadGPParameters overwrites them
    /// once the platform initialises.
    /// </summary>
    private void Start()
    {
        // Setting language
        CommonSettings.SetI2Language();
        // Setting default values
        duplication = true;
        singleRotation = true;
        singleMirror = true;
        multipleRotations = false;
        multipleMirrors = false;
        isLeftHandedMode = false;
        SessionInProgress = false;
        // Grid size is stored in scene units, but the UI and the platform use hundredths: 0.4 is
        // shown as 40.
        gridSize = 0.4f;
        UIManager.Instance.ChangeGridSizeValue(gridSize * 100);
        isPaused = false;
        isSessionStarted = false;

        // Session duration is in seconds: 900 s is 15 minutes.
        SessionDuration = 900;

        // Updating the UI
        UIManager.Instance.TickDuplicationBox(true);
        UIManager.Instance.LoadStartingUI();

        // Updating example cube material according to language
        ExampleCube.Instance.ChangeMaterialToMatchLanguage();
    }

    /// <summary>
    /// Platform parameters take priority on any frame where they are pending. GPinitialized makes
    /// them load only once, so later UI edits are not overwritten.
    /// </summary>
    void Update()
    {
        if (needGPInitialization && !GPinitialized)
        {
            LoadGPParameters();
        }
        else if(Input.GetKeyDown("space"))
        {
            if (!isSessionStarted)
            {
                StartExercices();
                UIManager.Instance.UnpausedInterface();
            }
            else if (!isPaused)
            {
                UIManager.Instance.PausedInterface();
                Pause();
            }
            else
            {
                UIManager.Instance.UnpausedInterface();
                // StartExercices on a paused session only unpauses. It does not start a new
                // session.
                StartExercices();
            }
        }
    }

    public void SendAllResultToGP()
    {
        GPv3.SetResult("exercicesDoneRight", ExercicesDoneRight);
        GPv3.SetResult("totalExercicesDone", ExercicesDone);
        GPv3.SetResult("averageTime", averageTime);
        Communication.UpdateAllResults();
    }

    /// <summary>
    /// The flag is set first, so this runs once even if a later call in this method throws.
    /// </summary>
    private void LoadGPParameters()
    {
        GPinitialized = true;

        UIManager.Instance.LoadGPIntializedStartingUI();

        //Load param
        ShapeDifficulty = (Difficulty)GPv3.GetParameter<int>("difficulty");
        UIManager.Instance.SelectDifficulty(ShapeDifficulty);

        duplication = GPv3.GetParameter<bool>("duplication");
        UIManager.Instance.TickDuplicationBox(duplication);

        singleMirror = GPv3.GetParameter<bool>("mirror");
        UIManager.Instance.TickMirrorBox(singleMirror);

        singleRotation = GPv3.GetParameter<bool>("rotation");
        UIManager.Instance.TickRotationBox(singleRotation);

        multipleMirrors = GPv3.GetParameter<bool>("multipleMirrors");
        UIManager.Instance.TickMultipleMirrorsBox(multipleMirrors);

        multipleRotations = GPv3.GetParameter<bool>("multipleRotations");
        UIManager.Instance.TickMutipleRotationsBox(multipleRotations);

        // The scene is mirrored only when the loaded hand differs from the layout shown, which
        // the UI may already have switched.
        InvertScene(GPv3.GetParameter<bool>("hand"));

        GhostEnabled = GPv3.GetParameter<bool>("showGhost");
        UIManager.Instance.TickGhostBox(GhostEnabled);

        SessionDuration = GPv3.GetParameter<int>("SESSION_DURATION");

        // The platform gives the grid size in hundredths: 40 becomes 0.4.
        gridSize = GPv3.GetParameter<float>("matrixSize") * 0.01f;
        UIManager.Instance.ChangeGridSizeValue(gridSize * 100);

        // Updating example cube material according to language
        ExampleCube.Instance.ChangeMaterialToMatchLanguage();
    }

    /// <summary>
    /// Pause the game.
    /// </summary>
    public void Pause()
    {
        isPaused = true;
        UIManager.Instance.PausedInterface();
        Chrono.Instance.PauseChrono();
        Buzzer.Instance.LockValidationBuzzer();
    }

    /// <summary>
    /// Cancel the pause state of the game.
    /// </summary>
    public void UnPause()
    {
        isPaused = false;
        UIManager.Instance.UnpausedInterface();
        Chrono.Instance.ResumeChrono();
        Buzzer.Instance.UnlockValidationBuzzer();
    }

    #region Session

    /// <summary>
    /// Launch the game.
    /// </summary>
    public void StartExercices()
    {
        if (isPaused)
        {
            UnPause();
        }
        else if (!isSessionStarted)
        {
            // A duration of zero or less switches to an endless session. From then on
            // SetSessionTime never ends it.
            if (SessionDuration <= 0 && !infiniteSession)
            {
                infiniteSession = true;
            }
            isSessionStarted = true;
            Debug.Log("Starting session with " + SessionDuration.ToString() + " " + ShapeDifficulty.ToString());

            Dictionary<string, bool> options = new Dictionary<string, bool>
            {
                {"Duplication",duplication},
                {"SingleRotation",singleRotation},
                {"SingleMirror",singleMirror},
                {"MultipleRotations",multipleRotations},
                {"MultipleMirrors",multipleMirrors}
            };

            // The options dictionary keys must match the keys built in UpdateOptions.
            ExerciceManager.Instance.StartSession(ShapeDifficulty, options);
            UIManager.Instance.SessionLaunchedUI();
            SessionInProgress = true;
        }
    }

    public void SelectPreset(string buttonName)
    {
        switch (buttonName)
        {
            case "VeryEasyPreset":
                LoadVeryEasyPreset();
                break;
            case "EasyPreset":
                LoadEasyPreset();
                break;
            case "MediumPreset":
                LoadMediumPreset();
                break;
            case "HardPreset":
                LoadHardPreset();
                break;
            case "ExtremePreset":
                LoadExtremePreset();
                break;
        }
    }

    public void LoadVeryEasyPreset()
    {
        // Easy shapes
        UIManager.Instance.SelectDifficulty(Difficulty.easy);
        // Duplication only
        UIManager.Instance.TickDuplicationBox(true);
        UIManager.Instance.TickMirrorBox(false);
        UIManager.Instance.TickRotationBox(false);
        UIManager.Instance.TickMultipleMirrorsBox(false);
        UIManager.Instance.TickMutipleRotationsBox(false);
    }

    public void LoadEasyPreset()
    {
        // Easy shapes
        UIManager.Instance.SelectDifficulty(Difficulty.easy);
        // Duplication + 1 rotation + 1 mirror
        UIManager.Instance.TickDuplicationBox(true);
        UIManager.Instance.TickMirrorBox(true);
        UIManager.Instance.TickRotationBox(true);
        UIManager.Instance.TickMultipleMirrorsBox(false);
        UIManager.Instance.TickMutipleRotationsBox(false);
    }

    public void LoadMediumPreset()
    {
        // Medium shapes
        UIManager.Instance.SelectDifficulty(Difficulty.medium);
        // Duplication + 1 rotation + 1 mirror
        UIManager.Instance.TickDuplicationBox(true);
        UIManager.Instance.TickMirrorBox(true);
        UIManager.Instance.TickRotationBox(true);
        UIManager.Instance.TickMultipleMirrorsBox(false);
        UIManager.Instance.TickMutipleRotationsBox(false);
    }

    public void LoadHardPreset()
    {
        // Hard shapes
        UIManager.Instance.SelectDifficulty(Difficulty.hard);
        // Duplication + 1 rotation + 1 mirror
        UIManager.Instance.TickDuplicationBox(true);
        UIManager.Instance.TickMirrorBox(true);
        UIManager.Instance.TickRotationBox(true);
        UIManager.Instance.TickMultipleMirrorsBox(false);
        UIManager.Instance.TickMutipleRotationsBox(false);
    }

    public void LoadExtremePreset()
    {
        // Hard shapes
        UIManager.Instance.SelectDifficulty(Difficulty.hard);
        // Duplication + 1 rotation + 1 mirror + dbl rotation + dbl mirror
        UIManager.Instance.TickDuplicationBox(true);
        UIManager.Instance.TickMirrorBox(true);
        UIManager.Instance.TickRotationBox(true);
        UIManager.Instance.TickMultipleMirrorsBox(true);
        UIManager.Instance.TickMutipleRotationsBox(true);
    }

    /// <summary>
    /// Each call flips the layout: it negates the buzzer's x position and y rotation. Two calls
    /// restore the original layout, so callers must call it only when handedness actually changes.
    /// </summary>
    private void MirrorScene()
    {
        MatricesManager.CanvasMatrix.ReplaceMatrix();
        MatricesManager.ModelMatrix.ReplaceMatrix();

        // The buzzer height is two thirds of the camera height: a camera at 1.5 puts it at 1.0.
        Buzzer.Instance.transform.position = new Vector3(-Buzzer.Instance.transform.position.x, SceneCamera.Instance.transform.position.y - SceneCamera.Instance.transform.position.y / 3, Buzzer.Instance.transform.position.z);
        Buzzer.Instance.transform.rotation = Quaternion.Euler(new Vector3(Buzzer.Instance.transform.rotation.eulerAngles.x, -Buzzer.Instance.transform.rotation.eulerAngles.y, Buzzer.Instance.transform.rotation.eulerAngles.z));
        Buzzer.Instance.ResetBuzzer();

        EdgesManager.Instance.RedrawEdges();

        // The example cube follows the model matrix on x and sits 0.3 units above it.
        ExampleCube.Instance.transform.position = new Vector3(MatricesManager.ModelMatrix.transform.position.x, MatricesManager.ModelMatrix.transform.position.y +0.3f, ExampleCube.Instance.transform.position.z);

        HeightAdapter.Instance.UpdateSceneObjectHeight();
    }

    /// <summary>
    /// Is the game in pause.
    /// </summary>
    /// <returns>True if the game is paused. False elsewhile.</returns>
    public bool IsGameInPause()
    {
        return isPaused;
    }

    /// <summary>
    /// Set the state of the duplication option.
    /// </summary>
    /// <param name="value">State of the option.</param>
    public void SetDuplicationBool(bool value)
    {
        duplication = value;
        UpdateOptions();
        GPv3.SetParameter<bool>("duplication", duplication);
        Communication.UpdateParameters("duplication");
        // A change made during a session is still stored and sent, but the UI shows a warning.
        if (SessionInProgress)
        {
            UIManager.Instance.DisplayWarning();
        }
    }

    /// <summary>
    /// Get the state of the duplication option.
    /// </summary>
    /// <returns>True if the shape can be duplicated. False elsewhile</returns>
    public bool GetDuplicationBool()
    {
        return duplication;
    }

    /// <summary>
    /// Set the state of the limited rotation option.
    /// </summary>
    /// <param name="value">The state of the option.</param>
    public void SetSingleRotationBool(bool value)
    {
        singleRotation = value;
        UpdateOptions();
        GPv3.SetParameter<bool>("rotation", singleRotation);
        Communication.UpdateParameters("rotation");
        if (SessionInProgress)
        {
            UIManager.Instance.DisplayWarning();
        }
    }

    /// <summary>
    /// Get the state of the limited rotation option.
    /// </summary>
    /// <returns>True if the shape can have 2 rotations at max. False elsewhile</returns>
    public bool GetSingleRotationBool()
    {
        return singleRotation;
    }

    /// <summary>
    /// Set the state of the limited mirror option.
    /// </summary>
    /// <param name="value">The state of the option.</param>
    public void SetSingleMirrorBool(bool value)
    {
        singleMirror = value;
        UpdateOptions();
        GPv3.SetParameter<bool>("mirror", singleMirror);
        Communication.UpdateParameters("mirror");
        if (SessionInProgress)
        {
            UIManager.Instance.DisplayWarning();
        }
    }
    /// <summary>
    /// Get the state of the limited mirror option.
    /// </summary>
    /// <returns>True if the shape can have one mirror at max. False elsewhile</returns>
    public bool GetSingleMirrorBool()
    {
        return singleMirror;
    }

    /// <summary>
    /// Set the state of the multiple rotations option.
    /// </summary>
    /// <param name="value">The state of the option.</param>
    public void SetMultipleRotationsBool(bool value)
    {
        multipleRotations = value;
        UpdateOptions();
        GPv3.SetParameter<bool>("multipleRotations", multipleRotations);
        Communication.UpdateParameters("multipleRotations");
        if (SessionInProgress)
        {
            UIManager.Instance.DisplayWarning();
        }
    }
    /// <summary>
    /// Get the state of the multiple rotations option.
    /// </summary>
    /// <returns>True if the shape can have 2+ rotations. False elsewhile</returns>
    public bool GetMultipleRotationsBool()
    {
        return multipleRotations;
    }

    /// <summary>
    /// Set the state of the multiple mirrors option.
    /// </summary>
    /// <param name="value">The state of the option.</param>
    public void SetMultipleMirrorsBool(bool value)
    {
        multipleMirrors = value;
        UpdateOptions();
        GPv3.SetParameter<bool>("multipleMirrors", multipleMirrors);
        Communication.UpdateParameters("multipleMirrors");
        if (SessionInProgress)
        {
            UIManager.Instance.DisplayWarning();
        }
    }

    public bool GetMultipleMirrorsBool()
    {
        return multipleMirrors;
    }

    public void SetGhostEnabled(bool value)
    {
        GhostEnabled = value;
        GPv3.SetParameter<bool>("showGhost", GhostEnabled);
        Communication.UpdateParameters("showGhost");
        Ghost.Instance.Set(value);
    }

    public bool GetGhostEnabled()
    {
        return GhostEnabled;
    }

    public void SetCurrentTime(float time)
    {
        currentTime = time;
    }

    /// <summary>
    /// Session time is in seconds since the session started.
    /// </summary>
    public void SetSessionTime(float time)
    {
        SessionTime = time;
        // The countdown shows the remaining seconds: 900 − 125 = 775 is shown as "12:55".
        Countdown.text = TimeSpan.FromSeconds(SessionDuration - SessionTime).ToString("mm\\:ss");
        if (SessionTime >= SessionDuration && !infiniteSession)
        {
            ExerciceManager.Instance.EndSession();
        }
    }

    public float GetCurentTime()
    {
        return currentTime;
    }

    public void StoreLastTime()
    {
        lastTime = currentTime;
    }

    public float GetLastTime()
    {
        return lastTime;
    }

    /// <summary>
    /// This keeps a running total. With times 4, 6 and 8 the total is 18 after three calls, so the
    /// average is 6. It must follow StoreLastTime, or the previous attempt is counted again.
    /// </summary>
    public void AddTimeToAverage()
    {
        valuesAddedToAverage++;
        averageTime = (totalTime += lastTime) / valuesAddedToAverage;
        // The displayed average is rounded to three decimals. The stored value is not rounded.
        AverageTime.text = Math.Round(averageTime, 3).ToString();     
    }

    /// <summary>
    /// Is the mode left-handed enabled.
    /// </summary>
    /// <returns>True if the option is enabled. False elsewhile.</returns>
    public bool IsLeftHandedModeEnabled()
    {
        return isLeftHandedMode;
    }

    /// <summary>
    /// Set the state of the left-handed mode option.
    /// </summary>
    /// <param name="value">The state of the option.</param>
    public void SetLeftHandedMode(bool value)
    {
        isLeftHandedMode = value;
        GPv3.SetParameter<bool>("hand", isLeftHandedMode);
        Communication.UpdateParameters("hand");
        MirrorScene();
    }

    /// <summary>
    /// Invert the displayed scene for left-handed mode display.
    /// </summary>
    /// <param name="value">If true, the scene is displayed in left-handed mode.</param>
    public void InvertScene(bool value)
    {
        bool oldValue = isLeftHandedMode;
        isLeftHandedMode = value;

        if (isLeftHandedMode)
        {
            UIManager.Instance.ActivateLeftHand();
            
        }
        else
        {
            UIManager.Instance.ActivateRightHand();
        }

        // The scene is mirrored and the platform updated only on a real change, because
        // MirrorScene toggles the layout.
        if(oldValue != isLeftHandedMode)
        {
            GPv3.SetParameter<bool>("hand", isLeftHandedMode);
            Communication.UpdateParameters("hand");
            MirrorScene();
        }
    }

    /// <summary>
    /// Get the square width of the grid. It is the same value in height.
    /// </summary>
    /// <returns>Actually, the false width of the grid.</returns>
    public float GetGridSize()
    {
        return gridSize;
    }

    /// <summary>
    /// Set the square width of the grid. It is the same value in height.
    /// </summary>
    /// <param name="value">The true width of the grid.</param>
    public void SetGridSize(float value)
    {
        gridSize = Mathf.Round(value) * 0.01f;

        GPv3.SetParameter<float>("matrixSize", gridSize * 100);
        Communication.UpdateParameters("matrixSize");

        // The matrices are rebuilt at the new size. Then the stored rotation is reapplied and the
        // edges are redrawn, so the canvas keeps its current orientation.
        MatricesManager.Instance.ReloadMatricesWithNewSpecs(MatricesManager.Instance.VertexAmountPerDimension, Instance.GetGridSize());
        ExerciceManager.Instance.RotateCanvas(storedRotations);
        EdgesManager.Instance.RedrawEdges();
    }

    public uint GetVertexAmountPerDimension()
    {
        return vertexAmountPerDimension;
    }

    public void SetVertexAmountPerDimension(uint value)
    {
        vertexAmountPerDimension = value;
    }

    public string GetLoadedShapeName()
    {
        return LoadedShape;
    }

    public void SetLoadedShapeName(string value)
    {
        LoadedShape = value;
    }

    public string GetRotationInX()
    {
        return RotationInX;
    }

    public void SetRotationInX(string value)
    {
        RotationInX = value;
    }

    public string GetRotationInY()
    {
        return RotationInY;
    }

    public void SetRotationInY(string value)
    {
        RotationInY = value;
    }

    /// <summary>
    /// Define the wanted difficulty before launching the session.
    /// </summary>
    /// <param name="shapeDifficulty">The first integer of the shape's code.</param>
    public void SetShapeDifficultyAsked(int shapeDifficulty)
    {
        ShapeDifficulty = (Difficulty)shapeDifficulty;
        GPv3.SetParameter<int>("difficulty", shapeDifficulty);
        Communication.UpdateParameters("difficulty");
        if (SessionInProgress)
        {
            UIManager.Instance.DisplayWarning();
        }
    }

    /// <summary>
    /// The array must hold at least three entries: x, y and z. A value of 1 on an axis is recorded
    /// as the label "Mirroir" instead of a number.
    /// </summary>
    internal void SetRotationAsked(int[] rotations)
    {
        storedRotations = rotations;
        if (rotations[0] == 1)
        {
            SetRotationInX("Mirroir");
        }
        else
        {
            SetRotationInX(rotations[0].ToString());
        }
        if (rotations[1] == 1)
        {
            SetRotationInY("Mirroir");
        }
        else
        {
            SetRotationInY(rotations[1].ToString());
        }
        if (rotations[2] == 1)
        {
            SetRotationInZ("Mirroir");
        }
        else
        {
            SetRotationInZ(rotations[2].ToString());
        }
    }

    /// <summary>
    /// Allows to skip the exercice currently running, and go directly to the next one. Does not count as a failure or a success.
    /// </summary>
    public void SkipExercice()
    {
        UnPause();
        ExerciceManager.Instance.StartExercice();
        Buzzer.Instance.GetHologram().DefaultFeedback();
        Buzzer.Instance.Proceed = true;
        Buzzer.Instance.UnlockValidationBuzzer();
    }

    public void UpdateOptions()
    {
        Dictionary<string, bool> options = new Dictionary<string, bool>
        {
            {"Duplication",duplication},
            {"SingleRotation",singleRotation},
            {"SingleMirror",singleMirror},
            {"MultipleRotations",multipleRotations},
            {"MultipleMirrors",multipleMirrors}
        };

        ExerciceManager.Instance.ChangeParameters(options);
    }

    /// <summary>
    /// Get the wanted shape's difficulty before launching the session.
    /// </summary>
    public Difficulty GetShapeDifficultyAsked()
    {
        return ShapeDifficulty;
    }

    public string GetRotationInZ()
    {
        return RotationInZ;
    }

    public void SetRotationInZ(string value)
    {
        RotationInZ = value;
    }

    public void ResetRotationInZ()
    {
        RotationInZ = "0";
    }

    /// <summary>
    /// Stored in seconds, exposed in minutes: 900 becomes 15.
    /// </summary>
    public float GetSessionDurationInMinutes()
    {
        return SessionDuration / 60;
    }

    public void SetSessionDurationInMinutes(float value)
    {
        SessionDuration = value * 60f;
    }

    public int GetExercicesDone()
    {
        return ExercicesDone;
    }

    public void SetExercicesDone(int value)
    {
        ExercicesDone = value;
    }

    public int GetExercicesDoneRight()
    {
        return ExercicesDoneRight;
    }

    public void SetExercicesDoneRight(int value)
    {
        ExercicesDoneRight = value;
        UIScore.text = ExercicesDoneRight.ToString() + "/" + ExercicesDone.ToString();
    }

    public int GetExercicesDoneWrong()
    {
        return ExercicesDoneWrong;
    }

    public void SetExercicesDoneWrong(int value)
    {
        ExercicesDoneWrong = value;
        UIScore.text = ExercicesDoneRight.ToString() + "/" + ExercicesDone.ToString();
    }

    /// <summary>
    /// Results are sent once more on quit, so the last totals reach the platform.
    /// </summary>
    void OnApplicationQuit()
    {
        SendAllResultToGP();
    }
    #endregion
}
