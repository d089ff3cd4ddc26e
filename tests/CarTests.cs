/*
 * Tests for the car scripts, run through the same helpers as Program: the constructor builds a
 * fresh scene and a started car, each test sets keys, wheel rpm and velocity with Step or a pose
 * with Drive, then reads the steer, torque, friction and velocity the scripts wrote.
 * Physics.colliders and Input are static; NewScene clears the colliders, and each Step overwrites
 * both axes and the Jump button.
 */
using UnityEngine;
using Xunit;

public class CarTests
{
    /// <summary>
    /// xUnit makes a new instance per test, so each test starts from its own scene and car.
    /// </summary>
    readonly CarController car;

    public CarTests()
    {
        Program.NewScene();
        car = Program.Car<CarController>(new Vector3(0, 0.5f, 0));
    }

    [Fact]
    public void DrivesAndSteersInsideTheSpeedLimits()
    {
        Program.Step(car, -0.5f, 1, false, 0, new Vector3(0, 0, 0));
        Assert.Equal(-5, car.wheelFL.steerAngle);
        Assert.Equal(-5, car.wheelFR.steerAngle);
        Assert.Equal(10, car.wheelRL.motorTorque);
        Assert.Equal(10, car.wheelRR.motorTorque);

        // With full throttle but rpm 1000, the test expects the motor cut to 0.
        Program.Step(car, 0, 1, false, 1000, new Vector3(0, 0, 0));
        Assert.Equal(0, car.wheelRL.motorTorque);
        Assert.Equal(0, car.wheelRR.motorTorque);

        // Reverse at rpm -300 also expects no motor torque.
        Program.Step(car, 0, -1, false, -300, new Vector3(0, 0, 0));
        Assert.Equal(0, car.wheelRL.motorTorque);
    }

    [Fact]
    public void BrakesAgainstTheMotionAndCoastsWithoutInput()
    {
        Program.Step(car, 0, -1, false, 0, new Vector3(0, 0, 10));
        Assert.Equal(40, car.wheelRL.brakeTorque);
        Assert.Equal(40, car.wheelRR.brakeTorque);
        // Throttle against backward motion expects the same 40 as the brake pedal against forward
        // motion.
        Program.Step(car, 0, 1, false, 0, new Vector3(0, 0, -10));
        Assert.Equal(40, car.wheelRL.brakeTorque);
        Program.Step(car, 0, 0, false, 0, new Vector3(0, 0, 10));
        Assert.Equal(30, car.wheelRR.brakeTorque);
        Program.Step(car, 0, 1, false, 0, new Vector3(0, 0, 10));
        Assert.Equal(0, car.wheelRL.brakeTorque);
    }

    [Fact]
    public void HandbrakeSlidesTheRearAtSpeedAndReleasesAtRest()
    {
        Program.Step(car, 0, 0, true, 0, new Vector3(0, 0, 20));
        Assert.Equal(10, car.wheelRL.brakeTorque);
        Assert.Equal(10, car.wheelRR.brakeTorque);
        // Only the rear curves change; the front stays at the stub's default stiffness of 1.
        Assert.Equal(0.04f, car.wheelRL.forwardFriction.stiffness);
        Assert.Equal(0.08f, car.wheelRR.sidewaysFriction.stiffness);
        Assert.Equal(1, car.wheelFL.forwardFriction.stiffness);

        Program.Step(car, 0, 0, false, 0, new Vector3(0, 0, 20));
        Assert.Equal(1, car.wheelRL.forwardFriction.stiffness);
        Assert.Equal(1, car.wheelRR.sidewaysFriction.stiffness);

        Program.Step(car, 0, 0, true, 0, new Vector3(0, 0, 20));
        // At 0.5 the car counts as at rest, so the handbrake expects no brake and full stiffness.
        Program.Step(car, 0, 0, true, 0, new Vector3(0, 0, 0.5f));
        Assert.Equal(0, car.wheelRL.brakeTorque);
        Assert.Equal(1, car.wheelRL.forwardFriction.stiffness);
        Assert.Equal(1, car.wheelRR.sidewaysFriction.stiffness);
    }

    [Fact]
    public void SpoilerPushesDownGoingForwardAndCentreOfMassIsLowered()
    {
        Assert.Equal(-0.9f, car.GetComponent<Rigidbody>().centerOfMass.y);
        Program.Step(car, 0, 1, false, 0, new Vector3(0, 0, 20));
        // AddForce divides by the stub's mass of 1, so the expected downward impulse of 2 shows up
        // directly in velocity.y.
        Assert.Equal(-2, car.GetComponent<Rigidbody>().velocity.y, 4);
        Program.Step(car, 0, -1, false, 0, new Vector3(0, 0, -20));
        Assert.Equal(2, car.GetComponent<Rigidbody>().velocity.y, 4);
    }

    [Fact]
    public void WheelModelsSpinSteerAndSitOnTheGround()
    {
        // The FR ray starts 0.7 above the ground top at y 0 and reaches radius 0.5 plus suspension
        // 0.3 = 0.8, so it hits at y 0 and the model is expected at 0.5; RR at y 5 misses and its
        // model stays at 3.
        car.wheelFR.transform.position = new Vector3(1, 0.7f, 1.5f);
        car.wheelFRTransform.position = new Vector3(1, 2, 1.5f);
        car.wheelRR.transform.position = new Vector3(1, 5, -1.5f);
        car.wheelRRTransform.position = new Vector3(1, 3, -1.5f);
        Program.Step(car, 1, 0, false, 100, new Vector3(0, 0, 0));

        Assert.True(car.wheelRLTransform.localEulerAngles.x > 0);
        Assert.Equal(10, car.wheelFLTransform.localEulerAngles.y, 4);
        Assert.Equal(10, car.wheelFRTransform.localEulerAngles.y, 4);
        Assert.Equal(0.5f, car.wheelFRTransform.position.y, 4);
        Assert.Equal(3, car.wheelRRTransform.position.y);
    }

    /// <summary>
    /// Car has already sent Start, so the waypoints are assigned after it.
    /// </summary>
    static AICarController AICar(params Transform[] waypoints)
    {
        AICarController ai = Program.Car<AICarController>(new Vector3(0, 0.5f, 0));
        ai.waypoints = waypoints;
        return ai;
    }

    [Fact]
    public void AICarFollowsItsWaypointsFromAnywhere()
    {
        AICarController ai = AICar(Program.Point(100, 10), Program.Point(100, -40), Program.Point(10, 10));
        // Heading 90 turns forward to +x, so waypoint 0 at (100, 10) lies dead ahead; waypoint 1
        // at z -40 lies to the right, which is -z.
        Program.Drive(ai, 10, 10, 90);
        Assert.Equal(0, ai.wheelFL.steerAngle, 3);
        Assert.Equal(0, ai.currentWaypoint);

        ai.currentWaypoint = 1;
        Program.Drive(ai, 10, 10, 90);
        Assert.True(ai.wheelFR.steerAngle > 0);
        Assert.Equal(10, ai.wheelRL.motorTorque);

        Program.Drive(ai, 90, -30, 90);
        Assert.Equal(2, ai.currentWaypoint);
        Program.Drive(ai, 20, 10, 90);
        Assert.Equal(0, ai.currentWaypoint);
    }

    [Fact]
    public void AICarKeepsOffWalls()
    {
        AICarController ai = AICar(Program.Point(10, 100));
        // The box spans x 11.25 to 12.25 and z 9 to 11, to the right of a car facing +z at x 10.
        Program.Box(new Vector3(11.75f, 0.5f, 10), new Vector3(1, 1, 2));
        Program.Drive(ai, 10, 10, 0);
        Assert.Equal(-7.5f, ai.wheelFL.steerAngle, 3);

        Program.Box(new Vector3(8.25f, 0.5f, 10), new Vector3(1, 1, 2));
        Program.Drive(ai, 10, 10, 0);
        Assert.Equal(0, ai.wheelFL.steerAngle, 3);

        Program.Box(new Vector3(7, 0.5f, 16), new Vector3(1, 1, 1));
        Program.Drive(ai, 10, 10, 0);
        Assert.True(ai.wheelFL.steerAngle > 0);
    }

    [Fact]
    public void AICarBrakesForAHazardAhead()
    {
        AICarController ai = AICar(Program.Point(10, 100));
        // The box spans z 14 to 16 in the car's lane; from z 30 it is behind the car.
        Program.Box(new Vector3(10, 0.5f, 15), new Vector3(2, 1, 2));
        Program.Drive(ai, 10, 10, 0);
        Assert.Equal(0, ai.wheelRL.motorTorque);
        Assert.Equal(10, ai.wheelRR.brakeTorque);

        Program.Drive(ai, 10, 30, 0);
        Assert.Equal(10, ai.wheelRR.motorTorque);
        Assert.Equal(0, ai.wheelRL.brakeTorque);
    }
}
