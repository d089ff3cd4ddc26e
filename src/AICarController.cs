using UnityEngine;

public partial class AICarController: CarController
{
    // AI parameters
    public float brakingDistance = 6.0f;                // Distance to check to detect upcoming hazards (AI)
    public float spacingDistance = 1.0f;                // Distance to keep between side-of-car and walls (AI)
    public float cornerDistance = 9.0f;                 // Distance to check for impending corners (AI)
    public float waypointProximity = 25.0f;             // Distance to waypoints before moving to next (AI)
    public float sideOffset = 1.0f;                     // Distance from centre to where the side rays start (AI)
    public float forwardOffset = 2.0f;                  // Distance from centre to where the corner rays start (AI)
    public Transform[] waypoints;                       // The route, in order (AI)
    /// <summary>
    /// Must stay a valid index into waypoints, since FixedUpdate reads it every physics step.
    /// </summary>
    public int currentWaypoint = 0;                     // Waypoint car is currently moving too (AI)

    void FixedUpdate()
    {
        // Set the current waypoint to its position as seen from the car (AI)
        Vector3 targetPosition = transform.InverseTransformPoint(new Vector3(waypoints[currentWaypoint].position.x, transform.position.y, waypoints[currentWaypoint].position.z));

        // Steer toward the waypoint, away from walls and impending corners (AI)
        float steer = (targetPosition.x / targetPosition.magnitude + CheckSpacing() + CheckOnComing()) * maxTurnAngle;
        wheelFL.steerAngle = steer;
        wheelFR.steerAngle = steer;

        // Test environment straight ahead: brake for a hazard, else drive (AI)
        RaycastHit hitInfo;                     // Obtains raycast information (AI)
        Debug.DrawRay(transform.position, transform.forward * brakingDistance);
        bool hazard = Physics.Raycast(transform.position, transform.forward, out hitInfo, brakingDistance);
        wheelRL.motorTorque = hazard ? 0 : maxTorque;
        wheelRR.motorTorque = hazard ? 0 : maxTorque;
        wheelRL.brakeTorque = hazard ? maxBrakeTorque : 0;
        wheelRR.brakeTorque = hazard ? maxBrakeTorque : 0;

        // Move on to the next waypoint when close, back to the first after the last (AI)
        if (targetPosition.magnitude < waypointProximity)
        {
            currentWaypoint = (currentWaypoint + 1) % waypoints.Length;
        }
    }

    /// <summary>
    /// Returns a steering weight from two side rays. A wall on the right pushes it toward -1, one
    /// on the left pushes it toward +1, and no hit gives 0. With spacingDistance 1, a right wall at
    /// 0.25 gives -0.75.
    /// </summary>
    float CheckSpacing()
    {
        // Test environment right hand side (AI)
        float factor = 0.0f;                    // Weight of hit (AI)
        RaycastHit hitInfo;                     // Obtains raycast information (AI)
        Vector3 sideRay = transform.position + transform.right * sideOffset;
        Debug.DrawRay(sideRay, transform.right * spacingDistance);
        if(Physics.Raycast(sideRay, transform.right, out hitInfo, spacingDistance))
        {
            // Calculate hits factor in the range (-1 - 0) after it has hit a hazard (AI)
            factor += -1.0f + (sideRay - hitInfo.point).magnitude / spacingDistance;
        }

        // Test environment left hand side (AI)
        sideRay = transform.position + -transform.right * sideOffset;
        Debug.DrawRay(sideRay, -transform.right * spacingDistance);
        // The left weight is added rather than replacing the right one, so equal gaps on both
        // sides cancel to zero.
        if (Physics.Raycast(sideRay, -transform.right, out hitInfo, spacingDistance))
        {
            // Calculate hits factor in the range (0 - 1) after it has hit a hazard (AI)
            factor += 1.0f - (sideRay - hitInfo.point).magnitude / spacingDistance;
        }

        return factor;
    }

    /// <summary>
    /// Uses the same weighting as CheckSpacing, but the rays angle forward. right*0.5 + forward
    /// points about 26.6 degrees off straight ahead, so corners are sensed before the car is
    /// alongside them.
    /// </summary>
    float CheckOnComing()
    {
        // Test environment for upcoming corner on right (AI)
        float factor = 0.0f;                    // Weight of hit (AI)
        RaycastHit hitInfo;                     // Obtains raycast information (AI)
        Vector3 cornerRay = transform.position + transform.right * sideOffset + transform.forward * forwardOffset;
        Debug.DrawRay(cornerRay, (transform.right * 0.5f + transform.forward) * cornerDistance);
        if (Physics.Raycast(cornerRay, ((transform.right * 0.5f) + transform.forward), out hitInfo, cornerDistance))
        {
            // Calculate hits factor in the range (-1 - 0) after it has hit a hazard (AI)
            factor += -1.0f + (cornerRay - hitInfo.point).magnitude / cornerDistance;
        }

        // Test environment for upcoming corner on left (AI)
        cornerRay = transform.position + -transform.right * sideOffset + transform.forward * forwardOffset;
        Debug.DrawRay(cornerRay, (-transform.right * 0.5f + transform.forward) * cornerDistance);
        if (Physics.Raycast(cornerRay, ((-transform.right * 0.5f) + transform.forward), out hitInfo, cornerDistance))
        {
            // Calculate hits factor in the range (0 - 1) after it has hit a hazard (AI)
            factor += 1.0f - (cornerRay - hitInfo.point).magnitude / cornerDistance;
        }

        return factor;
    }
}
