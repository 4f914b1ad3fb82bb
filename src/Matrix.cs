/*
 * Builds and maintains a cube of vertex objects, vertexAmountPerDimension per side and centred on
 * this object, acting either as the canvas grid or as the scaled-down model grid. Start picks the
 * role by comparing itself with MatricesManager.CanvasMatrix and copies the settings from the
 * manager. InitializeMatrix creates vertices in x, y, z order, so CoordToIndice can turn grid
 * coordinates back into list indices. RecreateMatrix rebuilds the vertices when the count per side
 * changed, and otherwise only moves and rescales them. LinkVertices turns a requested link into
 * edges through EdgesManager, splitting a long straight link at the grid points along it.
 */
using System.Collections.Generic;
using Coordinates;
using UnityEngine;

public class Matrix : MonoBehaviour
{
    /// <summary>
    /// Kept in creation order, so the vertex at (x, y, z) sits at index x·n² + y·n + z.
    /// </summary>
    List<GameObject> sceneVertices;

    /// <summary>
    /// For the model matrix this is the manager's grid size times the model size percentage.
    /// </summary>
    float gridSize;

    uint vertexAmountPerDimension;

    GameObject blankVertexPrefab;

    bool isCanvas;
    
    /// <summary>
    /// Captured once in Start; ReplaceMatrix sets x and z from it rather than from the current
    /// position, so repeated calls do not add up.
    /// </summary>
    Vector3 defaultPosition;    
    
    // Start is called before the first frame update
    void Start()
    {
        // The role decides the prefab colour, which VerticesManager default scale is set, the
        // VertexBehavior flag and the placement in ReplaceMatrix.
        if (this == MatricesManager.CanvasMatrix)
        {
            isCanvas = true;
        }
        else
        {
            isCanvas = false;
        }

        defaultPosition = transform.position;

        if (!isCanvas)
        {
            gridSize = MatricesManager.Instance.gridSize * MatricesManager.Instance.GetModelSizePercentage();
        }
        else
        {
            gridSize = MatricesManager.Instance.gridSize;
        }

        vertexAmountPerDimension = MatricesManager.Instance.VertexAmountPerDimension;

        blankVertexPrefab = MatricesManager.Instance.blankVertexPrefab;

        sceneVertices = new List<GameObject>();
        InitializeMatrix();
    }

    private void InitializeMatrix()
    {
        float step;
        float scaleFactor;

        //To avoid dividing by 0, the step is set to 0 and every vertex is placed in the center of the matrix
        scaleFactor = blankVertexPrefab.transform.localScale.x * 0.25f * gridSize / vertexAmountPerDimension;
        if (isCanvas)
        {
            VerticesManager.Instance.SetDefaultCanvasScale(new Vector3(scaleFactor, scaleFactor, scaleFactor));
        }
        else
        {
            VerticesManager.Instance.SetDefaultModelScale(new Vector3(scaleFactor, scaleFactor, scaleFactor));
        }
        if (vertexAmountPerDimension <= 1)
        {
            step = 0;
        }
        else
        {
            // Spacing between neighbours; with grid size 1 and 3 per side the step is 0.5.
            step = (gridSize / (vertexAmountPerDimension - 1));
        }

        for (int x = 0; x < vertexAmountPerDimension; x++)
        {
            for (int y = 0; y < vertexAmountPerDimension; y++)
            {
                for (int z = 0; z < vertexAmountPerDimension; z++)
                {
                    // Positions start at -gridSize/2 from the transform. With a grid of 1 and 3
                    // per side, x takes the offsets -0.5, 0 and 0.5.
                    Vector3 currentVertexPosition = new Vector3((transform.position.x + (x * step) - gridSize / 2), (transform.position.y + (y * step) - gridSize / 2), (transform.position.z + (z * step) - gridSize / 2));
                    // Canvas vertices come from the blue pool and model vertices from the pink
                    // pool. Each also gets a random rotation and the name "x;y;z".
                    var newVert = Instantiate(MatricesManager.Instance.GetRandomVertexPrefab(isCanvas?"blue":"pink"), currentVertexPosition, new Quaternion(), transform);
                    newVert.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
                    newVert.GetComponent<VertexBehavior>().SetCoordinates(new Coordinates.Coordinates(x, y, z));
                    newVert.GetComponent<VertexBehavior>().SetIsCanvasMatrix(this == MatricesManager.CanvasMatrix);
                    newVert.transform.rotation = Quaternion.Euler(new Vector3(Random.Range(0, 360f), Random.Range(0, 360f), Random.Range(0, 360f)));
                    newVert.name = x + ";" + y + ";" + z;
                    sceneVertices.Add(newVert);
                }
            }
        }
        // The matrix is placed only after all its vertices exist as children, so they move with
        // it.
        ReplaceMatrix();
    }

    /// <summary>
    /// Same spacing formula as InitializeMatrix; one vertex per side gives 0.
    /// </summary>
    public float GetStep(){
        if (vertexAmountPerDimension>1){
            return (gridSize / (vertexAmountPerDimension - 1));
        }
        else{
            return 0;
        }
    }

    public List<GameObject> GetSceneVertices()
    {
        return sceneVertices;
    }

    /// <summary>
    /// source and target are indices into sceneVertices. If no axis differs by more than 1, a
    /// single edge is added. Otherwise the grid points chosen by computeVerticesOnAnEdge are put in
    /// order from source to target, and a tube joins each consecutive pair. For (0,0,0)→(2,0,0) the
    /// candidate (1,0,0) passes the cross-product test. If no point is chosen, AddEdge is used
    /// instead.
    /// </summary>
    public void LinkVertices(int source, int target, string controllerName)
    {
        Coordinates.Coordinates sourceCoordinates = sceneVertices[source].GetComponent<VertexBehavior>().GetCoordinates();
        Coordinates.Coordinates targetCoordinates = sceneVertices[target].GetComponent<VertexBehavior>().GetCoordinates();
        Coordinates.Coordinates distance = sourceCoordinates.DistancePerDimension(targetCoordinates);

        if (distance.x > 1 || distance.y > 1 || distance.z > 1)
        {
            List<Coordinates.Coordinates> vertObjsOnLinkBetween = computeVerticesOnAnEdge(sourceCoordinates, targetCoordinates, distance);

            CoordinatesComparer myComparer = new CoordinatesComparer();
            //Sort on coordinates
            if (myComparer.Compare(sourceCoordinates, targetCoordinates) == 1)
            {
                vertObjsOnLinkBetween.Sort((v1, v2) => -myComparer.Compare(v1, v2));
            }
            else
            {
                vertObjsOnLinkBetween.Sort(myComparer);
            }

            if (vertObjsOnLinkBetween.Count > 0)
            {
                // This branch draws tubes directly rather than calling AddEdge: first the source
                // to the nearest point, then each consecutive pair, then the last point to the
                // target.
                EdgesManager.Instance.CreateEdgeTubeBetween(sceneVertices[CoordToIndice(sourceCoordinates)], sceneVertices[CoordToIndice(vertObjsOnLinkBetween[0])], controllerName, isCanvas);
                for (int k = 0; k < vertObjsOnLinkBetween.Count - 1; k++)
                {
                    EdgesManager.Instance.CreateEdgeTubeBetween(sceneVertices[CoordToIndice(vertObjsOnLinkBetween[k])], sceneVertices[CoordToIndice(vertObjsOnLinkBetween[k + 1])], controllerName, isCanvas);
                }
                EdgesManager.Instance.CreateEdgeTubeBetween(sceneVertices[CoordToIndice(vertObjsOnLinkBetween[vertObjsOnLinkBetween.Count - 1])], sceneVertices[CoordToIndice(targetCoordinates)], controllerName, isCanvas);
            }
            else
            {
                EdgesManager.Instance.AddEdge(sourceCoordinates, targetCoordinates, controllerName, isCanvas);
            }
        }
        else
        {
            EdgesManager.Instance.AddEdge(sourceCoordinates, targetCoordinates, controllerName, isCanvas);
        }

    }

    /// <summary>
    /// Inverse of the creation order. With 3 per side, (1,2,0) gives 1·9 + 2·3 + 0 = 15. Each axis
    /// must lie in 0..n-1, or the index names a different vertex or falls past the list.
    /// </summary>
    public int CoordToIndice(Coordinates.Coordinates coord)
    {
        return (int)(coord.x * (vertexAmountPerDimension * vertexAmountPerDimension) + coord.y * vertexAmountPerDimension + coord.z);
    }

    /// <summary>
    /// Scans every grid point in the box spanned by source and target. It keeps the points whose
    /// offset from the source has a zero cross product with the source–target vector, and that
    /// VectorUtilities.IsCBetweenAB accepts. Points come out in x, y, z scan order; LinkVertices
    /// sorts them.
    /// </summary>
    private List<Coordinates.Coordinates> computeVerticesOnAnEdge(Coordinates.Coordinates sourceCoordinates, Coordinates.Coordinates targetCoordinates, Coordinates.Coordinates distance)
    {

        List<Coordinates.Coordinates> vertices = new List<Coordinates.Coordinates>();
        
        Coordinates.Coordinates minCoordinates = new Coordinates.Coordinates(Mathf.Min(sourceCoordinates.x, targetCoordinates.x), Mathf.Min(sourceCoordinates.y, targetCoordinates.y), Mathf.Min(sourceCoordinates.z, targetCoordinates.z));
        Coordinates.Coordinates maxCoordinates = new Coordinates.Coordinates(Mathf.Max(sourceCoordinates.x, targetCoordinates.x), Mathf.Max(sourceCoordinates.y, targetCoordinates.y), Mathf.Max(sourceCoordinates.z, targetCoordinates.z));

        for (int x = minCoordinates.x; x <= maxCoordinates.x; x++)
        {
            for (int y = minCoordinates.y; y <= maxCoordinates.y; y++)
            {
                for (int z = minCoordinates.z; z <= maxCoordinates.z; z++)
                {
                    Coordinates.Coordinates currentCoordinates = new Coordinates.Coordinates(x, y, z);
                    Vector3 sourceToTargetVec = Coordinates.Coordinates.CoordinatesToVector3Int(sourceCoordinates - targetCoordinates);
                    Vector3 sourceToMidVec = Coordinates.Coordinates.CoordinatesToVector3Int(currentCoordinates - sourceCoordinates);
                    if (Vector3.Cross(sourceToTargetVec, sourceToMidVec) == Vector3.zero && VectorUtilities.IsCBetweenAB(sourceCoordinates.CoordinatesToVector3(), targetCoordinates.CoordinatesToVector3(), currentCoordinates.CoordinatesToVector3()))
                    {
                        vertices.Add(currentCoordinates);
                    }
                }
            }
        }
        
        return vertices;
    }

    public void ShapesAreMatchingFeedback(){
        if (isCanvas){
            foreach (GameObject vertex in sceneVertices){
            }
        }
    }

    internal void ShapesAreNotMatchingFeedback()
    {
        if (isCanvas){
            foreach (GameObject vertex in sceneVertices){
            }
        }
    }

    /// <summary>
    /// When UnMarkAllVertex is true, marked vertices are unmarked first. Every vertex then has
    /// feedback turned on and returns to its default feedback.
    /// </summary>
    public void DefaultFeedback(bool UnMarkAllVertex = false)
    {
        foreach (GameObject vertex in sceneVertices)
        {
            if (UnMarkAllVertex && vertex.GetComponent<VertexBehavior>().IsMarked())
            {
                vertex.GetComponent<VertexBehavior>().UnMark();
            }

            vertex.GetComponent<VertexBehavior>().SetFeedbackStatus(true);

            vertex.GetComponent<VertexBehavior>().ReturnToDefaultFeedback();
        }

    }

    /// <summary>
    /// If the count per side changed, every vertex is destroyed and the grid is rebuilt, with new
    /// random prefabs and rotations. Otherwise only gridSize is refreshed, and RedrawMatrix moves
    /// and rescales the existing vertices. In both cases gridSize is taken again from the manager,
    /// so the model keeps its percentage of the canvas size.
    /// </summary>
    public void RecreateMatrix()
    {
        if (MatricesManager.Instance.VertexAmountPerDimension != vertexAmountPerDimension)
        {
            // Empties the list fully, because InitializeMatrix appends to it and CoordToIndice
            // assumes it starts at (0,0,0).
            while (sceneVertices.Count > 0)
            {
                GameObject temp = sceneVertices[0];
                sceneVertices.RemoveAt(0);
                Destroy(temp);
            }
            if (!isCanvas)
            {
                gridSize = MatricesManager.Instance.gridSize * MatricesManager.Instance.GetModelSizePercentage();
            }
            else
            {
                gridSize = MatricesManager.Instance.gridSize;
            }
            vertexAmountPerDimension = MatricesManager.Instance.VertexAmountPerDimension;
            InitializeMatrix();
            // InitializeMatrix has already placed and scaled the vertices, so RedrawMatrix is
            // skipped.
            return;
        }
        else
        {
            if (!isCanvas)
            {
                gridSize = MatricesManager.Instance.gridSize * MatricesManager.Instance.GetModelSizePercentage();
            }
            else
            {
                gridSize = MatricesManager.Instance.gridSize;
            }
        }
        RedrawMatrix();

    }

    /// <summary>
    /// Walks the list in the same x, y, z order as creation, so index i matches (x, y, z). This
    /// relies on the vertex count being unchanged since the last build.
    /// </summary>
    private void RedrawMatrix()
    {

        float step;
        float scaleFactor;

        //To avoid dividing by 0, the step is set to 0 and every vertex is placed in the center of the matrix
        scaleFactor = blankVertexPrefab.transform.localScale.x * 0.25f * gridSize / vertexAmountPerDimension;
        if (isCanvas)
        {
            VerticesManager.Instance.SetDefaultCanvasScale(new Vector3(scaleFactor, scaleFactor, scaleFactor));
        }
        else
        {
            VerticesManager.Instance.SetDefaultModelScale(new Vector3(scaleFactor, scaleFactor, scaleFactor));
        }

        if (vertexAmountPerDimension <= 1)
        {
            step = 0;
        }
        else
        {
            step = (gridSize / (vertexAmountPerDimension - 1));
        }
        
        //Redraw
        int i = 0;
        for (int x = 0; x < vertexAmountPerDimension; x++)
        {
            for (int y = 0; y < vertexAmountPerDimension; y++)
            {
                for (int z = 0; z < vertexAmountPerDimension; z++)
                {
                    sceneVertices[i].transform.position = new Vector3((transform.position.x + (x * step) - gridSize / 2), (transform.position.y + (y * step) - gridSize / 2), (transform.position.z + (z * step) - gridSize / 2));
                    sceneVertices[i].transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
                    i++;
                }
            }
        }

        ReplaceMatrix();
    }

    /// <summary>
    /// Changes only x and z and keeps the current y; z is always the default plus gridSize/2. The
    /// model's x is read from the canvas's current position, so the canvas must be placed first, as
    /// in ReloadMatricesWithNewSpecs. Right-handed, with the canvas at x 0 and a model gridSize of
    /// 0.5, the model x is -0.5·2 - 0.1 = -1.1. In left-handed mode the canvas moves 2·gridSize/3
    /// toward negative x, and the model goes the same distance to the positive side.
    /// </summary>
    public void ReplaceMatrix(){
        if (Variables.Instance.IsLeftHandedModeEnabled()){
            if (isCanvas){
                transform.position = new Vector3(defaultPosition.x - (2*gridSize/3), transform.position.y, defaultPosition.z + gridSize/2);
            } else {
                transform.position = new Vector3(MatricesManager.CanvasMatrix.transform.position.x + (gridSize*2) + 0.1f, transform.position.y, defaultPosition.z + gridSize/2);
            }
        } else {
            if (isCanvas){
                transform.position = new Vector3(defaultPosition.x, transform.position.y, defaultPosition.z + gridSize/2);
            } else {
                transform.position = new Vector3(MatricesManager.CanvasMatrix.transform.position.x - (gridSize*2) - 0.1f, transform.position.y, defaultPosition.z + gridSize/2);
            }
        }
    }

}
