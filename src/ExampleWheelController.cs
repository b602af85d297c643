/*
 * Spins a rigidbody wheel with the arrow keys and sends its spin rate each frame to a material
 * property, so a motion-vector shader can react to it.
 */
using UnityEngine;
 
// Note: this is an example script to illustrate motion vector rendering. It is *not* a
// physically accurate, let alone correctly simulated wheel.
[RequireComponent(typeof(Rigidbody))]
public class ExampleWheelController : MonoBehaviour
{
    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once and reused every frame instead of the string name.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
    
    public float acceleration;
    public Renderer motionVectorRenderer;
 
    private Rigidbody m_Rigidbody;
 
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // The 100 rad/s cap matches the divisor in Update, so changing one without the other
        // changes the scale of the motion amount.
        m_Rigidbody.maxAngularVelocity = 100.0f;
    }
 
    void Update()
    {
        // Control a motorized wheel like a brushed DC motor. This mimics the behaviour of a classic
        // drill, being fast when loose and slowing down when force is applied.
        if(Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1.0f, 0.0f, 0.0f) * acceleration, ForceMode.Acceleration);
        else if(Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1.0f, 0.0f, 0.0f) * acceleration, ForceMode.Acceleration);
        
        // Example of how to update motion vectors per-frame.
        // Angular velocity is in radians per second so we need to divide by max angular velocity (100).
        var motionAmount = -m_Rigidbody.angularVelocity.x / 100.0f;
        // The value is clamped to ±0.25, so speeds above 25 rad/s all look the same. For example,
        // -40 rad/s on x gives 0.4, which is clamped to 0.25.
        if(motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
    }
}
