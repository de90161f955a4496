using UnityEngine;

// Basic wheel physics simulation for the purpose of adding screen-space motion
// blur when the car is moving.
// Feel free to rewrite that if you need to, it doesn't cover many cases and
// serves the sole purpose of demoing motion blur.
public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises Unity's default spin cap (7 rad/s) so the wheel can reach the speed range the
        // blur below is scaled to.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        // Fake acceleration...
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);


        // Pass the rotation speed to the motion vector material...
        float motionAmount = -m_Rigidbody.angularVelocity.x / 100f;

        // The blur is the negated x spin divided by 100 and clamped to ±0.25. For example, -20
        // rad/s gives 0.2, and anything beyond 25 rad/s either way saturates.
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));

    }
}
