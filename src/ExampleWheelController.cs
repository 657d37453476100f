/*
 * Spins a Rigidbody around its local x axis from the up and down arrow keys, and passes the spin
 * to a motion-blur shader property.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Random = UnityEngine.Random;

public class ExampleWheelController : MonoBehaviour
{
    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once and reused in every SetFloat call.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

	public float acceleration;
	public Renderer motionVectorRenderer;
	Rigidbody m_Rigidbody;

	void Start()
	{
		m_Rigidbody = GetComponent<Rigidbody>();
		// Raising the angular-velocity cap to 100 rad/s lets the wheel spin well beyond the
		// default limit.
		m_Rigidbody.maxAngularVelocity = 100;
	}

	void Update ()
	{
		if (Input.GetKey(KeyCode.UpArrow))
		{
			m_Rigidbody.AddRelativeTorque(new Vector3(-1 * acceleration, 0, 0), ForceMode.Acceleration);
		}
		else if (Input.GetKey(KeyCode.DownArrow))
		{
			m_Rigidbody.AddRelativeTorque(new Vector3(1 * acceleration, 0, 0), ForceMode.Acceleration);
		}

		// Alter the blur's amount depending on the car's speed. So much smart.
		float amount = -m_Rigidbody.angularVelocity.x / 100;

		// For example, an x angular velocity of -50 gives 0.5, which the clamp limits to 0.25.
		if (motionVectorRenderer)
			motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
	}
}
