using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Classe permettant de gérer les informations essentielles des liens. 
/// </summary>
public class LinkManager : MonoBehaviour
{
    
    /// <summary>
    /// Ensemble des liens entre les vertices du canevas, triés grâce à la classe LinkComparer.
    /// </summary>
    private readonly SortedSet<Link> linksInCanvas = new SortedSet<Link>(new LinkComparer());


    /// <summary>
    /// Ensemble des liens entre les vertices du modèle.
    /// </summary>
    private readonly SortedSet<Link> linksInModel = new SortedSet<Link>(new LinkComparer());

    /// <summary>
    /// The first instance to wake becomes the singleton; any later copy destroys its own
    /// GameObject.
    /// </summary>
    private static LinkManager _instance;
    public static LinkManager Instance {
        get { return _instance; }

    }


    private void Awake(){
        if(_instance == null){
            _instance = this;
        }else{
            Destroy(transform.gameObject);
        }
    }


    /// <summary>
    /// A utiliser pour créer un lien entre deux sommets. 
    /// </summary>
    /// <param name="vertexA">Coordonnées du premier sommet</param>
    /// <param name="vertexB">Coordonnées du second sommet.</param>
    /// <param name="isCanvasLink">Vrai si le lien est à créer dans le canvas.</param>
    /// <returns>Le lien nouvellement créé.</returns>
    public Link LinkVertices(Coordinates.Coordinates vertexA, Coordinates.Coordinates vertexB, bool isCanvasLink)
    {
        // Duplicates are rejected by LinkComparer, so a link given with its endpoints reversed
        // counts as already present.
        Link linkToAdd = new Link(vertexA,vertexB);
        if (isCanvasLink)
        {
            // Null means the link already existed in the chosen set; callers must handle that
            // case.
            if (!linksInCanvas.Add(linkToAdd)) return null;
            
            return linkToAdd;
        }
        else
        {
            if (!linksInModel.Add(linkToAdd)) return null;   
            
            return linkToAdd;
        }

    }


    /// <summary>
    /// Supprime un lien du canvas.
    /// </summary>
    /// <param name="link">Lien à supprimer.</param>
    /// <param name="isCanvasLink">Vrai si le lien est à supprimer du canvas.</param>
    public void RemoveLink(Link link, bool isCanvasLink)
    {
        if (isCanvasLink)
        {
            linksInCanvas.Remove(link);
        }
        else
        {
            linksInModel.Remove(link);
        }
    }


    /// <summary>
    /// Supprime tous les liens du canevas ou du modèle.
    /// </summary>
    /// <param name="inCanvas">True pour le canvas, false pour le modèle.</param>
    public void RemoveAllLinks(bool inCanvas)
    {
        if (inCanvas)
        {
            linksInCanvas.Clear();
        }
        else
        {
            linksInModel.Clear();
        }
    }

    
    /// <summary>
    /// Retourne le Set des liens entre les vertices dans le canvas.
    /// </summary>
    /// <returns>Un Set contenant les informations sur les liens entre les sommets dans le canvas.</returns>
    public SortedSet<Link> GetLinks(bool inCanvas){
        // Returns the live set rather than a copy, so callers that change it change the manager's
        // state.
        if (inCanvas)
        {
            return linksInCanvas;
        }
        else
        {
            return linksInModel;
        }
    }


    /// <summary>
    /// Génère une chaîne de caractère avec tous les liens du set. Pratique pour l'envoi à l'interface graphique ou pour les logs.
    /// </summary>
    /// <param name="isCanvas">True pour le Set du canvas, false pour le Set du modèle.</param>
    /// <returns>Toutes les informations du Set sur les liens entre les sommets.</returns>
    public string LinkSetToString(bool isCanvas)
    {
        if (isCanvas)
        {
            // Each link is followed by a newline, so an empty set yields an empty string.
            string toReturn = "";

            foreach(Link l in linksInCanvas)
            {
                toReturn += l.ToString() + "\n";
            }
            return toReturn;
        } else
        {
            string toReturn = "";

            foreach (Link l in linksInModel)
            {
                toReturn += l.ToString() + "\n";
            }
            return toReturn;
        }
    }


    /// <summary>
    /// Utilisée pour le log des informations.
    /// </summary>
    public static string LinkSetToString(SortedSet<Link> linkSet)
    {
        string toReturn = "";

        foreach (Link l in linkSet)
        {
            toReturn += l.ToString() + "\n";
        }
        return toReturn;
    }
}
