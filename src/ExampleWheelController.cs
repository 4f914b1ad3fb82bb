using UnityEngine;

/// <summary>
/// Rolls the wheel with the arrow keys and drives a motion-blur shader value from its spin.
/// </summary>
public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    /// <summary>
    /// Caches the shader property ID, so SetFloat avoids a string lookup every frame.
    /// </summary>
    private static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();

        // For the purpose of this example, increase the maximum angular velocity of the rigidbody
        // so that a high acceleration doesn't result in an angular velocity that is capped and makes
        // the example wheel appear as if it has stopped rolling.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        // Up takes precedence when both keys are held.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0, 0), ForceMode.Acceleration); // Apply torque along the local X-axis of the wheel. This will rotate the wheel about the X-axis
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0, 0), ForceMode.Acceleration);
        }

        // To make the wheel appear as if it is rotating with velocity, adjust the amount of motion blur in its 
        // motion vector renderer according to how fast the wheel is rolling. 
        // The range between -0.25 and 0.25 is just arbitrarily chosen for this example. 
        // It doesn't reflect actual velocity but it will make the wheel look convincing when in rolls.

        var rollAmount = -m_Rigidbody.angularVelocity.x / 100f;
        if (motionVectorRenderer)
        {
            // Renderer.material gives this renderer its own material instance, so only this wheel
            // changes. For example, an angular velocity x of -10 gives 0.1, and beyond ±25 it is
            // clamped.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(rollAmount, -0.25f, 0.25f));
        }
    }
}
