/*
 * Play-mode tests that start an exercise through Session, drive the right controller and keyboard
 * with Player.Run command strings and Player.Draw strokes, and check the results. They read canvas
 * and model links from LinkManager (GetLinks(true) and GetLinks(false)), edge objects from
 * EdgesManager, ghost tubes, hologram faces, score texts and the gauge. They also count the haptic
 * pulse lines in Session.Output and the length of Session.Transformations, which grows by one when
 * the next exercise is loaded. Most tests first press space through Playing, and the pause test
 * relies on that press having started play.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    static Player Playing()
    {
        Player player = Session.Exercise();
        player.Run("key space");
        return player;
    }

    /// <summary>
    /// Joins the canvas links' text with spaces, for example "0;0;0-0;0;1 0;0;1-0;0;2"; an empty
    /// canvas gives "".
    /// </summary>
    static string Canvas() => string.Join(" ", LinkManager.Instance.GetLinks(true).Select(l => l.ToString()));

    static Coordinates.Coordinates C(int x, int y, int z) => new Coordinates.Coordinates(x, y, z);

    static List<Link> Model() => LinkManager.Instance.GetLinks(false).ToList();

    /// <summary>
    /// The TubeRenderer check keeps out other objects whose names start with "Ghost", such as the
    /// GhostToggle control.
    /// </summary>
    static List<GameObject> Ghosts() =>
        EngineHost.SceneObjects.Where(o => o.name.StartsWith("Ghost") && o.GetComponent<TubeRenderer>() != null).ToList();

    static bool Active(string path) => Session.Object(path).activeSelf;

    /// <summary>
    /// Formats with the invariant culture so the coordinates are always written with "." decimals.
    /// For example (0.6, 0.9, 0.15) becomes "point right 0.6 0.9 0.15".
    /// </summary>
    static string Point(Vector3 p) => "point right " + string.Join(" ", new[] { p.x, p.y, p.z }.Select(v => v.ToString(CultureInfo.InvariantCulture)));

    /// <summary>
    /// World position of the canvas vertex whose child name under CanvasMatrix is its coordinates.
    /// </summary>
    static Vector3 At(string coordinates) => Session.Object("CanvasMatrix/" + coordinates).transform.position;

    /// <summary>
    /// Splitting on the marker gives one more piece than it has occurrences: output with two pulses
    /// splits into three pieces, which counts as 2.
    /// </summary>
    static int Pulses() => Session.Output.Split("haptic pulse").Length - 1;

    [Fact]
    public void DrawingAnEdgeGrowsTheVertexAndMakesALinkAndATube()
    {
        Player player = Playing();
        // No pulse may come before anything is pointed at, so the pulse checked below comes from
        // the hover.
        Assert.DoesNotContain("haptic pulse", Session.Output);
        player.Run("point right CanvasMatrix/0;0;0");
        GameObject vertex = Session.Object("CanvasMatrix/0;0;0");
        // Hovering a vertex must grow it past the canvas default scale, play its AudioSource and
        // send one right-hand haptic pulse.
        Assert.True(vertex.transform.localScale.x > VerticesManager.Instance.DefaultScaleCanvas.x);
        Assert.True(vertex.GetComponent<AudioSource>().isPlaying);
        Assert.Contains("[SteamVR] haptic pulse RightHand", Session.Output);
        player.Run("trigger right down", "point right CanvasMatrix/0;0;1", "trigger right up");
        Assert.Equal("0;0;0-0;0;1", Canvas());
        GameObject edge = Assert.Single(EdgesManager.Instance.GetEdges(true));
        Assert.NotNull(edge.GetComponent<TubeRenderer>());
        Assert.Equal("0;0;0-0;0;1", edge.GetComponent<EdgeBehavior>().Link.ToString());
        // Each drawn edge is expected to carry between one and four star particle children.
        Assert.InRange(edge.transform.Cast<Transform>().Count(t => t.GetComponent<EdgeStarParticle>() != null), 1, 4);

        // Before a session the canvas is unturned: tubes along z and y, each star beside its tube.
        player = Session.Exercise();
        // A fresh exercise without the space press, so the canvas has not been turned.
        player.Draw("0;0;0", "0;0;1");
        player.Draw("0;0;0", "0;1;0");
        foreach (TubeRenderer tube in EdgesManager.Instance.GetEdges(true).Select(e => e.GetComponent<TubeRenderer>()))
        {
            // The cross product of the start-to-star vector with the unit axis has the length of
            // the star's distance from the tube's line. For an axis (0,0,1) and an offset
            // (0.03,0,0.5) that distance is 0.03, which must exceed the radius.
            Vector3 axis = (tube.GetPosition(1) - tube.GetPosition(0)).normalized;
            foreach (Transform star in tube.transform.Cast<Transform>().Select(t => t.Find("Star")))
                Assert.True(Vector3.Cross(star.position - tube.GetPosition(0), axis).magnitude > tube.GetRadius());
        }
    }

    [Fact]
    public void PointingAtAnEdgeSelectsItAndTheTriggerDeletesIt()
    {
        Player player = Playing();
        player.Draw("0;0;0", "0;0;1");
        GameObject edge = EdgesManager.Instance.GetEdges(true)[0];
        int pulses = Pulses();
        // 2.5 cm from a vertex along the edge: both in range, the edge is closer by more than 1 cm.
        player.Run(Point(At("0;0;0") + (At("0;0;1") - At("0;0;0")).normalized * 0.025f), "wait 0.25");
        // The short wait lets the hover settle on the edge. Selecting an edge must add no haptic
        // pulse, counted against the total taken before the move.
        Assert.Equal("EdgeSelected", edge.GetComponent<Renderer>().material.name);
        Assert.Equal(pulses, Pulses());
        // Moving to the edge's midpoint must keep it selected.
        player.Run(Point((At("0;0;0") + At("0;0;1")) / 2));
        Assert.Equal("EdgeSelected", edge.GetComponent<Renderer>().material.name);
        // Pressing and releasing on the selected edge deletes it. The old reference then compares
        // equal to null through Object's equality for destroyed objects.
        player.Run("trigger right down", "trigger right up");
        Assert.Empty(EdgesManager.Instance.GetEdges(true));
        Assert.Equal("", Canvas());
        Assert.True(edge == null);
    }

    [Fact]
    public void RightAnswerScoresAndTheNextExerciseFollows()
    {
        Player player = Playing();
        // Copies every model link onto the canvas at the same coordinates, so the answer is right.
        foreach (Link link in Model())
        {
            player.Draw(link.GetSource().ToString(), link.GetTarget().ToString());
        }
        int before = Session.Transformations().Length;
        // After one second on the TriggerSphere the gauge must be roughly half full, with no score
        // yet. Once 2.1 s have passed, moving away to an empty point must give the right-answer
        // feedback.
        player.Run("point right TriggerSphere", "wait 1");
        Assert.InRange(Session.Get<Image>("Buzzer/LoadingWidget").fillAmount, 0.4f, 0.6f);
        Assert.Equal("", Session.Get<Text>("Score").text);
        player.Run("wait 1.1", "point right 0.6 0.9 0.15");
        Assert.True(Active("OvniHologram/SmilingFace") && Active("BuzzerHologram/SmilingFace"));
        Assert.Equal("1/1", Session.Get<Text>("Score").text);
        Assert.Equal("1/1", Session.Get<Text>("UIScore").text);
        // The average time is parsed with the current culture and must fall between 2 and 3
        // seconds for this single answer.
        Assert.InRange(double.Parse(Session.Get<Text>("AverageTime").text), 2, 3);
        // The next exercise is not loaded at once; two seconds later there is exactly one more
        // transformation and both smiling faces are hidden again.
        Assert.Equal(before, Session.Transformations().Length);
        player.Run("wait 2");
        Assert.Equal(before + 1, Session.Transformations().Length);
        Assert.False(Active("OvniHologram/SmilingFace") || Active("BuzzerHologram/SmilingFace"));
    }

    [Fact]
    public void HologramTiltStaysBalancedWhenItsTextOrFaceChangesMidTilt()
    {
        Player player = Playing();
        Image background = Session.Get<Image>("OvniHologram/Background");
        Color defaultBackground = background.color;
        // Steps in 1/64 s waits, at most 400 of them (6.25 s), until the background red rises 0.01
        // above its default, and fails if it never does.
        void MidTilt()
        {
            for (int i = 0; i < 400 && background.color.r < defaultBackground.r + 0.01f; i++) player.Run("wait 0.015625");
            Assert.True(background.color.r > defaultBackground.r + 0.01f);
        }

        // One tilting loop: two tilts never add up.
        for (int i = 0; i < 640; i++)
        {
            // 640 steps of 1/64 s cover ten seconds, during which the red must never reach 0.06
            // above default.
            player.Run("wait 0.015625");
            Assert.True(background.color.r < defaultBackground.r + 0.06f);
        }

        MidTilt();
        // Changing the text in mid-tilt must, for the next second, keep the background red no more
        // than 0.01 below its default and keep the new Mirror text near white.
        Ovni.Instance.ChangeDisplayedText("Mirror");
        Text mirror = Session.Get<Text>("OvniHologram/Mirror");
        for (int i = 0; i < 64; i++)
        {
            player.Run("wait 0.015625");
            Assert.True(background.color.r > defaultBackground.r - 0.01f && mirror.color.r > Color.white.r - 0.01f);
        }

        MidTilt();
        // Right-answer feedback in mid-tilt must, a second later, leave the Mirror text within
        // 0.01 of white and the smiling face near white.
        Ovni.Instance.GetHologram().RightAnswerFeedback();
        player.Run("wait 1");
        Assert.InRange(mirror.color.r, Color.white.r - 0.01f, Color.white.r + 0.01f);
        Assert.True(Session.Get<SpriteRenderer>("OvniHologram/SmilingFace").color.r > Color.white.r - 0.01f);
    }

    [Fact]
    public void WrongAnswerShowsTheModelAsGhostUntilANewPress()
    {
        Player player = Playing();
        // With more than one model link, the single edge drawn next cannot be the whole answer, so
        // it is wrong.
        Assert.True(Model().Count > 1);
        player.Draw("0;0;0", "0;0;1");
        int before = Session.Transformations().Length;
        // After the wrong answer, both neutral faces show and the score is 0/1. The ghosts appear,
        // one per model link, even though the GhostToggle stays off.
        player.Run("point right TriggerSphere", "wait 3", "point right 0.6 0.9 0.15");
        Assert.True(Active("OvniHologram/NeutralFace") && Active("BuzzerHologram/NeutralFace"));
        Assert.Equal("0/1", Session.Get<Text>("Score").text);
        Assert.False(Session.Get<Toggle>("GhostToggle").isOn);
        Assert.Equal(Model().Count, Ghosts().Count);
        // Waiting alone must not load the next exercise. Only a new TriggerSphere press followed
        // by moving away does, and that also clears the ghosts and hides the buzzer's neutral
        // face.
        player.Run("wait 3");
        Assert.Equal(before, Session.Transformations().Length);
        player.Run("point right TriggerSphere", "point right 0.6 0.9 0.15");
        Assert.Equal(before + 1, Session.Transformations().Length);
        Assert.Empty(Ghosts());
        Assert.False(Active("BuzzerHologram/NeutralFace"));
    }

    [Fact]
    public void GhostToggleDrawsTheModelOnTheCanvasForEachExercise()
    {
        Player player = Playing();
        // Turning the toggle on must draw one ghost per model link. Ghost0 uses the EdgeGhost
        // material and runs from the first link's source vertex to its target vertex on the
        // canvas.
        player.Run("click GhostToggle");
        Assert.Equal(Model().Count, Ghosts().Count);
        TubeRenderer tube = Session.Get<TubeRenderer>("Ghost0");
        Assert.Equal("EdgeGhost", tube.material.name);
        Assert.True(tube.GetPosition(0) == At(Model()[0].GetSource().ToString()));
        Assert.True(tube.GetPosition(1) == At(Model()[0].GetTarget().ToString()));
        // After a skip, Model() is read again, so the ghosts must match the new exercise's links.
        // A second click on the toggle removes them all.
        player.Run("click SkipButton");
        Assert.Equal(Model().Count, Ghosts().Count);
        Assert.True(Session.Get<TubeRenderer>("Ghost0").GetPosition(0) == At(Model()[0].GetSource().ToString()));
        player.Run("click GhostToggle");
        Assert.Empty(Ghosts());
    }

    [Fact]
    public void DragGivesUnitLinksAndNoLinkWithoutAnotherVertex()
    {
        Player player = Playing();
        // A stroke two steps long must become two unit links, and two edges.
        player.Draw("0;0;0", "0;0;2");
        Assert.Equal("0;0;0-0;0;1 0;0;1-0;0;2", Canvas());
        Assert.Equal(2, EdgesManager.Instance.GetEdges(true).Count);
        // Releasing away from any vertex, or on the vertex where the stroke began, must add no
        // link and leave no TempEdgeRight object behind.
        player.Run("point right CanvasMatrix/1;1;1", "trigger right down", "point right 0.6 0.9 0.15", "trigger right up");
        player.Draw("1;1;1", "1;1;1");
        Assert.Equal("0;0;0-0;0;1 0;0;1-0;0;2", Canvas());
        Assert.Equal(2, EdgesManager.Instance.GetEdges(true).Count);
        Assert.Null(Session.Object("TempEdgeRight"));
    }

    [Fact]
    public void PausedPressIsIgnoredButReleaseEndsAnEarlierDrag()
    {
        Player player = Playing();
        // This second space press pauses play, so the stroke that follows must leave nothing on
        // the canvas.
        player.Run("key space");
        player.Draw("0;0;0", "0;0;1");
        Assert.Equal("", Canvas());
        Assert.Null(Session.Object("TempEdgeRight"));
        // Starts a stroke while playing, pauses in the middle of it, then releases. The release
        // must still finish the link while the game stays paused.
        player.Run("key space", "point right CanvasMatrix/0;0;0", "trigger right down", "key space", "point right CanvasMatrix/0;0;1", "trigger right up");
        Assert.True(Variables.Instance.IsGameInPause());
        Assert.Null(Session.Object("TempEdgeRight"));
        Assert.Equal("0;0;0-0;0;1", Canvas());
    }

    [Fact]
    public void GaugeNeverFillsWithNoEdge()
    {
        // With an empty canvas, the gauge must stay at 0 after one second and after three seconds,
        // and no score may appear.
        Player player = Playing();
        player.Run("point right TriggerSphere", "wait 1");
        Assert.Equal(0, Session.Get<Image>("Buzzer/LoadingWidget").fillAmount);
        player.Run("wait 2");
        Assert.Equal(0, Session.Get<Image>("Buzzer/LoadingWidget").fillAmount);
        Assert.Equal("", Session.Get<Text>("Score").text);
    }

    [Fact]
    public void RightAnswerDrawnAtAnotherOffsetIsRight()
    {
        Player player = Playing();
        Coordinates.Coordinates shift = null;
        // Skips through up to 20 exercises to find one whose link endpoints can all be shifted one
        // step along one axis and still stay within 0 to 2. For example, if every x is 0 or 1, the
        // shift (1,0,0) works because 1 + 1 = 2.
        for (int i = 0; i < 20 && shift is null; i++)
        {
            if (i > 0) player.Run("click SkipButton");
            var ends = Model().SelectMany(l => new[] { l.GetSource(), l.GetTarget() }).ToList();
            shift = new[] { C(1, 0, 0), C(0, 1, 0), C(0, 0, 1), C(-1, 0, 0), C(0, -1, 0), C(0, 0, -1) }
                .FirstOrDefault(d => ends.All(c => new[] { c.x + d.x, c.y + d.y, c.z + d.z }.All(v => v >= 0 && v <= 2)));
        }
        Assert.NotNull(shift);
        foreach (Link link in Model())
        {
            player.Draw((link.GetSource() + shift).ToString(), (link.GetTarget() + shift).ToString());
        }
        // The canvas text must differ from the model's, so the 1/1 score shows that the answer is
        // matched wherever it is drawn.
        Assert.NotEqual(string.Join(" ", Model().Select(l => l.ToString())), Canvas());
        player.Run("point right TriggerSphere", "wait 3");
        Assert.Equal("1/1", Session.Get<Text>("Score").text);
    }
}
