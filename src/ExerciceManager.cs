/*
 * Runs a shape exercise session. StartSession resets the counters and the per-shape history, then
 * StartExercice picks a random shape and a configuration from ComputeRotation, avoids the one last
 * asked for that shape, draws the shape and turns the canvas. EndExercice aligns the canvas links
 * and the model links to the origin and compares them, updates the counters in Variables and the
 * score, gives feedback, and schedules the next StartExercice. ResetSession must run before
 * StartExercice, since it creates the history dictionary.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ExerciceManager : MonoBehaviour
{
    /// <summary>
    /// Maps each shape name to the rotation string it was last asked with; only the latest one per
    /// shape is kept.
    /// </summary>
    private Dictionary<string, string> PreviousConfiguerationAsked;

    private string LastShapeName;
    private string LastRotation;

    private int RightAnswers;
    private int WrongAnswers;
    private int ExercicesDone;

    /// <summary>
    /// Name of a Difficulty value, parsed by GetDifficulty; StartExercice overwrites it from
    /// Variables each time it runs.
    /// </summary>
    [SerializeField]
    private string shapeDifficulty;
    [SerializeField]
    Dictionary<string, bool> rotationOptions;

    [SerializeField]
    private Text ScoreDisplay;

    public bool SessionInProgress;

    /// <summary>
    /// Set on the first StartExercice and never cleared, so the holograms are activated only once
    /// for this object, even across sessions.
    /// </summary>
    private bool hologramsActivated;

    private static ExerciceManager _instance;

    /// <summary>
    /// Singleton instance of the class
    /// </summary>
    public static ExerciceManager Instance { get { return _instance; } }

    /// <summary>
	/// Called by Unity on object initialization
	/// </summary>
    private void Awake()
    {
        // Keeps the first instance; any later one destroys its own game object.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    public Difficulty GetDifficulty()
    {
        // Enum.Parse throws if the string is null or names no Difficulty member.
        return (Difficulty)Enum.Parse(typeof(Difficulty), shapeDifficulty);
    }

    public void ResetSession()
    {
        Variables.Instance.SetExercicesDone(0);
        Variables.Instance.SetExercicesDoneRight(0);
        Variables.Instance.SetExercicesDoneWrong(0);

        RightAnswers = 0;
        WrongAnswers = 0;
        ExercicesDone = 0;
        // A new dictionary forgets the previous session, so its last configurations may be asked
        // again.
        PreviousConfiguerationAsked = new Dictionary<string, string>();

        ExampleCube.Instance.StopAndBackToDefault();
        ScoreDisplay.text = "";
    }

    public void StartSession(Difficulty selectedShapeDifficulty, Dictionary<string, bool> options)
    {
        SessionInProgress = true;
        ResetSession();

        shapeDifficulty = selectedShapeDifficulty.ToString();
        rotationOptions = options;

        StartExercice();
        Chrono.Instance.StartGlobalChrono();
        Buzzer.Instance.StartCoroutine(Buzzer.Instance.ButtonBlinkingAnimation());
    }

    /// <summary>
    /// Load a new exercice (new shape, new rotation and new rendering)
    /// </summary>
    public void StartExercice()
    {
        // A value set by StartSession or ChangeDifficulty lasts only until here.
        shapeDifficulty = Variables.Instance.GetShapeDifficultyAsked().ToString();
        UIManager.Instance.ClearWarning();

        if (!hologramsActivated)
        {
            Ovni.Instance.GetHologram().Activate();
            Buzzer.Instance.GetHologram().Activate();
            hologramsActivated = true;
        }

        Variables.Instance.SetRotationAsked(new int[] { 0, 0, 0 });

        // Random.Range with ints excludes the maximum, so the index runs from 0 to Count - 1; an
        // empty name list makes the indexer throw.
        string shapeName = ShapeParser.Instance.GetNameList(shapeDifficulty)[UnityEngine.Random.Range(0, ShapeParser.Instance.GetNameList(shapeDifficulty).Count)];
        int[] rotation = ComputeRotation(rotationOptions);

        Debug.Log("transformation : " + rotation[0] + "," + rotation[1] + "," + rotation[2]);
        
        bool exceptionFound = true;

        // Redraws while the shape was last asked with this same rotation string. When the options
        // allow only one configuration and every shape was last asked in it, the repeat is kept.
        while (exceptionFound)
        {
            if (PreviousConfiguerationAsked.ContainsKey(shapeName))
            {
                if (!PreviousConfiguerationAsked[shapeName].Equals(RotationArrayToString(rotation)))
                {
                    exceptionFound = false;
                    PreviousConfiguerationAsked[shapeName] = RotationArrayToString(rotation);
                }
                else if (!rotationOptions["SingleRotation"] && !rotationOptions["MultipleRotations"] && !rotationOptions["SingleMirror"]
                    && ShapeParser.Instance.GetNameList(shapeDifficulty).TrueForAll(name => PreviousConfiguerationAsked.ContainsKey(name) && PreviousConfiguerationAsked[name].Equals(RotationArrayToString(rotation))))
                {
                    exceptionFound = false;
                }
                else
                {
                    // Shape and rotation are both drawn again, so the loop may settle on another
                    // shape.
                    rotation = ComputeRotation(rotationOptions);
                    shapeName = ShapeParser.Instance.GetNameList(shapeDifficulty)[UnityEngine.Random.Range(0, ShapeParser.Instance.GetNameList(shapeDifficulty).Count)];
                }
            }
            else
            {
                exceptionFound = false;
                PreviousConfiguerationAsked[shapeName] = RotationArrayToString(rotation);
            }
        }

        Variables.Instance.SetLoadedShapeName(shapeName);
        Variables.Instance.SetRotationAsked(rotation);

        // The file is loaded first; the shape is then selected by the name just stored in
        // Variables.
        ShapeParser.Instance.LoadFile(ShapeParser.Instance.GetSavePath());
        ShapeParser.Instance.LoadShapeFromBuffer(Variables.Instance.GetLoadedShapeName());
        ShapeParser.Instance.DrawParsedShape();
        RotateCanvas(rotation);
        ExampleCube.Instance.ShowRotationAsked(0.7f, rotation);
        Ghost.Instance.UpdateGhost();
        
        Chrono.Instance.StartExerciceChrono();
    }

    /// <summary>
    /// allow the canvas to move and change it's rotations/mirror in order to show a model shape
    /// </summary>
    public void RotateCanvas(int[] rotations)
    {
        // In each axis, a value of 1 means a mirror on that axis and larger values are degrees of
        // rotation. Each mirror flips its axis of the current scale.
        if (rotations[0] > 0)
        {
            // Mirrors multiply the current scale and rotations add to the current orientation, so
            // nothing is reset: applying the same array twice cancels each mirror and doubles each
            // angle.
            if (rotations[0] == 1)
            {
                MatricesManager.CanvasMatrix.transform.localScale = Vector3.Scale(MatricesManager.CanvasMatrix.transform.localScale, new Vector3(-1, 1, 1));
            }
            else
            {
                MatricesManager.CanvasMatrix.transform.Rotate(rotations[0], 0, 0);
            }
        }
        if (rotations[1] > 0)
        {
            if (rotations[1] == 1)
            {
                MatricesManager.CanvasMatrix.transform.localScale = Vector3.Scale(MatricesManager.CanvasMatrix.transform.localScale, new Vector3(1, -1, 1));
            }
            else
            {
                MatricesManager.CanvasMatrix.transform.Rotate(0, rotations[1], 0);
            }
        }
        if (rotations[2] > 0)
        {
            if (rotations[2] == 1)
            {
                MatricesManager.CanvasMatrix.transform.localScale = Vector3.Scale(MatricesManager.CanvasMatrix.transform.localScale, new Vector3(1, 1, -1));
            }
            else
            {
                MatricesManager.CanvasMatrix.transform.Rotate(0, 0, rotations[2]);
            }
        }

    }


    /// <summary>
    /// Return a list of rotations [x,y,z] to apply following the parameters 
    /// </summary>
    private int[] ComputeRotation(Dictionary<string, bool> options)
    {
        // Mirrors go in axis and angles in rotation; only one array is returned, so a result never
        // mixes a mirror with a rotation.
        int[] axis = { 0, 0, 0 };
        int[] rotation = { 0, 0, 0 };

        //1 -> SINGLE -- 2 -> MULTIPLES -- 0 -> DEACTIVATED

        int rotationNumber = 2;

        int RotationState = 0;
        int MirrorState = 0;

        int mirrorNumber = 2;

        // A single option lowers the random minimum to 1, a multiple one keeps it at 2; the single
        // option wins when both of a kind are set.
        if (options["SingleRotation"])
        {
            if (rotationNumber == 2)
            {
                rotationNumber = 1;
            }
            RotationState = 1;
        }
        else if (options["MultipleRotations"])
        {
            RotationState = 2;
        }

        if (options["SingleMirror"])
        {
            if (mirrorNumber == 2)
            {
                mirrorNumber = 1;
            }
            MirrorState = 1;
        }
        else if (options["MultipleMirrors"])
        {
            MirrorState = 2;
        }

        int nombreMirrorsDone = 0;
        int nombreRotationsDone = 0;

        int cible;

        if (MirrorState > 0)
        {
            // Range(0, 2) gives 0 or 1, so a single mirror falls on x or y, never z.
            cible = UnityEngine.Random.Range(0, 2);
            if (cible != 2)
            {
                // For a single mirror this is Range(1, 2), always 1; with multiple mirrors the
                // loop below replaces the whole array.
                axis[cible] = UnityEngine.Random.Range(mirrorNumber, 2);   
                nombreMirrorsDone++;
            }
        }
        if (RotationState > 0)
        {
            cible = UnityEngine.Random.Range(0, 3);
            // Single draws 90, 180 or 270 degrees, multiple 180 or 270; none equals 1, so
            // RotateCanvas never reads an angle as a mirror.
            rotation[cible] += UnityEngine.Random.Range(rotationNumber, 4) * 90;
            rotation[cible] = rotation[cible] % 360;
            nombreRotationsDone++;
        }

        if (MirrorState > 1)
        {
            // One mirror is done against a target of two, so the body runs exactly once: multiple
            // mirrors always give {1, 1, 0}.
            for (; nombreMirrorsDone < mirrorNumber; nombreMirrorsDone = mirrorNumber)
            {
                axis = new int[]{1,1,0 };
            }
        }
        if (RotationState > 1)
        {
            // One extra turn, possibly on another axis, giving for example {180, 0, 270}.
            for (; nombreRotationsDone < rotationNumber; nombreRotationsDone++)
            {
                cible = UnityEngine.Random.Range(0, 3);
                int current = UnityEngine.Random.Range(rotationNumber, 4) * 90;
                rotation[cible] += current;
                // A whole number of turns becomes 180 instead of 0. Example: 180 + 180 = 360 gives
                // 180; 270 + 270 = 540 gives 180; 180 + 270 = 450 gives 90.
                rotation[cible] = ((rotation[cible] % 360 == 0) ? 180 : (rotation[cible] % 360));
            }
        }

        if (MirrorState >= 1 && RotationState >= 1)
        {
            // With both kinds enabled, about 35% of draws return the mirror array.
            if (UnityEngine.Random.Range(0, 1.0f) <= 0.35f)
            {
                return axis;
            }
            else
            {
                return rotation;
            }
        }
        else if (RotationState >= 1)
        {
            return rotation;
        }
        else
        {
            // Reached with mirrors only, or with no option set, which returns {0, 0, 0}.
            return axis;
        }
    }

    public void ChangeParameters(Dictionary<string, bool> options)
    {
        // Takes effect at the next ComputeRotation; the current exercise is not redrawn.
        rotationOptions = options;
    }

    public void EndExercice()
    {
        Buzzer.Instance.LockValidationBuzzer();
        Buzzer.Instance.ResetBuzzer();

        //manage all variables linked to the number and type of exercices done
        ExercicesDone++;

        Variables.Instance.SetExercicesDone(ExercicesDone);

        //start the next exercice and verify if the user has succeeded the exercice
        //or display the ghost to show the next action and push on the alignment buzzer any other time
        if (ShapeMatcher.TryToMatchAlignedShapes(ShapeMatcher.AlignShapesToOrigin(LinkManager.Instance.GetLinks(true)), 
                                                    ShapeMatcher.AlignShapesToOrigin(LinkManager.Instance.GetLinks(false))))
        {
            // The third vibration argument is 5 here and 100 for a wrong answer.
            Ovni.Instance.GetHologram().RightAnswerFeedback();
            Buzzer.Instance.GetHologram().RightAnswerFeedback();
            Buzzer.Instance.PlayAudioFeedBackRightAnswer();

            RightAnswers++;
            Variables.Instance.SetExercicesDoneRight(RightAnswers);
            ControllersManager.Instance.VibrateController(Buzzer.Instance.GetActivatingController(), 0.5f, 5, 1);
            Buzzer.Instance.ProceedToNextExercice(true);
        }
        else
        {
            if (!Ghost.Instance.IsOn())
            {
                // With the ghost off, the ghost edges are shown after a wrong answer and cleared
                // before the next exercise; with it on, UpdateGhost already draws them.
                EdgesManager.Instance.AddGhostEdges();
            }
            
            Ovni.Instance.GetHologram().WrongAnswerFeedback();
            Buzzer.Instance.GetHologram().WrongAnswerFeedback();
            Buzzer.Instance.PlayAudioFeedBackWrongAnswer();

            WrongAnswers++;
            Variables.Instance.SetExercicesDoneWrong(WrongAnswers);
            ControllersManager.Instance.VibrateController(Buzzer.Instance.GetActivatingController(), 0.5f, 100, 1);
            Buzzer.Instance.ProceedToNextExercice(false);
        }

        // Example: 3 right answers out of 5 exercises shows 3/5.
        ScoreDisplay.text = RightAnswers.ToString() + "/" + ExercicesDone.ToString();
        Chrono.Instance.StopExerciceChrono();
        Variables.Instance.AddTimeToAverage();

        // Both branches clear temporary ghost edges, start the next exercise and restore the
        // holograms; one waits through CoroutineManager.WaitFor(2), the other for the buzzer's
        // proceed confirmation.
        if (Buzzer.Instance.Proceed)
        {
            StartCoroutine(CoroutineManager.Instance.WaitFor(2, () =>
            {
                if (!Ghost.Instance.IsOn())
                {
                    EdgesManager.Instance.ClearGhostEdges();
                }
                StartExercice();
                // Only this branch unlocks the validation buzzer in this method.
                Buzzer.Instance.UnlockValidationBuzzer();
                Buzzer.Instance.GetHologram().DefaultFeedback();
                Ovni.Instance.GetHologram().DefaultFeedback();
            }));
        }
        else
        {
            StartCoroutine(Buzzer.Instance.WaitForProceedConfirmaton( () =>
            {
                if (!Ghost.Instance.IsOn())
                {
                    EdgesManager.Instance.ClearGhostEdges();
                }
                StartExercice();
                Buzzer.Instance.GetHologram().DefaultFeedback();
                Ovni.Instance.GetHologram().DefaultFeedback();
            }));
        }
    }

    /// <summary>
    /// End the session and close the unity window
    /// </summary>
    public void EndSession()
    {
        Chrono.Instance.StopGlobalChrono();
        Variables.Instance.SendAllResultToGP();
        // Application.Quit is ignored when running in the Unity editor.
        Application.Quit();


    }

    /// <summary>
    /// transform an array of int to a string sequence
    /// </summary>
    private string RotationArrayToString(int[] Rotations)
    {
        string toReturn = "";

        // Each value is followed by two spaces, so {0, 90, 0} becomes "0  90  0  "; StartExercice
        // compares these strings to spot repeats.
        foreach (int i in Rotations)
        {
            toReturn += i.ToString() + "  ";
        }

        return toReturn;
    }

    /// <summary>
    /// Method to update the difficulty of the shapes we use from the UI main menu
    /// </summary>
    public void ChangeDifficulty(string newShapeDifficulty)
    {
        // Stored unchecked; GetDifficulty parses it later.
        shapeDifficulty = newShapeDifficulty;
    }
}
