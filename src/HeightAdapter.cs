/*
 * Moves the scene to the camera height: pressing C, or calling UpdateSceneObjectHeight, sets the y
 * of both matrices and the buzzer, then places the example cube and the ovni above the model
 * matrix. Their x and z keep their values.
 */
using UnityEngine;

/// <summary>
/// Class to change the height of all shapes relatively to the camera height
/// </summary>
public class HeightAdapter : MonoBehaviour
{
    /// <summary>
    /// A second instance destroys its own game object.
    /// </summary>
    private static HeightAdapter _instance;
    public static HeightAdapter Instance { get { return _instance; } }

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

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("c"))
        {
            UpdateSceneObjectHeight();
        }
    }

    /// <summary>
    /// update the heights of all shapes
    /// </summary>
    public void UpdateSceneObjectHeight()
    {
        // Both matrices sit half a grid size plus 0.1 below the camera.
        MatricesManager.CanvasMatrix.gameObject.transform.position = new Vector3(MatricesManager.CanvasMatrix.gameObject.transform.position.x, SceneCamera.Instance.transform.position.y - MatricesManager.Instance.GetGridSize() / 2 - 0.1f, MatricesManager.CanvasMatrix.gameObject.transform.position.z);
        MatricesManager.ModelMatrix.gameObject.transform.position = new Vector3(MatricesManager.ModelMatrix.gameObject.transform.position.x, SceneCamera.Instance.transform.position.y - MatricesManager.Instance.GetGridSize() / 2 - 0.1f, MatricesManager.ModelMatrix.gameObject.transform.position.z);

        EdgesManager.Instance.RedrawEdges();

        // The buzzer goes to two thirds of the camera height: a camera at y = 1.5 puts it at 1.5 -
        // 0.5 = 1.0.
        Buzzer.Instance.transform.position = new Vector3(Buzzer.Instance.transform.position.x, SceneCamera.Instance.transform.position.y - SceneCamera.Instance.transform.position.y / 3, Buzzer.Instance.transform.position.z);

        // Runs last, because the cube is placed from the model matrix's new position.
        UpdateOvniAndExempleCube();
    }

    /// <summary>
    /// update the position of the guiding cube and of the ovni
    /// </summary>
    public void UpdateOvniAndExempleCube()
    {
        // The cube rises above the model matrix by gridSize times the model size percentage, plus
        // 0.05.
        ExampleCube.Instance.transform.position = new Vector3(MatricesManager.ModelMatrix.transform.position.x, MatricesManager.ModelMatrix.transform.position.y + MatricesManager.Instance.gridSize * MatricesManager.Instance.GetModelSizePercentage() + 0.05f, ExampleCube.Instance.transform.position.z);

        // The cube is moved first because the ovni is placed 0.5 above its new position.
        Ovni.Instance.transform.position = new Vector3(ExampleCube.Instance.transform.position.x, ExampleCube.Instance.transform.position.y + 0.5f, ExampleCube.Instance.transform.position.z);

        Ovni.Instance.UpdateLocations();
    }
}
