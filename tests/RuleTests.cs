/*
 * Checks the shape-matching rules without starting a play session: links between grid coordinates,
 * their comparer and string form, aligning a shape to the origin, matching aligned shapes, and the
 * vector helpers for edge projection. The helpers build coordinates and parse link strings into a
 * set ordered by LinkComparer. They also print a set as space-separated link text, so a whole
 * shape can be compared as one string.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    static Coordinates.Coordinates C(int x, int y, int z) => new Coordinates.Coordinates(x, y, z);

    /// <summary>
    /// Because the set uses LinkComparer, links given in any order or direction come out in one
    /// order, and a link given twice is kept once.
    /// </summary>
    static SortedSet<Link> Shape(params string[] links) =>
        new SortedSet<Link>(links.Select(Link.StringToLink), new LinkComparer());

    static string Text(SortedSet<Link> set) => string.Join(" ", set.Select(l => l.ToString()));

    [Fact]
    public void LinkStoresSmallerEndAsSourceAndParsesBack()
    {
        // Argument order does not matter: the constructor makes the smaller end the source, so
        // both calls print "0;0;0-0;0;1".
        Assert.Equal("0;0;0-0;0;1", new Link(C(0, 0, 1), C(0, 0, 0)).ToString());
        Assert.Equal("0;0;0-0;0;1", new Link(C(0, 0, 0), C(0, 0, 1)).ToString());
        Link expected = new Link(C(0, 0, 0), C(0, 0, 1));
        Assert.Equal(expected, Link.StringToLink("0;0;0-0;0;1"));
        // A reversed string parses to a link equal to the forward one, so equality ignores the
        // written direction.
        Assert.Equal(expected, Link.StringToLink("0;0;1-0;0;0"));
    }

    [Fact]
    public void LinkComparerOrdersBySourceThenTargetAndSetRefusesReversedLink()
    {
        var comparer = new LinkComparer();
        // The sources are equal, so the targets decide: 0;0;1 sorts before 0;1;0 because y is 0
        // against 1 before z is looked at, which gives -1.
        Assert.Equal(-1, comparer.Compare(new Link(C(0, 0, 0), C(0, 0, 1)), new Link(C(0, 0, 0), C(0, 1, 0))));
        // The sources differ (0;1;0 against 0;0;0), so the result is 1 and the targets are never
        // compared.
        Assert.Equal(1, comparer.Compare(new Link(C(0, 1, 0), C(0, 1, 1)), new Link(C(0, 0, 0), C(1, 0, 0))));
        var set = new SortedSet<Link>(comparer) { new Link(C(0, 0, 0), C(0, 0, 1)) };
        // The reversed link is stored with the same source and target, so the comparer returns 0
        // and Add refuses it.
        Assert.False(set.Add(new Link(C(0, 0, 1), C(0, 0, 0))));
        Assert.Single(set);
    }

    [Fact]
    public void AlignShapesToOriginShiftsCopiesAndReturnsNullWhenEmpty()
    {
        // The smallest end is 1;2;3, so every end is shifted by -1,-2,-3: 1;2;4 becomes 0;0;1 and
        // 2;2;3 becomes 1;0;0.
        SortedSet<Link> input = Shape("1;2;3-1;2;4", "1;2;3-2;2;3");
        SortedSet<Link> aligned = ShapeMatcher.AlignShapesToOrigin(input);
        Assert.Equal("0;0;0-0;0;1 0;0;0-1;0;0", Text(aligned));
        // The input set still holds its original links, so alignment works on a copy.
        Assert.Equal("1;2;3-1;2;4 1;2;3-2;2;3", Text(input));
        Assert.Null(ShapeMatcher.AlignShapesToOrigin(new SortedSet<Link>(new LinkComparer())));
    }

    [Fact]
    public void TryToMatchAlignedShapesMatchesSameShapeOnly()
    {
        // Both shapes align to 0;0;0-0;0;1 and 0;0;1-0;1;1. The "other" shape turns along x
        // instead of y on its second link, so it must not match.
        SortedSet<Link> model = ShapeMatcher.AlignShapesToOrigin(Shape("0;0;0-0;0;1", "0;0;1-0;1;1"));
        SortedSet<Link> moved = ShapeMatcher.AlignShapesToOrigin(Shape("2;1;0-2;1;1", "2;1;1-2;2;1"));
        SortedSet<Link> other = ShapeMatcher.AlignShapesToOrigin(Shape("2;1;0-2;1;1", "2;1;1-3;1;1"));
        Assert.True(ShapeMatcher.TryToMatchAlignedShapes(moved, model));
        Assert.False(ShapeMatcher.TryToMatchAlignedShapes(other, model));
        // A null on either side gives false instead of throwing.
        Assert.False(ShapeMatcher.TryToMatchAlignedShapes(null, model));
        Assert.False(ShapeMatcher.TryToMatchAlignedShapes(model, null));
    }

    [Fact]
    public void CoordinatesComparerIsLexicographicXThenYThenZ()
    {
        var comparer = new CoordinatesComparer();
        // x decides first, so 1 beats 0 even when y and z are 9.
        Assert.Equal(1, comparer.Compare(C(1, 0, 0), C(0, 9, 9)));
        Assert.Equal(-1, comparer.Compare(C(1, 0, 9), C(1, 1, 0)));
        Assert.Equal(1, comparer.Compare(C(1, 1, 2), C(1, 1, 1)));
        Assert.Equal(0, comparer.Compare(C(1, 1, 1), C(1, 1, 1)));
    }

    [Fact]
    public void ProjectionOnEdgeIsClampedToEndsAndBetweenIsStrict()
    {
        Vector3 a = new Vector3(0, 0, 0), b = new Vector3(2, 0, 0);
        // The point is dropped onto segment a..b: (1,5,0) lands at (1,0,0), and points past either
        // end clamp to a or b.
        Assert.True(VectorUtilities.ProjectedVertexOnEdge(a, b, new Vector3(1, 5, 0)) == new Vector3(1, 0, 0));
        Assert.True(VectorUtilities.ProjectedVertexOnEdge(a, b, new Vector3(-3, 1, 0)) == a);
        Assert.True(VectorUtilities.ProjectedVertexOnEdge(a, b, new Vector3(5, 1, 0)) == b);
        Assert.True(VectorUtilities.IsCBetweenAB(a, b, new Vector3(1, 0, 0)));
        Assert.False(VectorUtilities.IsCBetweenAB(a, b, new Vector3(-1, 0, 0)));
        Assert.False(VectorUtilities.IsCBetweenAB(a, b, new Vector3(3, 0, 0)));
    }
}
