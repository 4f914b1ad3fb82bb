using System;
using UnityEngine;


/// <summary>
/// Informations contenues dans un lien.
/// Un lien est un segment reliant deux sommets.
/// </summary>
public class Link : IEquatable<Link>
{
    /// <summary>
    /// Coordonnées d'un des sommets liés.
    /// </summary>
    Coordinates.Coordinates source;

    /// <summary>
    /// Coordonnées du second.
    /// </summary>
    Coordinates.Coordinates target;


    public Link(Coordinates.Coordinates a, Coordinates.Coordinates b)
    {
        setCoordinates(a, b);
    }


    /// <summary>
    /// Retourne le hashCode de cet objet.
    /// </summary>
    /// <returns>Hashcode de cet objet.</returns>
    public override int GetHashCode()
    {
        // The hash is built from the ordered endpoints, so it agrees with Equals for links made
        // through the constructor.
        return (source,target).GetHashCode();
    }



    /// <summary>
    /// Définit les coordonnés des sommets liés.
    /// </summary>
    /// <param name="sourceCoordinates">Coordonnés d'un des sommets liés.</param>
    /// <param name="targetCoordinates">Coordonnés du second.</param>
    private void setCoordinates(Coordinates.Coordinates sourceCoordinates, Coordinates.Coordinates targetCoordinates)
    {
        // Endpoints are stored in a fixed order so that a link from A to B and one from B to A
        // compare, hash and print the same.
        if (new CoordinatesComparer().Compare(sourceCoordinates, targetCoordinates) == 1)
        {
            source = targetCoordinates;
            target = sourceCoordinates;
        } else
        {
            source = sourceCoordinates;
            target = targetCoordinates;
        }
    }


    /// <summary>
    /// Unlike the constructor, this does not reorder endpoints, so source may end up after target
    /// and equal links may then compare unequal.
    /// </summary>
    public void SetSource(Coordinates.Coordinates newSource)
    {
        source = newSource; 
    }

    public void SetTarget(Coordinates.Coordinates newTarget)
    {
        target = newTarget;
    }

    /// <summary>
    /// Vérifie l'égalité de deux liens.
    /// </summary>
    /// <param name="obj">Lien à comparer au lien appelé.</param>
    /// <returns>Vrai si les deux liens ont le même sommet source et le même sommet cible. Faux sinon.</returns>
    public override bool Equals(object obj)
    {
        // An exact type match is required, so a derived type never equals a Link.
        if (obj == null || !GetType().Equals(obj.GetType()))
        {
            return false;
        }

        return Equals(obj as Link);
    }


    public bool Equals(Link link)
    {
        return new CoordinatesComparer().Compare(source, link.source) == 0 && new CoordinatesComparer().Compare(target, link.target) == 0; 
    }

    public Coordinates.Coordinates GetSource()
    {
        return source;
    }

    public Coordinates.Coordinates GetTarget()
    {
        return target;   
    }

    public override string ToString()
    {
        return source.ToString() + "-" + target.ToString();
    }

    /// <summary>
    /// Expects the form produced by ToString, "x;y;z-x;y;z"; a missing part throws an index error
    /// and a non-numeric part throws a parse error.
    /// </summary>
    public static Link StringToLink(string linkToConvert)
    {
        string[] nodes = linkToConvert.Split('-');
        string[] sourceCoords = nodes[0].Split(';');
        string[] targetCoords = nodes[1].Split(';');

        // Values are parsed as long and then cast to int, so out-of-range values wrap instead of
        // throwing.
        Coordinates.Coordinates sourceOfLink = new Coordinates.Coordinates((int)long.Parse(sourceCoords[0]), (int)long.Parse(sourceCoords[1]), (int)long.Parse(sourceCoords[2]));
        Coordinates.Coordinates targetOfLink = new Coordinates.Coordinates((int)long.Parse(targetCoords[0]), (int)long.Parse(targetCoords[1]), (int)long.Parse(targetCoords[2]));

        return new Link(sourceOfLink, targetOfLink);
    }
}
