/*
 * Owns the tube objects that draw links between vertices in the model and canvas matrices. A tube
 * is first built as a temporary object in one of three buffers: one for each of the two controller
 * names, plus a fallback for any other name or null. AddEdge then asks LinkManager to create the
 * link and, when it gets one, clones that temporary as the committed edge, adds stars and files it
 * under the matrix's list. RemoveEdge drops the link in LinkManager and the tube object together,
 * and RedrawEdges rebuilds every edge from LinkManager's links. Ghost edges show the model's links
 * at the matching canvas vertices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EdgesManager : MonoBehaviour
{
    /// <summary>
    /// Committed edges of the model matrix; the canvas list below plays the same role for the
    /// canvas matrix. Both lists are created in Start, so calls made before Start find them null.
    /// </summary>
    private List<GameObject> EdgesListInModel;

    private List<GameObject> EdgesListInCanvas;

    private List<GameObject> EdgesListGhost;

    /// <summary>
    /// In-progress tubes, one slot per controller. temporaryEdge serves any other controller name,
    /// including null.
    /// </summary>
    private GameObject temporaryEdgeLeft;

    private GameObject temporaryEdgeRight;

    private GameObject temporaryEdge;

    [SerializeField] private Material EdgeMaterial;

    [SerializeField] private Material EdgeMaterialSelected;

    [SerializeField] private Material EdgeGhostMaterial;

    [SerializeField] private GameObject StarPrefab;

    private static EdgesManager _instance;
    public static EdgesManager Instance { get { return _instance; } }
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    private void Start()
    {
        EdgesListInCanvas = new List<GameObject>();
        EdgesListInModel = new List<GameObject>();
        EdgesListGhost = new List<GameObject>();
    }

    /// <summary>
    /// The controller's temporary tube must already have its final shape, because the committed
    /// edge is a clone of it. When LinkVertices returns null, no edge is made and only the buffer
    /// is emptied.
    /// </summary>
    public void AddEdge(Coordinates.Coordinates source, Coordinates.Coordinates target, String controllerName, bool inCanvas) {
        if (source != target)
        {
            Link l = LinkManager.Instance.LinkVertices(source, target, inCanvas);

            if (l != null)
            {

                GameObject bufferedEdge = null;

                // The temporary is cloned and then destroyed, so the committed edge is a separate
                // object that outlives the buffer entry.
                if (controllerName == "Controller (left)")
                {
                    bufferedEdge = Instantiate(temporaryEdgeLeft);
                    Destroy(temporaryEdgeLeft);
                }
                else if (controllerName == "Controller (right)")
                {
                    bufferedEdge = Instantiate(temporaryEdgeRight);
                    Destroy(temporaryEdgeRight);
                }
                else
                {
                    bufferedEdge = Instantiate(temporaryEdge);
                    Destroy(temporaryEdge);
                }

                bufferedEdge.AddComponent<EdgeBehavior>();
                bufferedEdge.GetComponent<EdgeBehavior>().Link = l;
                bufferedEdge.GetComponent<EdgeBehavior>().coordinates = l.GetSource().ToString() + " ; " + l.GetTarget()?.ToString();

                // Random.Range with int bounds excludes the upper bound, which gives 1 to 4 stars.
                int numberOfStars = UnityEngine.Random.Range(1, 5);

                for (int i = 0; i < numberOfStars; i++) {
                    GameObject newStar = Instantiate(StarPrefab);

                    newStar.transform.localScale = new Vector3(0.006f, 0.006f, 0.006f);

                    // Parenting must come before SetPositions, which reads the endpoints from the
                    // parent's TubeRenderer.
                    newStar.transform.SetParent(bufferedEdge.transform);
                    newStar.GetComponent<EdgeStarParticle>().SetPositions();
                    newStar.GetComponent<EdgeStarParticle>().StartAnimation(bufferedEdge.GetComponent<TubeRenderer>().GetRadius());
                }

                if (bufferedEdge.GetComponent<EdgeBehavior>().Link != null) {
                    bufferedEdge.GetComponent<EdgeBehavior>().Linked = true;
                }

                bufferedEdge.transform.SetParent(_instance.transform);
                bufferedEdge.transform.position = bufferedEdge.GetComponent<TubeRenderer>().GetPosition(0);
                bufferedEdge.tag = "Edge";

                if (inCanvas)
                {
                    // Names use the list count before adding, so the third canvas edge becomes
                    // EdgeCanvas2.
                    bufferedEdge.transform.name = "EdgeCanvas" + EdgesListInCanvas.Count;
                    EdgesListInCanvas.Add(bufferedEdge);
                }
                else
                {
                    bufferedEdge.transform.name = "EdgeModel" + EdgesListInModel.Count;
                    EdgesListInModel.Add(bufferedEdge);
                }
            }
        }

        // The controller's own buffer is emptied, whether or not a link was made.
        EmptyBuffer(controllerName);
    }

    /// <summary>
    /// Returns the live list rather than a copy, so a caller that changes it changes the manager's
    /// state.
    /// </summary>
    public List<GameObject> GetEdges(bool inCanvas) {
        if (inCanvas)
        {
            return EdgesListInCanvas;
        }
        return EdgesListInModel;
    }

    /// <summary>
    /// Draws each model link between the canvas vertices at the same coordinates. The tube is
    /// thinner than a real edge: 0.2 of the canvas vertex scale versus 0.25. Earlier ghosts are
    /// cleared first, so repeated calls do not stack.
    /// </summary>
    public void AddGhostEdges() {
        ClearGhostEdges();

        int i = 0;
        foreach (Link link in LinkManager.Instance.GetLinks(false)) {
            GameObject ghostEdge = new GameObject("Ghost" + i);
            i++;
            ghostEdge.transform.position = MatricesManager.CanvasMatrix.GetSceneVertices()[MatricesManager.CanvasMatrix.CoordToIndice(link.GetSource())].transform.position;
            ghostEdge.AddComponent<TubeRenderer>();
            ghostEdge.GetComponent<TubeRenderer>().material = EdgeGhostMaterial;
            ghostEdge.GetComponent<TubeRenderer>().SetRadius(VerticesManager.Instance.DefaultScaleCanvas.x * 0.2f);
            ghostEdge.GetComponent<TubeRenderer>().SetPositions(new Vector3[] { MatricesManager.CanvasMatrix.GetSceneVertices()[MatricesManager.CanvasMatrix.CoordToIndice(link.GetSource())].transform.position, MatricesManager.CanvasMatrix.GetSceneVertices()[MatricesManager.CanvasMatrix.CoordToIndice(link.GetTarget())].transform.position });


            EdgesListGhost.Add(ghostEdge);
        }
    }

    public void ClearGhostEdges() {
        while (EdgesListGhost.Count > 0)
        {
            GameObject edge = EdgesListGhost[0];
            EdgesListGhost.Remove(edge);
            Destroy(edge);
        }
    }

    /// <summary>
    /// Stores edge as the controller's temporary, destroying the one it replaces.
    /// </summary>
    public void AddTemporaryEdge(GameObject edge, String controllerName)
    {
        if (controllerName == "Controller (left)")
        {
            if (temporaryEdgeLeft != null)
            {
                Destroy(temporaryEdgeLeft);
            }
            temporaryEdgeLeft = edge;
        }
        else if (controllerName == "Controller (right)")
        {
            if (temporaryEdgeRight != null)
            {
                Destroy(temporaryEdgeRight);
            }
            temporaryEdgeRight = edge;
        }
        else {
            if (temporaryEdge != null)
            {
                Destroy(temporaryEdge);
            }
            temporaryEdge = edge;
        }
    }

    /// <summary>
    /// The two controller names return after clearing their own slot; null or any other name falls
    /// through to the fallback slot. Destroy leaves the field set, but Unity's == makes it compare
    /// equal to null once the object is gone.
    /// </summary>
    public void EmptyBuffer(String controllerName)
    {
        if (controllerName != null)
        {
            switch (controllerName)
            {
                case "Controller (right)":
                    if (temporaryEdgeRight != null)
                    {
                        Destroy(temporaryEdgeRight);
                    }
                    return;
                case "Controller (left)":
                    if (temporaryEdgeLeft != null)
                    {
                        Destroy(temporaryEdgeLeft);
                    }
                    return;
                default:
                    break;
            }
        }

        if (temporaryEdge != null)
        {
            Destroy(temporaryEdge);
        }
    }

    public void EmptyAllBuffers()
    {
        if (temporaryEdgeRight != null)
        {
            Destroy(temporaryEdgeRight);
        }

        if (temporaryEdgeLeft != null)
        {
            Destroy(temporaryEdgeLeft);
        }

        if (temporaryEdge != null)
        {
            Destroy(temporaryEdge);
        }

    }

    /// <summary>
    /// Acts only if edge is in the list for the given matrix; otherwise nothing happens. The link
    /// is removed from LinkManager through the still-attached EdgeBehavior before the object is
    /// destroyed.
    /// </summary>
    public void RemoveEdge(GameObject edge, bool inCanvas)
    {
        if (inCanvas)
        {
            if (EdgesListInCanvas.Remove(edge))
            {
                LinkManager.Instance.RemoveLink(edge.GetComponent<EdgeBehavior>().Link, inCanvas);
                Destroy(edge);
            }
            return;
        }

        if (EdgesListInModel.Remove(edge))
        {
            LinkManager.Instance.RemoveLink(edge.GetComponent<EdgeBehavior>().Link, inCanvas);
            Destroy(edge);
        }
    }

    public void RemoveAllEdge()
    {
        EmptyAllBuffers();

        RemoveAllEdgeInMatrix(false);
        RemoveAllEdgeInMatrix(true);
    }

    /// <summary>
    /// Removes the first entry until the list is empty. Each RemoveEdge call shrinks the list,
    /// because the entry came from that same list.
    /// </summary>
    public void RemoveAllEdgeInMatrix(bool inCanvas)
    {
        EmptyAllBuffers();

        if (inCanvas)
        {
            while (EdgesListInCanvas.Count > 0)
            {
                RemoveEdge(EdgesListInCanvas[0], true);
            }
        }
        else
        {
            while (EdgesListInModel.Count > 0)
            {
                RemoveEdge(EdgesListInModel[0], false);
            }
        }
    }

    /// <summary>
    /// Links are copied into sorted sets before RemoveAllEdge, because removing edges also removes
    /// their links from LinkManager. LinkComparer fixes the rebuild order and drops any links it
    /// treats as equal.
    /// </summary>
    public void RedrawEdges()
    {
        SortedSet<Link> ModelLinks = new SortedSet<Link>(new LinkComparer());
        SortedSet<Link> CanvasLinks = new SortedSet<Link>(new LinkComparer());
        foreach (Link link in LinkManager.Instance.GetLinks(false)) {
            ModelLinks.Add(link);
        }

        foreach (Link link in LinkManager.Instance.GetLinks(true))
        {
            CanvasLinks.Add(link);
        }

        RemoveAllEdge();

        foreach (Link link in ModelLinks)
        {
            // Each link gets a fresh tube through the fallback buffer, built between the vertices
            // at its coordinates in that matrix.
            CreateEdgeTubeBetween(MatricesManager.ModelMatrix.GetSceneVertices()[MatricesManager.ModelMatrix.CoordToIndice(link.GetSource())], MatricesManager.ModelMatrix.GetSceneVertices()[MatricesManager.ModelMatrix.CoordToIndice(link.GetTarget())], null, false);
            AddEdge(link.GetSource(), link.GetTarget(), null, false);
        }

        foreach (Link link in CanvasLinks)
        {
            CreateEdgeTubeBetween(MatricesManager.CanvasMatrix.GetSceneVertices()[MatricesManager.CanvasMatrix.CoordToIndice(link.GetSource())], MatricesManager.CanvasMatrix.GetSceneVertices()[MatricesManager.CanvasMatrix.CoordToIndice(link.GetTarget())], null, true);
            AddEdge(link.GetSource(), link.GetTarget(), null, true);
        }

        // Ghost edges are rebuilt only if some were being shown.
        if (EdgesListGhost.Count > 0)
        {
            ClearGhostEdges();
            AddGhostEdges();
        }
    }

    internal void ClearTemporaryEdge(string controllerName)
    {
        if (controllerName == "Controller (left)")
        {
            if (temporaryEdgeLeft != null)
            {
                Destroy(temporaryEdgeLeft);
            }
        }
        else if (controllerName == "Controller (right)")
        {
            if (temporaryEdgeRight != null)
            {
                Destroy(temporaryEdgeRight);
            }
        }
        else {
            if (temporaryEdge != null)
            {
                Destroy(temporaryEdge);
            }
        }
    }

    /// <summary>
    /// Begins a tube at the vertex for the given controller. Only the start is set here; the
    /// returned TubeRenderer lets the caller move the other end. The radius is a quarter of the
    /// default vertex scale of the vertex's matrix, so a scale of 0.1 gives 0.025.
    /// </summary>
    public TubeRenderer StartEdgeTubeFromVertex(GameObject vertex, String controllerName)
    {
        GameObject newEdge = AssignEdgeToRightTemp(controllerName);

        //Set the position of this gameobject as the first position
        newEdge.transform.position = vertex.transform.position;
        newEdge.AddComponent<TubeRenderer>();
        newEdge.GetComponent<TubeRenderer>().material = EdgeMaterial;

        if (vertex.GetComponent<VertexBehavior>().IsCanvasMatrix())
        {
            newEdge.GetComponent<TubeRenderer>().SetRadius(VerticesManager.Instance.DefaultScaleCanvas.x * 0.25f);
        }
        else {
            newEdge.GetComponent<TubeRenderer>().SetRadius(VerticesManager.Instance.DefaultScaleModel.x * 0.25f);
        }

        AddTemporaryEdge(newEdge, controllerName);
        newEdge.transform.SetParent(transform);
        return newEdge.GetComponent<TubeRenderer>();

    }

    /// <summary>
    /// Builds a complete tube between two vertices in the controller's buffer and commits it at
    /// once through AddEdge. The radius follows the source vertex's matrix, while inCanvas picks
    /// the edge list and the link set.
    /// </summary>
    public void CreateEdgeTubeBetween(GameObject vertexSource, GameObject vertexTarget, String controllerName, bool inCanvas)
    {
        GameObject newEdge = AssignEdgeToRightTemp(controllerName);
        
        //Set the position of this gameobject as the first position
        newEdge.transform.position = vertexSource.transform.position;
        newEdge.AddComponent<TubeRenderer>();
        newEdge.GetComponent<TubeRenderer>().material = EdgeMaterial;
        
        if (vertexSource.GetComponent<VertexBehavior>().IsCanvasMatrix())
        {
            newEdge.GetComponent<TubeRenderer>().SetRadius(VerticesManager.Instance.DefaultScaleCanvas.x * 0.25f);
        }
        else {
            newEdge.GetComponent<TubeRenderer>().SetRadius(VerticesManager.Instance.DefaultScaleModel.x * 0.25f);
        }
        
        AddTemporaryEdge(newEdge, controllerName);
        
        newEdge.transform.SetParent(transform);
        newEdge.GetComponent<TubeRenderer>().SetPositions(new Vector3[] { vertexSource.transform.position, vertexTarget.transform.position });
        
        AddEdge(vertexSource.GetComponent<VertexBehavior>().GetCoordinates(), vertexTarget.GetComponent<VertexBehavior>().GetCoordinates(), controllerName, inCanvas);
    }

    /// <summary>
    /// Destroys the controller's current temporary and returns a new empty object named for that
    /// slot. The caller stores the new object with AddTemporaryEdge.
    /// </summary>
    private GameObject AssignEdgeToRightTemp(String controllerName) {
        GameObject newEdge;

        if (controllerName == "Controller (left)")
        {
            //Destroy the current temp
            if (temporaryEdgeLeft != null)
            {
                Destroy(temporaryEdgeLeft);
            }

            newEdge = new GameObject("TempEdgeLeft");
        }
        else if (controllerName == "Controller (right)")
        {
            //Destroy the current temp
            if (temporaryEdgeRight != null)
            {
                Destroy(temporaryEdgeRight);
            }

            newEdge = new GameObject("TempEdgeRight");
        }
        else
        {
            //Destroy the current temp
            if (temporaryEdge != null)
            {
                Destroy(temporaryEdge);
            }

            newEdge = new GameObject("TempEdge");
        }

        return newEdge;
    }

    internal Material GetEdgeSelectedMaterial()
    {
        return EdgeMaterialSelected;
    }
    internal Material GetEdgeMaterial()
    {
        return EdgeMaterial;
    }
}
