using UnityEngine;

public partial class CarController: MonoBehaviour
{
    /*
     * Generalised car controller, this can be inherited from and different variations
     * and types of cars can be created. Rigidbody of chassis and four wheel colliders
     * are required for this to be used
     */

    // General physics modifiers
    public float topSpeed = 150.0f;                         // Maximum of the top speeds (Car)
    public float maxReverseSpeed = -50.0f;                  // Maximum speed for going backwards (Car)
    public float maxTorque = 10.0f;                         // How strong torque applied on reverese/forward (Car)
    public float maxTurnAngle = 10f;                        // Max wheel angle for turning (Car)
    public float decelerationTorque = 30.0f;                // How quickly the car decelerates without inputs (Car)
    public float maxBrakeTorque = 10.0f;                    // How quickly car slows when holding down brake (Manual Car)

    // Speed based attributes
    public float spoilerRatio = 0.1f;                       // Speed at which spoiler will create down force (Car)
    public float handbrakeForwardSlip = 0.04f;              // Slip value for forwards when handbraking (Handling)
    public float handbrakeSidewaySlip = 0.08f;              // Slip value for sideways when handbraking (Handling)

    // Rigidbodies for wheels
    protected Rigidbody wheelFLrb, wheelFRrb, wheelRLrb, wheelRRrb;

    // Wheel colliders and the wheel models they turn, set in the inspector (Car)
    public WheelCollider wheelFL, wheelFR, wheelRL, wheelRR;
    public Transform wheelFLTransform, wheelFRTransform, wheelRLTransform, wheelRRTransform;

    // Car specific settings
    protected bool applyHandbrake = false;                  // Flag for if handbrake was applied (Manual Car)
    private float currentSpeed, gearSpread;                 // Current vehicle speed, spread of speed throughout gears (Car)

    public Vector3 centerOfMassAdjustment = new Vector3(0, -0.9f, 0);      // Adjusts the force centre of the vehicle (Car)
    public int numberOfGears = 5;                                           // For how many gears the car has (Manual Car)

    void Start ()
    {
        // Collect rigidbody of vehicle (Car)
        Rigidbody rb = GetComponent<Rigidbody>();
        // Offsets the physics-computed centre; the default moves it 0.9 down.
        rb.centerOfMass = rb.centerOfMass + centerOfMassAdjustment;

        // Calculate speed per gear
        gearSpread = topSpeed / numberOfGears;
    }

    void Update ()
    {
        // Animate wheels when moving (Graphics)
        float angle = Time.deltaTime * 360f;
        wheelFLTransform.Rotate(wheelFL.rpm / 60 * angle, 0, 0);
        wheelFRTransform.Rotate(wheelFR.rpm / 60 * angle, 0, 0);
        wheelRLTransform.Rotate(wheelRL.rpm / 60 * angle, 0, 0);
        wheelRRTransform.Rotate(wheelRR.rpm / 60 * angle, 0, 0);

        // Rotations for steering turning wheels (Graphics)
        wheelFLTransform.localEulerAngles = new Vector3(wheelFLTransform.localEulerAngles.x, wheelFL.steerAngle - wheelFLTransform.localEulerAngles.z, wheelFLTransform.localEulerAngles.z);
        wheelFRTransform.localEulerAngles = new Vector3(wheelFRTransform.localEulerAngles.x, wheelFR.steerAngle - wheelFRTransform.localEulerAngles.z, wheelFRTransform.localEulerAngles.z);

        UpdateWheelPosition();
    }

    void FixedUpdate ()
    {
        // Turning/Steering (Car)
        wheelFL.steerAngle = Input.GetAxis("Horizontal") * maxTurnAngle;
        wheelFR.steerAngle = Input.GetAxis("Horizontal") * maxTurnAngle;

        // Movement (Car)
        currentSpeed = wheelRL.radius * wheelRL.rpm * Mathf.PI * 0.12f;           // Calc current speed in KPH
        // Drive torque is applied only strictly inside the reverse and top speed limits. Outside
        // them the rear wheels get none and the car coasts.
        if (currentSpeed < topSpeed && currentSpeed > maxReverseSpeed)
        {
            wheelRL.motorTorque = Input.GetAxis("Vertical") * maxTorque;
            wheelRR.motorTorque = Input.GetAxis("Vertical") * maxTorque;
        }
        else
        {
            wheelRL.motorTorque = 0;
            wheelRR.motorTorque = 0;
        }

        // Handling (Handling)
        Vector3 localVelocity = transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity);
        // The impulse scales with forward speed, so at 20 m/s and ratio 0.1 it pushes down by 2
        // each physics step. Reversing makes it push up.
        GetComponent<Rigidbody>().AddForce(-transform.up * (localVelocity.z * spoilerRatio), ForceMode.Impulse);

        // Handling for braking on the floor (Car)
        if (((Input.GetAxis("Vertical") <= -0.5f) && (localVelocity.z > 0)) || ((Input.GetAxis("Vertical") >= 0.5f) && (localVelocity.z < 0)))
        {
            wheelRL.brakeTorque = decelerationTorque + maxTorque;
            wheelRR.brakeTorque = decelerationTorque + maxTorque;
        }
        else
        {
            if (Input.GetAxis("Vertical") == 0)
            {
                wheelRL.brakeTorque = decelerationTorque;
                wheelRR.brakeTorque = decelerationTorque;
            }
            else
            {
                wheelRL.brakeTorque = 0;
                wheelRR.brakeTorque = 0;
            }
        }

        // Check if handbrake flag is active and update wheels (Manual Car w/ Handling)
        if (Input.GetButton("Jump"))
        {
            applyHandbrake = true;
            wheelRL.brakeTorque = maxBrakeTorque;
            wheelRR.brakeTorque = maxBrakeTorque;
            // Handling for handbrake (needs handbrake flag to be active) (Handling)
            if (GetComponent<Rigidbody>().velocity.magnitude > 1)
            {
                // Alter forward friction (Handling)
                SetSlipValues(handbrakeForwardSlip, handbrakeSidewaySlip);
            }
            else
            {
                // At the minimum input friction values back to default, system lost input friction values (Handling)
                applyHandbrake = false;
                wheelRL.brakeTorque = 0;
                wheelRR.brakeTorque = 0;
                SetSlipValues(1.0f, 1.0f);
            }
        }
        else if (applyHandbrake)
        {
            // Handbrake released while moving: rear friction back to default (Handling)
            applyHandbrake = false;
            SetSlipValues(1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Sets each wheel model one radius above its ground contact, keeping the collider's x and z. A
    /// wheel with no contact keeps its last model position.
    /// </summary>
    void UpdateWheelPosition()
    {
        WheelHit hit;
        if (wheelFL.GetGroundHit(out hit))
        {
            Vector3 position = wheelFL.transform.position;
            position.y = (hit.point + wheelFL.transform.up * wheelFL.radius).y;
            wheelFLTransform.position = position;
        }

        if (wheelFR.GetGroundHit(out hit))
        {
            Vector3 position = wheelFR.transform.position;
            position.y = (hit.point + wheelFR.transform.up * wheelFR.radius).y;
            wheelFRTransform.position = position;
        }

        if (wheelRL.GetGroundHit(out hit))
        {
            Vector3 position = wheelRL.transform.position;
            position.y = (hit.point + wheelRL.transform.up * wheelRL.radius).y;
            wheelRLTransform.position = position;
        }

        if (wheelRR.GetGroundHit(out hit))
        {
            Vector3 position = wheelRR.transform.position;
            position.y = (hit.point + wheelRR.transform.up * wheelRR.radius).y;
            wheelRRTransform.position = position;
        }
    }

    /// <summary>
    /// WheelFrictionCurve is a struct, so each curve is copied, edited and assigned back; editing
    /// the copy alone would change nothing. Only the rear wheels are changed.
    /// </summary>
    void SetSlipValues(float forward, float sideways)
    {
        // Info for the forwards friction of rear-left and rear-right wheels
        WheelFrictionCurve friction = wheelRL.forwardFriction;
        // Adjust the specific stiffness of the current friction element
        friction.stiffness = forward;
        // Reassign the friction back to the wheelcollider
        wheelRL.forwardFriction = friction;

        // Info for the sideways friction of rear-left and rear-right wheels
        friction = wheelRL.sidewaysFriction;
        // Adjust the specific stiffness of the current friction element
        friction.stiffness = sideways;
        // Reassign the friction back to the wheelcollider
        wheelRL.sidewaysFriction = friction;

        // Info for the forwards friction of rear-right
        friction = wheelRR.forwardFriction;
        // Adjust the specific stiffness of the current friction element
        friction.stiffness = forward;
        // Reassign the friction back to the wheelcollider
        wheelRR.forwardFriction = friction;

        // Info for the sideways friction of rear-right
        friction = wheelRR.sidewaysFriction;
        // Adjust the specific stiffness of the current friction element
        friction.stiffness = sideways;
        // Reassign the friction back to the wheelcollider
        wheelRR.sidewaysFriction = friction;
    }
}
