using UnityEngine;

/// <summary>
/// Display the incomplete links of the shape;
/// Need the ExerciceManager to be loaded in order to create the links
/// </summary>
public class Ghost : MonoBehaviour
{
    private bool isGhostOn;

    private static Ghost _instance;
    public static Ghost Instance { get { return _instance; } }

    /// <summary>
	/// Called by Unity on object initialization
	/// </summary>
    private void Awake()
    {
        if(_instance == null)
        {
            _instance = this;
        } else
        {
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
	/// Called by Unity on each frame
	/// </summary>
    void Update()
    {
    }

    /// <summary>
    /// Refresh the incomplete links
    /// </summary>
    public void UpdateGhost()
    {
        // The ghost is always cleared first so a refresh never stacks old edges.
        ClearGhost();
        if (isGhostOn)
        {
            DrawGhost();
        }
    }
    
    /// <summary>
    /// return if the ghost is on or off
    /// </summary>
    /// <returns></returns>
    public bool IsOn()
    {
        return isGhostOn;
    }

    /// <summary>
    /// set the ghost value
    /// </summary>
    public void Set(bool value)
    {
        // The flag is stored before drawing so IsOn reports the new state right away.
        isGhostOn = value;
        if (value)
        {
            DrawGhost();
        } else
        {
           ClearGhost();
        }
    }

    /// <summary>
    /// display the incomplete links
    /// </summary>
    private void DrawGhost()
    { 
        EdgesManager.Instance.AddGhostEdges();
    }

    /// <summary>
    /// remove the incomplete links
    /// </summary>
    private void ClearGhost()
    {
        EdgesManager.Instance.ClearGhostEdges();
    }
}
