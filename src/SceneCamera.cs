/*
 * Singleton that exposes a near clipping distance set in the inspector; a second instance destroys
 * its own object.
 */
using UnityEngine;

public class SceneCamera : MonoBehaviour
{
    [SerializeField] private float NearClippingDistance;

    private static SceneCamera _instance;
    public static SceneCamera Instance => _instance;

    private void Awake()
    {
        if (_instance == null) _instance = this;
        else if (_instance != this) Destroy(transform.gameObject);
    }

    public float GetNearClippingDistance()
    {
        return NearClippingDistance;
    }
}
