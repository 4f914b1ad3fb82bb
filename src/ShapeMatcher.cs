/*
 * Compares two shapes as sets of links. AlignShapesToOrigin moves a set so that the source of its
 * smallest link lands at (0,0,0). TryToMatchAlignedShapes then checks set equality, so two aligned
 * shapes match when they differ only by a shift.
 */
using Coordinates;
using System.Collections.Generic;
using UnityEngine;

public class ShapeMatcher
{
    public static bool TryToMatchAlignedShapes(SortedSet<Link> linkSetCanvas, SortedSet<Link> linkSetModel)
    {
        return linkSetModel!=null && linkSetCanvas != null && linkSetCanvas.SetEquals(linkSetModel);
    }

    public static SortedSet<Link> AlignShapesToOrigin(SortedSet<Link> setToAlign)
    {
        // An empty set has no Min, so it yields null, and TryToMatchAlignedShapes then returns
        // false.
        if (setToAlign.Min != null)
        {
            Coordinates.Coordinates offsetCoordinates =  setToAlign.Min.GetSource() - new Coordinates.Coordinates(0, 0, 0);
            SortedSet<Link> alignedObjectLinks = new SortedSet<Link>(new LinkComparer());

            foreach (Link link in setToAlign)
            {
                alignedObjectLinks.Add(new Link(new Coordinates.Coordinates(link.GetSource()), new Coordinates.Coordinates(link.GetTarget())));
            }

            // Shifts only the new copies made above, never the links of the caller's set.
            foreach (Link link in alignedObjectLinks)
            {
                link.SetSource(link.GetSource() - offsetCoordinates);
                link.SetTarget(link.GetTarget() - offsetCoordinates);
            }

            return alignedObjectLinks;
        }

        return null;
    }

}
