using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script allowing to manage the behavior of each cube of the shapes and the canvas. 
/// This script manages the grow animation, artificial changes of cube's color, and also the cube's coordinate.
/// </summary>
public class VertexBehavior : MonoBehaviour
{
    private Coordinates.Coordinates coordinate;
    [SerializeField]
    private bool feedbackDone;
    private bool isCanvasVertex;
    [SerializeField]
    private bool isMarked;
    [SerializeField]
    private bool isHidden;
    [SerializeField]
    private Mesh defaultMesh;
    [SerializeField]
    private Material[] defaultMaterials;

    /// <summary>
    /// The original mesh and materials are cached so UnMark can restore them after Mark swaps them.
    /// </summary>
    void Awake()
    {
        defaultMesh = GetComponent<MeshFilter>().mesh;
        defaultMaterials = GetComponent<Renderer>().materials;
    }

    void Start()
    {
        feedbackDone = false;
        isHidden = false;
    }

    /// <summary>
    /// The mesh is hidden while the squared distance to the camera is within the camera's near
    /// clipping value, and shown again when it moves past. The isHidden flag keeps the renderer
    /// from being toggled every frame.
    /// </summary>
    private void Update()
    {
        if (isHidden)
        {
            //Si l'objet est à nouveau devant
            if(Vector3.SqrMagnitude(transform.position - SceneCamera.Instance.transform.position) > SceneCamera.Instance.GetNearClippingDistance())
            {
                GetComponent<MeshRenderer>().enabled = true;
                isHidden = false;
            }
        }
        else
        {
            //Si l'objet passe le plan near
            if (Vector3.SqrMagnitude(transform.position - SceneCamera.Instance.transform.position) <= SceneCamera.Instance.GetNearClippingDistance())
            {
                GetComponent<MeshRenderer>().enabled = false;
                isHidden = true;
            }
        }
    }

    /// <summary>
    /// Get the artifical status of the vertex.
    /// </summary>
    /// <returns>True if the vertex is artificially grown.</returns>
    public bool GetRescaledStatus()
    {
        return feedbackDone;
    }

    /// <summary>
    /// Set the artificial status of the vertex to true or false.
    /// </summary>
    /// <param name="value">The artificial status of the vertex. True if grown.</param>
    public void SetFeedbackStatus(bool value)
    {
        feedbackDone = value;
    }

    public void Mark()
    { 
        GetComponent<MeshFilter>().mesh = VerticesManager.Instance.MarkedMesh;
        GetComponent<Renderer>().materials = new Material[1] { VerticesManager.Instance.MarkedVertexMaterial};
        isMarked = true;
    }

    public void UnMark()
    {
        GetComponent<MeshFilter>().mesh = defaultMesh;
        GetComponent<Renderer>().materials = defaultMaterials;
        isMarked = false;
    }

    public bool IsMarked()
    {
        return isMarked;
    }

    /// <summary>
    /// Set the vertex's coordinates.
    /// </summary>
    /// <param name="coord">The vertex's coordinate.</param>
    public void SetCoordinates(Coordinates.Coordinates coord)
    {
        coordinate = coord;
    }

    /// <summary>
    /// Get the vertex's coordinates.
    /// </summary>
    /// <returns>The vertex's coordinates.</returns>
    public Coordinates.Coordinates GetCoordinates()
    {
        return coordinate;
    }

    /// <summary>
    /// The feedback flag stops the grow animation and the sound from restarting while the
    /// controller stays in range. ReturnToDefaultFeedback clears it.
    /// </summary>
    public void ControllerInRangeFeedback()
    {
        if (!feedbackDone)
        {
            StartCoroutine(Grow(0.1f));
            GetComponent<AudioSource>().clip = VerticesManager.Instance.GetRandomAudioFeedback();
            GetComponent<AudioSource>().Play();
            SetFeedbackStatus(true);
        }
    }

    /// <summary>
    /// The vertex shrinks only if it was grown, so repeated calls do nothing.
    /// </summary>
    public void ReturnToDefaultFeedback()
    {
        if (feedbackDone)
        {
            StartCoroutine(Shrink(0.1f));
            SetFeedbackStatus(false);
        }
    }

    #region Animation feedback

    /// <summary>
    /// Give the state (canvas or model) of the vertex to the script.
    /// </summary>
    /// <param name="isAVertexFromCanvas">True if the vertex is from the canvas.</param>
    internal void SetIsCanvasMatrix(bool isAVertexFromCanvas)
    {
        isCanvasVertex = isAVertexFromCanvas;
    }

    /// <summary>
    /// Get the canvas state of the vertex.
    /// </summary>
    internal bool IsCanvasMatrix()
    {
        return isCanvasVertex;
    }

    /// <summary>
    /// Grow the vertex in realtime
    /// </summary>
    /// <param name="duration">The duration of the grow animation.</param>
    /// <returns></returns>
    IEnumerator Grow(float duration)
    {
        float time = 0;
        if (isCanvasVertex)
        {
            transform.localScale = Vector3.Lerp(VerticesManager.Instance.DefaultScaleCanvas, VerticesManager.Instance.GrownScaleCanvas, 0);
        }
        else
        {
            transform.localScale = Vector3.Lerp(VerticesManager.Instance.DefaultScaleModel, VerticesManager.Instance.GrownScaleModel, 0);
        }
        // The last frame can push time past the duration, so the scale is set exactly to the grown
        // value after the loop.
        while (time < duration)
        {
            time += Time.deltaTime;
            if (isCanvasVertex)
            {
                transform.localScale = Vector3.Lerp(VerticesManager.Instance.DefaultScaleCanvas, VerticesManager.Instance.GrownScaleCanvas, time / duration);
            }
            else
            {
                transform.localScale = Vector3.Lerp(VerticesManager.Instance.DefaultScaleModel, VerticesManager.Instance.GrownScaleModel, time / duration);
            }
            yield return new WaitForEndOfFrame();
        }
        if (isCanvasVertex)
        {
            transform.localScale = Vector3.Lerp(VerticesManager.Instance.DefaultScaleCanvas, VerticesManager.Instance.GrownScaleCanvas, 1);
        }
        else
        {
            transform.localScale = Vector3.Lerp(VerticesManager.Instance.DefaultScaleModel, VerticesManager.Instance.GrownScaleModel, 1);
        }
    }

    /// <summary>
    /// Shrink the vertex in realtime to its default size.
    /// </summary>
    /// <param name="duration">The duration of the animation.</param>
    /// <returns></returns>
    IEnumerator Shrink(float duration)
    {
        float time = 0;
        if (isCanvasVertex)
        {
            transform.localScale = Vector3.Lerp(VerticesManager.Instance.GrownScaleCanvas, VerticesManager.Instance.DefaultScaleCanvas, 0);
        }
        else
        {
            transform.localScale = Vector3.Lerp(VerticesManager.Instance.GrownScaleModel, VerticesManager.Instance.DefaultScaleModel, 0);
        }
        while (time < duration)
        {
            time += Time.deltaTime;
            if (isCanvasVertex)
            {
                transform.localScale = Vector3.Lerp(VerticesManager.Instance.GrownScaleCanvas, VerticesManager.Instance.DefaultScaleCanvas, time / duration);
            }
            else
            {
                transform.localScale = Vector3.Lerp(VerticesManager.Instance.GrownScaleModel, VerticesManager.Instance.DefaultScaleModel, time / duration);
            }
            yield return new WaitForEndOfFrame();
        }
        if (isCanvasVertex)
        {
            transform.localScale = Vector3.Lerp(VerticesManager.Instance.GrownScaleCanvas, VerticesManager.Instance.DefaultScaleCanvas, 1);
        }
        else
        {
            transform.localScale = Vector3.Lerp(VerticesManager.Instance.GrownScaleModel, VerticesManager.Instance.DefaultScaleModel, 1);
        }
    }
    #endregion
}
