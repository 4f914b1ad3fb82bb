/*
 * Play-session checks of starting and running the exercise: going from the menu to the exercise
 * scene, auto-start countdowns, drawing the asked shape, transforming the canvas, pause, skip,
 * session duration and end, the command-line argument list and the countdown text. Expected shapes
 * are read from the copied shapes file. They are compared with the model grid's links as one
 * normalized, sorted string. Time moves only through wait commands, and Frames steps single frames
 * so that frame-counted delays can be reached exactly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VirtualisDevelopment.Parameters;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Each line starting with "{" in the shapes file is parsed as one Shape with JsonUtility.
    /// </summary>
    static Shape[] Shapes() =>
        File.ReadAllLines(Session.ShapesFile).Where(l => l.StartsWith("{")).Select(JsonUtility.FromJson<Shape>).ToArray();

    /// <summary>
    /// Each link is round-tripped through Link to put its ends in order, and the links are then
    /// sorted. Two shapes therefore compare equal whatever order or direction their links were
    /// written in.
    /// </summary>
    static string Links(IEnumerable<string> links) =>
        string.Join(" ", links.Select(l => Link.StringToLink(l).ToString()).OrderBy(l => l));

    static string ModelLinks() => Links(LinkManager.Instance.GetLinks(false).Select(l => l.ToString()));

    static int[] LastTransformation() => Session.Transformations().Last().Split(',').Select(int.Parse).ToArray();

    static string Countdown => Session.Get<Text>("Countdown").text;

    static void Frames(Player player, int count)
    {
        // Each step is 1/64 of a second, one frame.
        for (int i = 0; i < count; i++) player.Run("wait 0.015625");
    }

    [Fact]
    public void MenuStartsTheExerciseWithDefaultsAndQuitEnds()
    {
        Player player = Session.Start();
        Assert.Equal("Menu", EngineHost.ActiveScene);
        player.Run("click StartButton", "wait 0.1");
        Assert.Equal("Exercise", EngineHost.ActiveScene);
        // Each grid holds 3×3×3 = 27 vertices.
        Assert.Equal(27, Session.Object("CanvasMatrix").transform.childCount);
        Assert.Equal(27, Session.Object("ModelMatrix").transform.childCount);
        // The highlight color is taken from EasyButton, so the defaults are checked against the
        // scene's own tint.
        Color highlighted = Session.Get<Image>("EasyButton").color;
        Assert.NotEqual(Color.white, highlighted);
        Assert.Equal(Color.white, Session.Get<Image>("MediumButton").color);
        Assert.Equal(Color.white, Session.Get<Image>("HardButton").color);
        Assert.Equal(highlighted, Session.Get<Button>("RightHandButton").colors.normalColor);
        Assert.Equal(Color.white, Session.Get<Button>("LeftHandButton").colors.normalColor);
        foreach (string on in new[] { "DuplicationToggle", "RotationToggle", "MirrorToggle" }) Assert.True(Session.Get<Toggle>(on).isOn);
        foreach (string off in new[] { "MultipleRotationsToggle", "MultipleMirrorsToggle" }) Assert.False(Session.Get<Toggle>(off).isOn);
        Assert.Equal(40f, Session.Get<SliderBlockV2>("MatrixSizeSlider").RawValue);

        player = Session.Start();
        player.Run("click QuitButton");
        Assert.Contains("Quit!", Session.Output);
        Assert.True(player.HasQuit);
    }

    [Fact]
    public void AutoStartPressesMenuStartThenCountsDownAndStartsTheSession()
    {
        Player player = Session.Start("--autostart", "2500");
        // After WaitFrameCount - 1 frames the menu is still shown along with the AutoStart image.
        // The next frame switches to the exercise scene.
        int waitFrames = Session.Get<PatientManager_AutoStart_Menu>("AutoStart").WaitFrameCount;
        Frames(player, waitFrames - 1);
        Assert.Equal("Menu", EngineHost.ActiveScene);
        Assert.True(Session.Get<Image>("AutoStart").enabled);
        Frames(player, 1);
        Assert.Equal("Exercise", EngineHost.ActiveScene);
        Assert.True(Session.Object("WaitCanvas").activeSelf);
        string shown = Session.Get<Text>("TimeBeforeStart").text;
        // 2500 is taken as milliseconds: the text shows 2 whole seconds and a fractional digit 4
        // after a comma.
        Assert.Contains(">2<", shown);
        Assert.Contains(",4<", shown);
        // The session has not started after 2.3 seconds but has started by 2.5.
        player.Run("wait 2.3");
        Assert.DoesNotContain("Starting session", Session.Output);
        player.Run("wait 0.2");
        Assert.Contains("Starting session", Session.Output);
        Assert.True(Session.Object("SkipButton").activeSelf);
        Assert.False(Session.Object("WaitCanvas").activeSelf);
    }

    [Fact]
    public void AutoStartOfZeroStartsAtOnceAndNoOptionStartsNothing()
    {
        // --scene opens the exercise directly, and an auto-start of 0 starts the session on the
        // first frame without the wait canvas.
        Player player = Session.Start("--scene", "Exercise", "--autostart", "0");
        Frames(player, 1);
        Assert.Contains("Starting session", Session.Output);
        Assert.False(Session.Object("WaitCanvas").activeSelf);

        player = Session.Start("--scene", "Exercise", "--autostart", "0");
        // Even with its startButton cleared, the auto-start component still logs that it was
        // triggered.
        Session.Get<PatientManager_AutoStart_Exercice>("AutoStart").startButton = null;
        Frames(player, 1);
        Assert.Contains("[GPV3] Exercice : Button triggered !", Session.Output);

        // Without options the menu stays put and the AutoStart image is off.
        player = Session.Start();
        player.Run("wait 1");
        Assert.Equal("Menu", EngineHost.ActiveScene);
        Assert.False(Session.Get<Image>("AutoStart").enabled);

        player = Session.Start("--scene", "Exercise");
        player.Run("wait 3");
        Assert.DoesNotContain("Starting session", Session.Output);
        Assert.False(Session.Object("WaitCanvas").activeSelf);
    }

    [Fact]
    public void StartingASessionDrawsAShapeAndTransformsTheCanvas()
    {
        Player player = Session.Exercise();
        player.Run("click StartButton");
        // The loaded name must match exactly one shape in the file, and at the default difficulty
        // that shape is easy.
        Shape shape = Shapes().Single(s => s.name == Variables.Instance.GetLoadedShapeName());
        Assert.Equal("easy", shape.difficulty);
        Assert.Equal(Links(shape.links), ModelLinks());
        // The source of the shape's first link is marked in both grids.
        Coordinates.Coordinates first = Link.StringToLink(shape.links[0]).GetSource();
        foreach (string grid in new[] { "CanvasMatrix/", "ModelMatrix/" })
            Assert.True(Session.Get<VertexBehavior>(grid + first.x + ";" + first.y + ";" + first.z).IsMarked());

        int[] r = LastTransformation();
        Transform canvas = Session.Object("CanvasMatrix").transform;
        // Each 1 mirrors its axis; for example "1,0,0" gives the scale (-1,1,1).
        Assert.Equal(new Vector3(r[0] == 1 ? -1 : 1, r[1] == 1 ? -1 : 1, r[2] == 1 ? -1 : 1), canvas.localScale);
        // Values above 1 are degrees, composed as X then Y then Z. The rotations are compared
        // through a sample vector because q and -q describe the same rotation.
        Quaternion expected = Quaternion.Euler(r[0] > 1 ? r[0] : 0, 0, 0) * Quaternion.Euler(0, r[1] > 1 ? r[1] : 0, 0) * Quaternion.Euler(0, 0, r[2] > 1 ? r[2] : 0);
        Assert.True(expected * new Vector3(1, 2, 3) == canvas.rotation * new Vector3(1, 2, 3));

        // Only one hologram text is active: Mirror if any axis is mirrored, otherwise
        // RotationAsked if any axis is rotated, otherwise NoRotation.
        string shown = r.Contains(1) ? "Mirror" : r.Any(v => v > 1) ? "RotationAsked" : "NoRotation";
        foreach (string text in new[] { "Mirror", "RotationAsked", "NoRotation" })
            Assert.Equal(text == shown, Session.Object("OvniHologram/" + text).activeInHierarchy);
        Assert.True(Session.Object("SkipButton").activeSelf);
        // The default is 15 minutes; 14:59 is accepted if a second has already passed.
        Assert.Contains(Countdown, new[] { "15:00", "14:59" });
    }

    [Fact]
    public void EachDifficultyDrawsOneOfItsShapes()
    {
        foreach ((string button, string difficulty) in new[] { ("EasyButton", "easy"), ("MediumButton", "medium"), ("HardButton", "hard") })
        {
            Player player = Session.Exercise();
            // The space key starts the session as StartButton does.
            player.Run("click " + button, "key space");
            Assert.Contains(ModelLinks(), Shapes().Where(s => s.difficulty == difficulty).Select(s => Links(s.links)));
        }
    }

    [Fact]
    public void PauseFreezesTheSessionAndResumeUndoesIt()
    {
        Player player = Session.Exercise();
        player.Run("click StartButton");
        player.Draw("0;0;0", "0;0;1");
        // Space pauses the session, which already holds one link.
        player.Run("key space");
        Assert.True(Session.Object("PausedPanel").activeSelf);
        Assert.False(Session.Object("PauseButton").activeSelf);
        string frozen = Countdown;
        player.Run("point right TriggerSphere", "wait 1.5");
        // While paused, holding on the trigger sphere neither moves the countdown nor fills the
        // loading widget.
        Assert.Equal(frozen, Countdown);
        Image loading = Session.Get<Image>("LoadingWidget");
        Assert.Equal(0f, loading.fillAmount);
        player.Draw("1;1;1", "1;1;2");
        // A drawing made during the pause adds no link.
        Assert.Single(LinkManager.Instance.GetLinks(true));

        player.Run("click ResumeButton");
        Assert.False(Session.Object("PausedPanel").activeSelf);
        Assert.True(Session.Object("PauseButton").activeSelf);
        player.Draw("1;1;1", "1;1;2");
        // After resuming, the same drawing adds a link, and holding on the sphere moves the
        // countdown and fills the widget.
        Assert.Equal(2, LinkManager.Instance.GetLinks(true).Count);
        player.Run("point right TriggerSphere", "wait 1.5");
        Assert.NotEqual(frozen, Countdown);
        Assert.True(loading.fillAmount > 0);

        player.Run("point right 0 0 0", "click PauseButton");
        Assert.True(Session.Object("PausedPanel").activeSelf);
        // Space also resumes the session after a pause started from the button.
        player.Run("key space");
        Assert.False(Session.Object("PausedPanel").activeSelf);
        Assert.False(Variables.Instance.IsGameInPause());
    }

    [Fact]
    public void SkipLoadsANewExerciseAndKeepsTheScore()
    {
        Player player = Session.Exercise();
        player.Run("click StartButton", "wait 1");
        string score = Session.Get<Text>("Score").text, uiScore = Session.Get<Text>("UIScore").text;
        int done = Variables.Instance.GetExercicesDone();
        player.Run("click SkipButton");
        // Two transformation lines are expected: one for the first exercise and one for the skip.
        Assert.Equal(2, Session.Output.Split('\n').Count(l => l.StartsWith("transformation : ")));
        Assert.True(Variables.Instance.GetCurentTime() < 0.1f);
        Assert.Equal(score, Session.Get<Text>("Score").text);
        Assert.Equal(uiScore, Session.Get<Text>("UIScore").text);
        // A skip resets the exercise time but changes neither score nor the count of exercises
        // done.
        Assert.Equal(done, Variables.Instance.GetExercicesDone());
    }

    [Fact]
    public void SingleConfigurationAsksEachShapeOnceThenKeepsLoadingPastThem()
    {
        Player player = Session.Exercise();
        // VeryEasyPreset turns on only duplication, so every exercise reports "0,0,0".
        player.Run("click VeryEasyPreset", "click StartButton");
        var names = new List<string> { Variables.Instance.GetLoadedShapeName() };
        // The skips run on a task with a 10-second limit, so a hang after the last shape fails the
        // test instead of blocking it.
        bool loaded = System.Threading.Tasks.Task.Run(() =>
        {
            for (int i = 0; i < 7; i++)
            {
                player.Run("click SkipButton");
                names.Add(Variables.Instance.GetLoadedShapeName());
            }
        }).Wait(10000);
        Assert.True(loaded, "the exercise after the last shape never loaded");
        // Eight exercises in all: the first plus seven skips.
        Assert.Equal(8, Session.Transformations().Count(t => t == "0,0,0"));
        // The first five shapes asked are all different.
        Assert.Equal(5, names.Take(5).Distinct().Count());
    }

    [Fact]
    public void SessionEndsAfterItsDurationSendsResultsAndQuits()
    {
        Player player = Session.Exercise();
        // With a 1-minute duration, the session is still running at 59 seconds and has sent its
        // results and quit by 61.
        player.Run("set DurationSlider 1", "click StartButton", "wait 59");
        Assert.False(player.HasQuit);
        player.Run("wait 2");
        Assert.Contains("[GPv3] send results", Session.Output);
        Assert.True(player.HasQuit);
    }

    [Fact]
    public void DurationSliderSetsTheCountdownStart()
    {
        Player player = Session.Exercise();
        player.Run("set DurationSlider 5", "click StartButton");
        Assert.Contains(Countdown, new[] { "05:00", "04:59" });
    }

    [Fact]
    public void CommandLineArgsIgnoreCaseAndHyphensAndSeeAddedArgs()
    {
        // A fresh session resets the argument list before the check.
        Session.Start();
        Assert.False(CommandLineArgs.Contains("autostart"));
        CommandLineArgs.Add("--AutoStart");
        // The lookup ignores case and leading hyphens, while Args keeps the string exactly as it
        // was added.
        Assert.True(CommandLineArgs.Contains("autostart"));
        Assert.Contains("--AutoStart", CommandLineArgs.Args);
    }

    [Fact]
    public void CountdownShowsRemainingTimeAsMinutesAndSeconds()
    {
        Session.Exercise();
        // 15 minutes minus 125 seconds leaves 775 seconds, shown as 12:55.
        Variables.Instance.SetSessionTime(125);
        Assert.Equal("12:55", Countdown);
        // 899.5 seconds remain and are shown as 14:59, so the fraction is dropped.
        Variables.Instance.SetSessionTime(0.5f);
        Assert.Equal("14:59", Countdown);
    }

    [Fact]
    public void DurationOfZeroOrLessMakesAnEndlessSession()
    {
        // With 0 or -1 minutes, the session neither quits nor sends results after 70 seconds.
        foreach (string minutes in new[] { "0", "-1" })
        {
            Player player = Session.Exercise();
            player.Run("set DurationSlider " + minutes, "click StartButton", "wait 70");
            Assert.False(player.HasQuit);
            Assert.DoesNotContain("[GPv3] send results", Session.Output);
        }
    }
}
