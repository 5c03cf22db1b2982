// Stand-in for the RCC car physics: plain. Each fixed step it turns gas, brake, handbrake and steering
// into the Rigidbody's forward velocity and heading, and reports the speed in km/h.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public Transform COM;
    public GameObject chassis;
    public float maxspeed = 160f;
    public float steerAngle = 40f;
    public float gasInput, brakeInput, steerInput, handbrakeInput;
    public float speed;
    public bool reversing;
    public bool engineRunning = true;
    public bool AIController, AutoReset, autoReverse, useDamage, repairNow;

    const float WheelBase = 2.5f;
    /// <summary>Seconds from standstill to top speed at full gas.</summary>
    const float AccelerationTime = 6f;
    Rigidbody body;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        if (COM == null) COM = transform;
        if (chassis == null) chassis = gameObject;
    }

    void FixedUpdate()
    {
        repairNow = false;
        if (body == null || body.isKinematic) return;
        float dt = Time.fixedDeltaTime;
        float top = maxspeed / 3.6f;
        float accel = top / AccelerationTime;
        float v = Vector3.Dot(body.velocity, transform.forward);
        float drive = engineRunning ? Mathf.Clamp01(gasInput) : 0f;
        float brake = Mathf.Clamp01(brakeInput);
        if (reversing)
        {
            v = Mathf.MoveTowards(v, -top * 0.3f * brake, accel * brake * dt);
            v = Mathf.MoveTowards(v, 0f, accel * 2f * drive * dt);
        }
        else
        {
            v = Mathf.MoveTowards(v, top * drive, accel * drive * dt);
            v = Mathf.MoveTowards(v, 0f, accel * 2f * brake * dt);
        }
        v = Mathf.MoveTowards(v, 0f, (accel * 3f * Mathf.Clamp01(handbrakeInput) + accel * 0.3f) * dt);
        // A bicycle model: the front wheels at the steering angle turn the car about its rear axle.
        float wheels = Mathf.Clamp(steerInput, -1f, 1f) * steerAngle * Mathf.Deg2Rad;
        float yaw = v * Mathf.Tan(wheels) / WheelBase * Mathf.Rad2Deg * dt;
        body.MoveRotation(Quaternion.AngleAxis(yaw, Vector3.up) * body.rotation);
        body.velocity = body.rotation * Vector3.forward * v + Vector3.up * body.velocity.y;
        speed = Mathf.Abs(v) * 3.6f;
    }
}
