using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AuthoringTests
{
    /// <summary>
    /// Gives the world-space height of a scene object found by name or path through Session.Object.
    /// </summary>
    static float Y(string name) => Session.Object(name).transform.position.y;

    /// <summary>
    /// Reads the "_MotionAmount" float from the material on the MeshRenderer of the object named
    /// MotionVectors, which the wheel test compares with the wheel's spin.
    /// </summary>
    static float MotionAmount() => Session.Get<MeshRenderer>("MotionVectors").material.GetFloat("_MotionAmount");

    [Fact]
    public void DrawnShapeIsSavedUnderANewNameAndLoadsOnTheModelClearingTheScore()
    {
        Player player = Session.Exercise();
        // Draws two edges with the right controller, each as press at one vertex, move, release at
        // the next: 0;0;0 to 0;1;0, then 0;1;0 to 0;1;1. The strings in drawn are the links these
        // strokes are expected to leave, in the same order.
        player.Run("key space",
            "point right CanvasMatrix/0;0;0", "trigger right down", "point right CanvasMatrix/0;1;0", "trigger right up",
            "point right CanvasMatrix/0;1;0", "trigger right down", "point right CanvasMatrix/0;1;1", "trigger right up");
        string[] drawn = { "0;0;0-0;1;0", "0;1;0-0;1;1" };
        // Only lines starting with "{" are read as Shape JSON, so any other line in the shapes
        // file is skipped. The names are kept in file order so they can be compared with the
        // dropdown's options.
        string[] before = File.ReadAllLines(Session.ShapesFile);
        var names = before.Where(l => l.StartsWith("{")).Select(l => JsonUtility.FromJson<Shape>(l).name).ToList();

        player.Run("type ShapeNameInput Mine");
        string[] after = File.ReadAllLines(Session.ShapesFile);
        // The earlier lines must come back unchanged and first, and Assert.Single requires exactly
        // one added line, so saving appends and never rewrites.
        Assert.Equal(before, after.Take(before.Length));
        Shape mine = JsonUtility.FromJson<Shape>(Assert.Single(after.Skip(before.Length)));
        Assert.Equal("Mine", mine.name);
        // A shape saved from the canvas is expected to carry an empty difficulty, not a missing
        // one.
        Assert.Equal("", mine.difficulty);
        Assert.Equal(drawn, mine.links);
        // The dropdown must list every saved name in file order with the new name last.
        Assert.Equal(names.Append("Mine"), Session.Get<Dropdown>("ShapeDropdown").options.Select(o => o.text));

        string saved = File.ReadAllText(Session.ShapesFile);
        // Three saves that must all be refused, leaving the file text identical: an empty name,
        // the name just saved, and the first name that was already in the file.
        player.Run("type ShapeNameInput", "type ShapeNameInput Mine", "type ShapeNameInput " + names[0]);
        Assert.Equal(saved, File.ReadAllText(Session.ShapesFile));

        // Submits a wrong answer (the canvas holds the drawn shape, not the exercise), then moves
        // the pointer to an empty spot. The score ending in "/1" shows one exercise was counted
        // before loading.
        player.Run("point right TriggerSphere", "wait 3", "point right 5 5 5");
        Assert.EndsWith("/1", Session.Get<Text>("UIScore").text);
        Assert.NotEqual(drawn, LinkManager.Instance.GetLinks(false).Select(l => l.ToString()));
        // The new shape was appended last, so its zero-based index equals the old name count: with
        // four names before, "Mine" is option 4.
        player.Run("select ShapeDropdown " + names.Count, "click LoadShapeButton");
        Assert.Equal(drawn, LinkManager.Instance.GetLinks(false).Select(l => l.ToString()));
        // Loading a shape onto the model is expected to clear Score and reset UIScore to "0/0".
        Assert.Equal("", Session.Get<Text>("Score").text);
        Assert.Equal("0/0", Session.Get<Text>("UIScore").text);
    }

    [Fact]
    public void CKeyPlacesGridsBuzzerCubeAndOvniFromCameraHeight()
    {
        Player player = Session.Exercise();
        // The camera height is set before the key press because the placement is taken from it.
        Session.Object("Camera").transform.position = new Vector3(0, 1.8f, 0);
        player.Run("key c");
        // With the camera at 1.8 the grids are expected at 1.5 with size 0.4; after the slider is
        // set to 60 and C pressed again, at 1.4 with size 0.6.
        AssertHeights(1.5f, 0.4f);
        player.Run("set MatrixSizeSlider 60", "key c");
        AssertHeights(1.4f, 0.6f);
    }

    static void AssertHeights(float grids, float gridSize)
    {
        // The cube sits above the grids by the scaled model size plus 0.05, and the Ovni 0.5 above
        // the cube. For example, with grids 1.5, size 0.4 and a percentage of 0.5, the cube is
        // expected at 1.5 + 0.2 + 0.05 = 1.75 and the Ovni at 2.25.
        float cube = grids + gridSize * MatricesManager.Instance.GetModelSizePercentage() + 0.05f;
        Assert.Equal(grids, Y("CanvasMatrix"), 3);
        Assert.Equal(grids, Y("ModelMatrix"), 3);
        // The buzzer stays at 1.2 whatever the camera height or grid size.
        Assert.Equal(1.2f, Y("Buzzer"), 3);
        Assert.Equal(cube, Y("ExampleCube"), 3);
        Assert.Equal(cube + 0.5f, Y("Ovni"), 3);
    }

    [Fact]
    public void ArrowKeysSpinTheWheelAndDriveItsClampedMotionAmount()
    {
        // Starts the separate Wheel scene through command-line style arguments instead of an
        // exercise.
        Player player = Session.Start("--scene", "Wheel");
        Rigidbody wheel = Session.Get<Rigidbody>("Wheel");
        // One second of UpArrow must leave a negative x spin below -10. The motion amount is then
        // -spin/100 to four places; a spin of -20 gives 0.2.
        player.Run("hold UpArrow 1");
        float spin = wheel.angularVelocity.x;
        Assert.True(spin < -10, "angular velocity x " + spin);
        Assert.Equal(-spin / 100f, MotionAmount(), 4);
        player.Run("hold UpArrow 1");
        Assert.True(wheel.angularVelocity.x < spin - 10, "angular velocity x " + wheel.angularVelocity.x);
        // The second second adds at least 10 more spin, and the amount is now held exactly at the
        // 0.25 cap. For example, -30 would give 0.3 before clamping.
        Assert.Equal(0.25f, MotionAmount());
        // Four seconds of DownArrow must reverse the spin past +25. A positive x spin gives a
        // negative amount, clamped at -0.25.
        player.Run("hold DownArrow 4");
        Assert.True(wheel.angularVelocity.x > 25, "angular velocity x " + wheel.angularVelocity.x);
        Assert.Equal(-0.25f, MotionAmount());
    }

    [Fact]
    public void UIEnablerGreysAndRestoresItsControls()
    {
        // Runs with no scene objects wired to the enabler: the control, its Button and Image, and
        // a separate label Text are built by hand and put into the enabler's public lists.
        Session.Start();
        var control = new GameObject("Enabled");
        UIEnabler enabler = control.AddComponent<UIEnabler>();
        Button button = control.AddComponent<Button>();
        Image fill = control.AddComponent<Image>();
        Text label = new GameObject("Label").AddComponent<Text>();
        enabler.selectables.Add(button);
        enabler.fillImages.Add(fill);
        enabler.texts.Add(label);

        // Turning Interactable off must reach each listed kind of control: buttons stop being
        // interactable, fills take fillColorDisabled and texts take textColorDisabled. Turning it
        // back on restores fillColor and textColor.
        enabler.Interactable = false;
        Assert.False(button.interactable);
        Assert.Equal(enabler.fillColorDisabled, fill.color);
        Assert.Equal(enabler.textColorDisabled, label.color);

        enabler.Interactable = true;
        Assert.True(button.interactable);
        Assert.Equal(enabler.fillColor, fill.color);
        Assert.Equal(enabler.textColor, label.color);
    }
}
