using System.Collections.Generic;

/// <summary>
/// Comparaison d'objets de type Link.
/// </summary>
public class LinkComparer : IComparer<Link>
{
   
    /// <summary>
    /// Méthode de comparaison.
    /// </summary>
    /// <param name="x">Premier lien à comparer.</param>
    /// <param name="y">Second.</param>
    /// <returns>-1 si x est avant y, 0 s'ils sont égaux et 1 si x est après y.</returns>
    public int Compare(Link x, Link y)
    {
        // Orders by source first and then by target, so sorted sets treat two links with the same
        // endpoints as duplicates.
        int firstComparison = new CoordinatesComparer().Compare(x.GetSource(),y.GetSource());
        if(firstComparison == 0)
        {
            return new CoordinatesComparer().Compare(x.GetTarget(), y.GetTarget());
        }
        
        return firstComparison;

    }
}
