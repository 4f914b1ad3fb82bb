/*
 * Singleton that holds the shared grid settings (grid size, vertices per side, model size
 * percentage) and three pools of vertex prefabs. It also hands out the canvas and model Matrix
 * components, read lazily from two serialized objects. Each Matrix reads these settings when it
 * builds itself. ReloadMatricesWithNewSpecs writes new settings and then asks both matrices to
 * rebuild, so both must have started before it is called.
 */
using Coordinates;
using System.Collections.Generic;
using UnityEngine;

public class MatricesManager : MonoBehaviour
{
    [SerializeField] private GameObject CanvasMatrixGameObject;
    [SerializeField] private GameObject ModelMatrixGameObject;
    [SerializeField] private float ModelSizePercentage;
    [SerializeField] private List<GameObject> PinkishPlanets;
    [SerializeField] private List<GameObject> BlueishPlanets;
    [SerializeField] private List<GameObject> YellowishPlanets;

    public float gridSize;
    public uint VertexAmountPerDimension
    {
        get => vertexAmountPerDimension;
    }
    /// <summary>
    /// Starts at 3 per side; only ReloadMatricesWithNewSpecs changes it.
    /// </summary>
    uint vertexAmountPerDimension = 3;

    public GameObject blankVertexPrefab;

    private static MatricesManager _instance;
    public static MatricesManager Instance => _instance;

    static Matrix _canvasMatrix;
    /// <summary>
    /// Cached in a static field on first read, which needs Instance to be set by Awake.
    /// </summary>
    public static Matrix CanvasMatrix { get => _canvasMatrix ?? (_canvasMatrix = Instance.CanvasMatrixGameObject.GetComponent<Matrix>()); }

    public float GetGridSize()
    {
        return gridSize;
    }
    
    static Matrix _modelMatrix;
    public static Matrix ModelMatrix { get => _modelMatrix ?? (_modelMatrix = Instance.ModelMatrixGameObject.GetComponent<Matrix>()); }

    private void Awake()
    {
        if (_instance == null) _instance = this;
        else if (_instance != this) Destroy(transform.gameObject);
    }

    void Start()
    {
        // Replaces the inspector value with the grid size held by Variables.
        gridSize = Variables.Instance.GetGridSize();
    }
    
    /// <summary>
    /// Picks a random prefab from the pool for that colour; any other string gives null.
    /// </summary>
    public GameObject GetRandomVertexPrefab(string planetColor){
        switch (planetColor){
            case "pink": return PinkishPlanets[Random.Range(0, PinkishPlanets.Count)];
            case "blue": return BlueishPlanets[Random.Range(0, BlueishPlanets.Count)];
            case "yellow": return YellowishPlanets[Random.Range(0, YellowishPlanets.Count)];
            default: return null;
        }
    }

    public float GetModelSizePercentage(){
        return ModelSizePercentage;
    }

    /// <summary>
    /// The settings are stored before RecreateMatrix because each matrix reads them back from this
    /// manager. If the minimum detection distance is at most a tenth of the grid, detection becomes
    /// 8% and 10% of it; a grid of 1 gives 0.08 and 0.1.
    /// </summary>
    public void ReloadMatricesWithNewSpecs(uint newVertexAmount, float newGridSize){
        gridSize = newGridSize;
        vertexAmountPerDimension = newVertexAmount;
        CanvasMatrix.RecreateMatrix();
        ModelMatrix.RecreateMatrix();
        if (ControllersManager.Instance.GetMinDetectionDistance() <= gridSize * 0.1f)
        {
            ControllersManager.Instance.UpdateDetection(gridSize * 0.08f, gridSize * 0.1f);
        }
        HeightAdapter.Instance.UpdateOvniAndExempleCube();
    }
}
