/*
 * Play-session checks of the exercise's settings: difficulty buttons and presets, the five
 * transformation toggles, hand choice, grid size, language, skybox, and parameters read from a
 * JSON file passed after --gpv3. Each test starts a fresh session through Session and drives it
 * with click, set, select and wait commands. It then reads scene objects by path, the printed
 * output, and singletons such as Variables and MatricesManager. Reflection reaches private members
 * of ControllersManager and ExampleCube, so values are compared with what the scene itself holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VirtualisDevelopment.Parameters;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// The tint of a selected button or preset; tests compare Color values for exact equality.
    /// </summary>
    static Color Highlighted => new Color(0, 0.9f, 0.9f);

    /// <summary>
    /// Clicks StartButton to begin the session, then skips four times, so the result gathers
    /// several exercises drawn under the same settings. Each printed transformation is parsed into
    /// an int triple.
    /// </summary>
    static int[][] Sample(params string[] clicks)
    {
        Player player = Session.Exercise();
        player.Run(clicks);
        player.Run("click StartButton", "click SkipButton", "click SkipButton", "click SkipButton", "click SkipButton");
        return Session.Transformations().Select(t => t.Split(',').Select(int.Parse).ToArray()).ToArray();
    }

    static bool On(string toggle) => Session.Get<Toggle>(toggle).isOn;

    /// <summary>
    /// Encodes the toggles in a fixed order as 0s and 1s; for example "10000" means only
    /// DuplicationToggle is on.
    /// </summary>
    static string Ticks() => string.Concat(new[] { "DuplicationToggle", "MirrorToggle", "RotationToggle", "MultipleMirrorsToggle", "MultipleRotationsToggle" }.Select(t => On(t) ? "1" : "0"));

    static Vector3 Pos(string path) => Session.Object(path).transform.position;

    /// <summary>
    /// Positions are taken relative to the grid root, so a change of scale can be checked wherever
    /// the grid sits.
    /// </summary>
    static Vector3[] Layout(string matrix) =>
        Session.Object(matrix).transform.Cast<Transform>().Select(v => v.position - Pos(matrix)).ToArray();

    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " vs " + actual);

    /// <summary>
    /// Scalar triple product of the axes from vertex 0;0;0 toward 1;0;0, 0;1;0 and 0;0;1. It is
    /// negative when the grid is left-handed, which is what a mirror on one axis gives.
    /// </summary>
    static float Handedness()
    {
        Vector3 o = Pos("CanvasMatrix/0;0;0");
        return Vector3.Dot(Vector3.Cross(Pos("CanvasMatrix/1;0;0") - o, Pos("CanvasMatrix/0;1;0") - o), Pos("CanvasMatrix/0;0;1") - o);
    }

    /// <summary>
    /// Invokes a private, parameterless instance method of ControllersManager by name and casts the
    /// result to float.
    /// </summary>
    static float Distance(string name) =>
        (float)typeof(ControllersManager).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ControllersManager.Instance, null);

    /// <summary>
    /// Writes the JSON to a uniquely named temp file whose path is passed after --gpv3.
    /// </summary>
    static string ParamsFile(string json)
    {
        string file = Path.Combine(Path.GetTempPath(), "gpv3-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(file, json);
        return file;
    }

    [Fact]
    public void DifficultyAndOptionsChangedInASessionApplyFromTheNextExerciseAndPresetStaysHighlighted()
    {
        Player player = Session.Exercise();
        // These clicks come after the session has already started, so they take effect mid-session
        // and raise the Warning.
        player.Run("click StartButton", "click MediumButton", "click DuplicationToggle", "click MirrorToggle", "click RotationToggle", "click MultipleMirrorsToggle");
        Assert.Equal(Highlighted, Session.Get<Image>("MediumButton").color);
        Assert.NotEqual(Highlighted, Session.Get<Image>("EasyButton").color);
        Assert.True(Session.Object("Warning").activeSelf);
        Assert.True(On("DuplicationToggle"));
        // Each change is sent as its own parameter line. Duplication is clicked once, yet both a
        // False and a True line are expected, and the toggle ends on.
        foreach (string sent in new[] { "difficulty = 1", "duplication = False", "mirror = False", "rotation = False", "duplication = True", "multipleMirrors = True" })
        {
            Assert.Contains("[GPv3] send parameter " + sent, Session.Output);
        }
        // Counts the earlier transformations so that only exercises loaded after the change are
        // compared.
        int before = Session.Transformations().Length;
        player.Run("click SkipButton");
        // The first skip loads an exercise under the new settings and clears the warning.
        Assert.False(Session.Object("Warning").activeSelf);
        player.Run("click SkipButton", "click SkipButton");
        // With mirror and rotation off and multiple mirrors on, each new exercise reports "1,1,0",
        // a mirror on two axes.
        Assert.Equal(new[] { "1,1,0", "1,1,0", "1,1,0" }, Session.Transformations().Skip(before));
        Assert.Contains(Variables.Instance.GetLoadedShapeName(), ShapeParser.Instance.GetNameList("medium"));

        // A preset highlights both itself and its difficulty button. Clicking a difficulty button
        // on its own then removes the preset's highlight.
        player.Run("click HardPreset", "click SkipButton");
        Assert.Equal(Highlighted, Session.Get<Image>("HardPreset").color);
        Assert.Equal(Highlighted, Session.Get<Image>("HardButton").color);
        player.Run("click EasyButton");
        Assert.NotEqual(Highlighted, Session.Get<Image>("HardPreset").color);
    }

    [Fact]
    public void LeftHandMirrorsTheSceneAndRightHandRestoresIt()
    {
        Player player = Session.Exercise();
        Vector3 canvas = Pos("CanvasMatrix"), model = Pos("ModelMatrix"), buzzer = Pos("Buzzer");
        player.Run("click LeftHandButton");
        // The grid size is the slider value divided by 100. At the default of 40, switching hands
        // shifts the canvas left by two thirds of 0.4, about 0.267.
        Assert.Equal(canvas.x - 2 * 0.4f / 3, Pos("CanvasMatrix").x, 4);
        Assert.True(Pos("ModelMatrix").x > Pos("CanvasMatrix").x + 0.2f);
        // The buzzer's x position changes sign.
        Assert.Equal(-buzzer.x, Pos("Buzzer").x, 4);
        Assert.Equal(Highlighted, Session.Get<Image>("LeftHandButton").color);
        Assert.Equal(Highlighted, Session.Get<Button>("LeftHandButton").colors.normalColor);
        Assert.NotEqual(Highlighted, Session.Get<Button>("RightHandButton").colors.normalColor);
        player.Run("click RightHandButton");
        // A tolerance is used because positions are recomputed in floating point rather than
        // restored.
        Near(canvas, Pos("CanvasMatrix"));
        Near(model, Pos("ModelMatrix"));
        Near(buzzer, Pos("Buzzer"));
        Assert.Equal(Highlighted, Session.Get<Button>("RightHandButton").colors.normalColor);
    }

    [Fact]
    public void GridSizeRebuildsGridsKeepsTheMirroredCanvasAndRedrawsEdges()
    {
        Player player = Session.Exercise();
        // Turning RotationToggle off leaves only mirroring, so the new exercise mirrors one axis,
        // x or y, and the canvas becomes left-handed.
        player.Run("click RotationToggle", "click StartButton");
        Assert.Contains(Session.Transformations().Last(), new[] { "1,0,0", "0,1,0" });
        Assert.True(Handedness() < 0);
        Vector3[] before = Layout("CanvasMatrix");
        player.Run("set MatrixSizeSlider 60");
        // At 60 the grid is 0.6 wide with two gaps, so adjacent vertices sit 0.3 apart.
        Assert.Equal(0.3f, Vector3.Distance(Pos("CanvasMatrix/0;0;0"), Pos("CanvasMatrix/0;0;1")), 4);
        // Each vertex offset grows by 60/40 = 1.5, and the mirror survives the rebuild.
        Assert.All(Layout("CanvasMatrix").Zip(before), p => Assert.True(Vector3.Distance(p.First, p.Second * 1.5f) < 1e-4f));
        Assert.True(Handedness() < 0);
        Vector3[] vertices = Session.Object("ModelMatrix").transform.Cast<Transform>().Select(v => v.position).ToArray();
        var edges = EdgesManager.Instance.GetEdges(false).Select(e => e.GetComponent<TubeRenderer>()).ToList();
        Assert.Equal(LinkManager.Instance.GetLinks(false).Count, edges.Count);
        // The model edges are redrawn: there is one tube per model link, and each end of every
        // tube lies on a model vertex.
        Assert.All(edges, e => Assert.True(vertices.Any(v => Vector3.Distance(v, e.GetPosition(0)) < 1e-4f) && vertices.Any(v => Vector3.Distance(v, e.GetPosition(1)) < 1e-4f)));
        // The private detection and forgetting distances are expected to be 0.048 and 0.06 at size
        // 60.
        Assert.Equal(0.048f, Distance("GetDetectionDistance"), 4);
        Assert.Equal(0.06f, Distance("GetForgettingDistance"), 4);
        Assert.Contains("[GPv3] send parameter matrixSize = 60", Session.Output);
    }

    [Fact]
    public void SmallerGridSizeShrinksTheModelToItsShareBesideTheCanvas()
    {
        Player player = Session.Exercise();
        // Going through 60 first checks shrinking from a larger grid. At 30 the canvas spacing is
        // 0.15.
        player.Run("set MatrixSizeSlider 60", "set MatrixSizeSlider 30");
        float model = 0.3f * MatricesManager.Instance.GetModelSizePercentage();
        Assert.Equal(0.15f, Vector3.Distance(Pos("CanvasMatrix/0;0;0"), Pos("CanvasMatrix/0;0;1")), 4);
        // The model is scaled to its percentage share of the 0.3 grid, and its spacing is half its
        // width.
        Assert.Equal(model / 2, Vector3.Distance(Pos("ModelMatrix/0;0;0"), Pos("ModelMatrix/0;0;1")), 4);
        // The model root sits left of the canvas by twice its width plus a gap of 0.1.
        Assert.Equal(Pos("CanvasMatrix").x - model * 2 - 0.1f, Pos("ModelMatrix").x, 4);
    }

    [Fact]
    public void PlatformParametersAreShownAndUsedAndResultsSentAtEndAndOnQuit()
    {
        // difficulty 2 means hard, hand true means the left hand, and only rotation and the two
        // multiple toggles are on.
        string file = ParamsFile("{\"difficulty\": 2, \"duplication\": false, \"mirror\": false, \"rotation\": true, \"multipleMirrors\": true, \"multipleRotations\": true, "
            + "\"hand\": true, \"showGhost\": true, \"SESSION_DURATION\": 60, \"matrixSize\": 50}");
        Player player = Session.Exercise("--gpv3", file);
        Assert.Equal("00111", Ticks());
        Assert.True(On("GhostToggle"));
        Assert.Equal(Highlighted, Session.Get<Image>("HardButton").color);
        Assert.Equal(Highlighted, Session.Get<Image>("LeftHandButton").color);
        Assert.Equal(50f, Session.Get<SliderBlockV2>("MatrixSizeSlider").RawValue);
        // The duration block is hidden because the file supplies the duration.
        Assert.False(Session.Object("DurationBlock").activeSelf);
        // Left-hand shift at size 50: two thirds of 0.5, about -0.333.
        Assert.Equal(-2 * 0.5f / 3, Pos("CanvasMatrix").x, 4);
        Assert.True(Pos("Buzzer").x < 0);

        player.Run("click StartButton");
        // SESSION_DURATION 60 gives a one-minute countdown, which shows 00:59 once a frame has
        // elapsed.
        Assert.Equal("00:59", Session.Get<Text>("Countdown").text);
        player.Run("click SkipButton", "click SkipButton", "click SkipButton");
        Assert.Contains(Variables.Instance.GetLoadedShapeName(), ShapeParser.Instance.GetNameList("hard"));
        Assert.True(Ghost.Instance.IsOn());
        // With mirror off, a transformation is either the double mirror "1,1,0" or a rotation with
        // no 1 in it and not all zeros.
        Assert.All(Session.Transformations(), t => Assert.True(t == "1,1,0" || !t.Split(',').Contains("1") && t != "0,0,0", t));
        player.Run("wait 60");
        Assert.True(player.HasQuit);
        string results = "[GPv3] send results exercicesDoneRight = 0, totalExercicesDone = 0, averageTime = 0";
        // No exercise was finished, so the results are all zeros. They are printed twice, once
        // when the session ends and once on quit.
        Assert.Equal(2, Session.Output.Split('\n').Count(l => l.Trim() == results));
    }

    [Fact]
    public void FrenchLanguageGivesTheExampleCubeItsFrenchMaterial()
    {
        foreach ((string language, string field) in new[] { ("French", "FrenchMaterial"), ("English", "EnglishMaterial") })
        {
            Session.Exercise("--language", language);
            // The material must be the very instance held in the cube's private field for that
            // language.
            object expected = typeof(ExampleCube).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ExampleCube.Instance);
            Assert.Same(expected, Session.Get<MeshRenderer>("ExampleCube").material);
        }
    }

    [Fact]
    public void SkyboxDropdownSetsTheChosenSkybox()
    {
        Player player = Session.Exercise();
        player.Run("select SkyboxDropdown 1");
        // Index 1 of the dropdown assigns Skyboxes[1] to RenderSettings.skybox.
        Assert.Same(Session.Get<SkyboxChanger>("SkyboxDropdown").Skyboxes[1], RenderSettings.skybox);
    }

    [Fact]
    public void EachPresetSetsItsDifficultyAndToggles()
    {
        Player player = Session.Exercise();
        // The order includes repeats and jumps between extremes, so every preset must set all five
        // toggles and not only switch some on.
        foreach ((string preset, Difficulty difficulty, string expected) in new[] {
            ("ExtremePreset", Difficulty.hard, "11111"), ("VeryEasyPreset", Difficulty.easy, "10000"), ("HardPreset", Difficulty.hard, "11100"),
            ("VeryEasyPreset", Difficulty.easy, "10000"), ("MediumPreset", Difficulty.medium, "11100"), ("ExtremePreset", Difficulty.hard, "11111"),
            ("EasyPreset", Difficulty.easy, "11100") })
        {
            player.Run("click " + preset);
            Assert.Equal(difficulty, Variables.Instance.GetShapeDifficultyAsked());
            Assert.Equal(expected, Ticks());
        }
    }

    [Fact]
    public void ComputeRotationGivesOnlyTheTransformationsSwitchedOn()
    {
        // With rotation off, only a single mirror remains, on x or y.
        Assert.All(Sample("click RotationToggle"), t => Assert.True(t.SequenceEqual(new[] { 1, 0, 0 }) || t.SequenceEqual(new[] { 0, 1, 0 })));

        int[][] single = Sample("click MirrorToggle");
        // With mirror off, one axis rotates by a multiple of 90 degrees.
        Assert.All(single, t => Assert.True(t.Count(v => v != 0) == 1 && t.All(v => v == 0 || v == 90 || v == 180 || v == 270)));

        Assert.All(Sample("click MirrorToggle", "click RotationToggle", "click MultipleMirrorsToggle"), t => Assert.Equal(new[] { 1, 1, 0 }, t));
        // The double mirror "1,1,0" shows up as the canvas scale (-1,-1,1).
        Assert.Equal(new Vector3(-1, -1, 1), MatricesManager.CanvasMatrix.transform.localScale);

        int[][] multiple = Sample("click MirrorToggle", "click RotationToggle", "click MultipleRotationsToggle");
        Assert.All(multiple, t => Assert.True(t.Any(v => v != 0) && t.All(v => v == 0 || v == 90 || v == 180 || v == 270)));
        // With multiple rotations, every triple rotates at least one axis, and some triples rotate
        // two.
        Assert.Contains(multiple, t => t.Count(v => v != 0) == 2);

        // With both mirror and rotation off, no transformation is applied.
        Assert.All(Sample("click MirrorToggle", "click RotationToggle"), t => Assert.Equal(new[] { 0, 0, 0 }, t));
    }

    [Fact]
    public void ChoosingTheSameHandAgainKeepsTheLayout()
    {
        Player player = Session.Exercise();
        // The right hand is already the default, so the loop checks a repeated click both on the
        // default hand and after a switch.
        foreach (string button in new[] { "RightHandButton", "LeftHandButton" })
        {
            player.Run("click " + button);
            Vector3[] layout = { Pos("CanvasMatrix"), Pos("ModelMatrix"), Pos("Buzzer") };
            player.Run("click " + button);
            Assert.Equal(layout, new[] { Pos("CanvasMatrix"), Pos("ModelMatrix"), Pos("Buzzer") });
        }
    }

    [Fact]
    public void MissingPlatformParameterLogsAnErrorAndKeepsTheOnesReadBefore()
    {
        // The "rotation" key is left out of the file.
        string file = ParamsFile("{\"difficulty\": 1, \"duplication\": false, \"mirror\": false, \"multipleMirrors\": true, \"multipleRotations\": true, "
            + "\"hand\": true, \"showGhost\": true, \"SESSION_DURATION\": 60, \"matrixSize\": 50}");
        Session.Exercise("--gpv3", file);
        Assert.Contains("parameter 'rotation' was not sent", Session.Output);
        // Values read before the missing key are kept: difficulty 1 becomes medium, and
        // duplication and mirror are off.
        Assert.Equal(Difficulty.medium, Variables.Instance.GetShapeDifficultyAsked());
        Assert.Equal(Highlighted, Session.Get<Image>("MediumButton").color);
        // Rotation and everything after it keep their defaults: multiples off, ghost off, right
        // hand at x 0, slider 40, 15 minutes.
        Assert.Equal("00100", Ticks());
        Assert.False(On("GhostToggle"));
        Assert.Equal(0, Pos("CanvasMatrix").x);
        Assert.Equal(40f, Session.Get<SliderBlockV2>("MatrixSizeSlider").RawValue);
        Assert.Equal(15f, Variables.Instance.GetSessionDurationInMinutes());
    }
}
