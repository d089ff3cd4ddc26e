using UnityEngine;

public partial class AICarController: MonoBehaviour
{
    // AI parameters
    public float brakingDistance = 6.0f;                // Distance to check to detect upcoming hazards (AI)
    public float spacingDistance = 1.0f;                // Distance to keep between side-of-car and walls (AI)
    public float cornerDistance = 9.0f;                 // Distance to check for impending corners (AI)
    public float waypointProximity = 25.0f;             // Distance to waypoints before moving to next (AI)
    /// <summary>
    /// Must stay a valid index into waypoints, since FixedUpdate reads it every physics step.
    /// </summary>
    public int currentWaypoint = 0;                     // Waypoint car is currently moving too (AI)

    void FixedUpdate()
    {
        // Set the currenty waypoint to position in worldspace
        Vector3 targetPosition = transform.InverseTransformDirection(new Vector3(waypoints[currentWaypoint].position.x, transform.position.y, waypoints[currentWaypoint].position.z));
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
