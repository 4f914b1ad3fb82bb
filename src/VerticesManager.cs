using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This singleton script holds the shared settings of the scene's vertices: their default and grown scales, the look of a marked vertex and the feedback sounds.
/// </summary>
public class VerticesManager : MonoBehaviour
{
    private static VerticesManager _instance;

    [SerializeField]
    private Vector3 defaultScaleCanvas;
    [SerializeField]
    private Vector3 defaultScaleModel;
    [SerializeField]
    private Vector3 grownScaleCanvas;
    [SerializeField]
    private Vector3 grownScaleModel;
    [SerializeField]
    private Material markedVertexMaterial;
    [SerializeField]
    private Mesh markedMesh;
    [SerializeField]
    private List<AudioClip> feedBackSound;

    public Vector3 DefaultScaleModel { get { return defaultScaleModel; } }
    public Vector3 DefaultScaleCanvas { get { return defaultScaleCanvas; } }
    public Vector3 GrownScaleModel { get { return grownScaleModel; } }
    public Vector3 GrownScaleCanvas { get { return grownScaleCanvas; } }
    public Mesh MarkedMesh { get { return markedMesh; } }
    public Material MarkedVertexMaterial { get { return markedVertexMaterial; } }
    public static VerticesManager Instance { get { return _instance; } }


    /// <summary>
    /// A duplicate still resets its own scales below before its GameObject is destroyed.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(transform.gameObject);
        }
        // These defaults apply only until the Set…Scale methods run. The grown scales are not
        // derived from them here.
        defaultScaleCanvas = Vector3.up;
        defaultScaleModel = Vector3.zero;
    }

    /// <summary>
    /// Get a random feedback sound in the AudioclipList.
    /// </summary>
    /// <returns>AudioClip selected randomly in the AudioClip List given by developpers.</returns>
    public AudioClip GetRandomAudioFeedback()
    {
        // The upper bound is exclusive for integers, so any index in the list can be picked. An
        // empty list makes this throw.
        return feedBackSound[Random.Range(0, feedBackSound.Count)];
    }

    /// <summary>
    /// Set the default scale of the canvas' vertices.
    /// </summary>
    /// <param name="newScale">The Vector3 scale wanted for this scene.</param>
    public void SetDefaultCanvasScale(Vector3 newScale)
    {
        defaultScaleCanvas = newScale;
        // The grown scale is always 1.3 times the default: (0.1,0.1,0.1) grows to
        // (0.13,0.13,0.13).
        grownScaleCanvas = defaultScaleCanvas * 1.3f;
    }

    /// <summary>
    /// Set the default scale of the shapes' vertices.
    /// </summary>
    /// <param name="newScale">The Vector3 scale wanted for this scene.</param>
    public void SetDefaultModelScale(Vector3 newScale)
    {
        defaultScaleModel = newScale;
        grownScaleModel = defaultScaleModel * 1.3f;
    }
}
