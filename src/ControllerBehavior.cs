/*
 * Per-controller logic run every frame: it finds the vertex or edge nearest the pointer child,
 * drives their highlight feedback, stretches an edge being drawn and detects buzzer presses. A
 * target is picked within DetectionDistance and kept until it leaves ForgettingDistance;
 * UpdateDistances copies both values from ControllersManager. ControllersManager calls
 * StartDrawEdge and StopDrawingEdge on trigger press and release. These create a temporary tube
 * from the highlighted vertex and link it in the canvas matrix if the release happens over another
 * vertex. DestroySelectedEdge deletes the highlighted edge instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ControllerBehavior : MonoBehaviour
{

    [SerializeField] private Transform pointer;

    public GameObject closestVertex;
    public GameObject closestEdge;

    /// <summary>
    /// Projection of the pointer onto an edge, written during the edge search; its distance to the
    /// pointer decides whether the current edge stays selected.
    /// </summary>
    private Vector3 lastProjectedPoint = new Vector3();

    private bool isDrawing = false;

    private TubeRenderer currentEdgeTube;

    /// <summary>
    /// Position in the scene vertex list of the vertex the current drag started from;
    /// StopDrawingEdge compares against it on release.
    /// </summary>
    private int startingVertexIndex;

    private float distanceVertex = float.PositiveInfinity;
    private float distanceEdge = float.PositiveInfinity;

    private float DetectionDistance;
    private float ForgettingDistance;

    void Start()
    {
        // The pointer is taken as child 1 of this controller, replacing any value set in the
        // inspector.
        pointer = this.transform.GetChild(1);

        isDrawing = false;
        UpdateDistances();
    }

    void Update()
    {

        GetClosestGameObjects();

        // If the temporary tube has been destroyed elsewhere, drawing stops rather than touching a
        // missing tube.
        if (currentEdgeTube == null)
        {
            isDrawing = false;
        }

        if (isDrawing)
        {
            currentEdgeTube.SetPositions(new Vector3[2] { currentEdgeTube.GetPosition(0), pointer.position });
        }
        BuzzerInteraction();
    }

    private void BuzzerInteraction()
    {
        // The pointer enters at the sphere radius but leaves only past radius + 0.01, so jitter at
        // the boundary does not repeat Trigger and Release. The controller's name tells the buzzer
        // which controller pressed it.
        if (!isBuzzerIn && Vector3.Distance(pointer.position, Buzzer.Instance.InteractablePosition()) <= Buzzer.Instance.GetButtonRadius())
        {
            isBuzzerIn = true;
            Buzzer.Instance.Trigger(this.transform.name);
        }
        else if (isBuzzerIn && Vector3.Distance(pointer.position, Buzzer.Instance.InteractablePosition()) > (Buzzer.Instance.GetButtonRadius() + 0.01))
        {
            isBuzzerIn = false;
            Buzzer.Instance.Release();
        }
    }

    public void UpdateDistances()
    {
        DetectionDistance = ControllersManager.Instance.GetDetectionDistance();
        ForgettingDistance = ControllersManager.Instance.GetForgettingDistance();
    }

    private void GetClosestGameObjects()
    {

        bool closestVertexNull;


        // A held vertex stays selected while within ForgettingDistance; losing it also drops the
        // edge, so both searches below run.
        if (closestVertex != null && IsStillInRange(closestVertex.transform.position))
        {
            closestVertexNull = false;
        }
        else
        {
            closestVertexNull = true;
            ClearClosestEdge();
        }

        if (closestVertexNull)
        {

            GameObject new_closestVertex = this.GetClosestVertexInRange(MatricesManager.CanvasMatrix.GetSceneVertices());
            if (new_closestVertex != null)
            {
                // The old vertex is only unhighlighted when a different one replaces it.
                if (closestVertex != null && new_closestVertex.GetInstanceID() != closestVertex.GetInstanceID())
                {
                    ClearClosestVertex();
                }

                // Its feedback and pulse wait until it wins over the edges below.
                closestVertex = new_closestVertex;
            }
            else
            {
                ClearClosestVertex();
            }
        }


        bool closestEdgeNull;

        if (closestEdge == null || !IsStillInRange(lastProjectedPoint))
        {
            closestEdgeNull = true;
        }
        else
        {
            closestEdgeNull = false;
        }

        // Searching only when both selections are empty means highlight and vibration fire once
        // when a target is picked, not every frame, because a kept target skips this block.
        if (closestEdgeNull && closestVertexNull)
        {
            GameObject new_closestEdge = this.GetClosestEdgeInRange(EdgesManager.Instance.GetEdges(true));

            if (new_closestEdge != null)
            {
                if (closestEdge != null && new_closestEdge.GetInstanceID() != closestEdge.GetInstanceID())
                {
                    ClearClosestEdge();
                }
                SetClosestEdge(new_closestEdge);
            }
            else
            {
                ClearClosestEdge();
            }

            // The two distances are squared values from the search routines, and infinity when
            // nothing was found. The rounding and 0.01 margin are applied to their square roots.
            if (Math.Sqrt(distanceVertex) <= Math.Round(Math.Sqrt(distanceEdge), 3) + 0.01f)
            {
                ClearClosestEdge();
                if (closestVertex != null)
                {
                    SetClosestVertex(closestVertex);
                }
            }
            else
            {
                ClearClosestVertex();
            }
        }
    }

    /// <summary>
    /// Resets both selections and the cached distances so the next frame searches from scratch.
    /// </summary>
    public void ClearAllBuffers()
    {
        ClearClosestEdge();
        ClearClosestVertex();
        lastProjectedPoint = new Vector3();
        distanceVertex = float.PositiveInfinity;
        distanceEdge = float.PositiveInfinity;
    }


    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(lastProjectedPoint, 0.01f);
    }

    /// <summary>
    /// Ranks candidates by squared distance, but accepts a vertex only if its true distance is
    /// within DetectionDistance; the winning squared distance goes into distanceVertex.
    /// </summary>
    private GameObject GetClosestVertexInRange(List<GameObject> objectList)
    {

        GameObject closestVert = null;
        float distance = float.PositiveInfinity;

        foreach (GameObject gameObject in objectList)
        {
            float candidateDistance = Vector3.SqrMagnitude(pointer.position - gameObject.transform.position);
            if (candidateDistance < distance)
            {
                if (Vector3.Distance(pointer.position, gameObject.transform.position) <= DetectionDistance)
                {
                    distance = candidateDistance;
                    closestVert = gameObject;
                }
            }
        }
        distanceVertex = distance;
        return closestVert;
    }

    private GameObject GetClosestEdgeInRange(List<GameObject> objectList)
    {
        GameObject closestEdge = null;
        float distance = float.PositiveInfinity;

        foreach (GameObject gameObject in objectList)
        {
            // Each edge is measured at the point VectorUtilities.ProjectedVertexOnEdge returns for
            // the tube's two end positions and the pointer.
            lastProjectedPoint = VectorUtilities.ProjectedVertexOnEdge(gameObject.GetComponent<TubeRenderer>().GetPosition(0), gameObject.GetComponent<TubeRenderer>().GetPosition(1), pointer.position);

            float candidateDistance = Vector3.SqrMagnitude(pointer.position - lastProjectedPoint);
            if (candidateDistance < distance )
            {
                if (Vector3.Distance(pointer.position, lastProjectedPoint) <= DetectionDistance)
                {
                    distance = candidateDistance;
                    closestEdge = gameObject;
                }
            }
        }
        distanceEdge = distance;
        return closestEdge;
    }

    private void ClearClosestVertex()
    {
        if (closestVertex != null)
        {
            closestVertex.GetComponent<VertexBehavior>().ReturnToDefaultFeedback();
            closestVertex = null;
        }
    }

    private void ClearClosestEdge()
    {
        if ( closestEdge != null)
        {
            closestEdge.GetComponent<EdgeBehavior>().ReturnToDefaultFeedback();
            closestEdge = null;
        }
    }
    /// <summary>
    /// Highlights the vertex and sends this controller a haptic pulse of 0.1 s at frequency 1 and
    /// intensity 0.1.
    /// </summary>
    public void SetClosestVertex(GameObject vertex)
    {
        closestVertex = vertex;
        closestVertex.GetComponent<VertexBehavior>().ControllerInRangeFeedback();
        ControllersManager.Instance.VibrateController(this.transform.name, 0.1f, 1f, 0.1f);
    }

    public void SetClosestEdge(GameObject edge)
    {
        closestEdge = edge;
        closestEdge.GetComponent<EdgeBehavior>().ControllerInRangeFeedback();
    }

    public void StartDrawEdge()
    {
        if (!isDrawing && closestVertex != null)
        {
            isDrawing = true;
            // The tube is registered under this controller's name, so StopDrawingEdge can clear
            // this controller's temporary edge.
            currentEdgeTube = EdgesManager.Instance.StartEdgeTubeFromVertex(closestVertex, this.gameObject.name);
            currentEdgeTube.SetPositions(new Vector3[2] { closestVertex.transform.position, pointer.position });
            startingVertexIndex = MatricesManager.CanvasMatrix.GetSceneVertices().IndexOf(closestVertex);
        }
    }

    public void StopDrawingEdge()
    {
        isDrawing = false;
        // An edge is linked only when the release happens over a different vertex than the start;
        // in every case the temporary tube is then cleared by name.
        if (closestVertex != null && closestVertex != MatricesManager.CanvasMatrix.GetSceneVertices()[startingVertexIndex])
        {
            if (currentEdgeTube != null)
            {
                currentEdgeTube.SetPositions(new Vector3[2] { currentEdgeTube.GetPosition(0), closestVertex.transform.position });
                MatricesManager.CanvasMatrix.LinkVertices(startingVertexIndex, MatricesManager.CanvasMatrix.GetSceneVertices().IndexOf(closestVertex), this.gameObject.name);
            }
        }

        EdgesManager.Instance.ClearTemporaryEdge(this.gameObject.name);
    }

    public void DestroySelectedEdge()
    {
        if (closestEdge != null)
        {
            EdgesManager.Instance.RemoveEdge(closestEdge, true);
        }
    }

    public void EmptyScene()
    {
        EdgesManager.Instance.RemoveAllEdgeInMatrix(true);
    }

    /// <summary>
    /// A zero argument selects ForgettingDistance; the test is strict, so a target exactly at the
    /// limit is dropped.
    /// </summary>
    bool IsStillInRange(Vector3 otherObjectPosition, float UndetectionDistance = 0f)
    {

        if (UndetectionDistance == 0)
        {
            UndetectionDistance = ForgettingDistance;
        }


        float distance = Vector3.Distance(otherObjectPosition, pointer.position);

        if (distance < UndetectionDistance)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Mesh whose material Glow and StopGlowing swap; ControllersManager calls them on trigger
    /// press and release.
    /// </summary>
    [SerializeField] GameObject paint;
    [SerializeField] Material glowingPaint;
    [SerializeField] Material notGlowingPaint;

    public void StopGlowing()
    {
        paint.GetComponent<MeshRenderer>().material = notGlowingPaint;
    }

    public void Glow()
    {
        paint.GetComponent<MeshRenderer>().material = glowingPaint;
    }
    /// <summary>
    /// True while the pointer is inside the buzzer, so each entry triggers and each exit releases
    /// only once.
    /// </summary>
    private bool isBuzzerIn = false;
}
