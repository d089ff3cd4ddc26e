using System;
using UnityEngine;

/// <summary>
/// Does the engine's part and no more: builds the scene in code, sets the input and what the physics
/// would report, sends Start, FixedUpdate and Update, and prints what the scripts computed.
/// </summary>
public static class Program
{
    public static void Main()
    {
        NewScene();
        CarController car = Car<CarController>(new Vector3(0, 0.5f, 0));
        new GameObject().AddComponent<chaseCamera>().gameObject.SendMessage("Start");

        Step(car, 1, 1, false, 0, new Vector3(0, 0, 0));
        Print("Throttle and steer right from rest", car);
        Step(car, 0, -1, false, 100, new Vector3(0, 0, 10));
        Print("Brake pedal while rolling forward", car);
        Step(car, 0, 0, false, 1000, new Vector3(0, 0, 52));
        Print("No input past top speed", car);
        Step(car, 0, 0, true, 300, new Vector3(0, 0, 20));
        Print("Handbrake at speed", car);
        Step(car, 0, 0, false, 300, new Vector3(0, 0, 20));
        Print("Handbrake released at speed", car);
        Step(car, 0, 0, true, 0, new Vector3(0, 0, 0.5f));
        Print("Handbrake at rest", car);

        AICarController ai = Car<AICarController>(new Vector3(0, 0.5f, 0));
        ai.waypoints = new[] { Point(0, 60), Point(60, 60), Point(60, 0) };
        Box(new Vector3(2, 0.5f, 5), new Vector3(1, 1, 30));
        Drive(ai, 0, 0, 0);
        PrintAI("AI car at the start, a wall on its right", ai);
        Drive(ai, 10, 40, 0);
        PrintAI("AI car near waypoint 0, which is to its left", ai);
        Drive(ai, 40, 70, 90);
        PrintAI("AI car heading east near waypoint 1, which is to its right", ai);
        Drive(ai, 60, 20, 180);
        PrintAI("AI car near waypoint 2, the last", ai);
        Box(new Vector3(0, 0.5f, -26), new Vector3(2, 1, 2));
        Drive(ai, 0, -30, 0);
        PrintAI("AI car with an obstacle 3 ahead", ai);
    }

    // An empty scene with a ground box whose top is at y = 0 (Scene)
    public static void NewScene()
    {
        Physics.colliders.Clear();
        Box(new Vector3(0, -0.5f, 0), new Vector3(500, 1, 500));
    }

    public static void Box(Vector3 position, Vector3 size)
    {
        GameObject box = new GameObject();
        box.transform.position = position;
        box.AddComponent<BoxCollider>().size = size;
    }

    // A car with its rigidbody, wheels at its corners and wheel models, wired as the inspector would, then started (Scene)
    public static T Car<T>(Vector3 position) where T : CarController, new()
    {
        GameObject body = new GameObject();
        body.transform.position = position;
        body.AddComponent<Rigidbody>();
        T car = body.AddComponent<T>();
        car.wheelFL = Wheel(position + new Vector3(-1, 0, 1.5f), out car.wheelFLTransform);
        car.wheelFR = Wheel(position + new Vector3(1, 0, 1.5f), out car.wheelFRTransform);
        car.wheelRL = Wheel(position + new Vector3(-1, 0, -1.5f), out car.wheelRLTransform);
        car.wheelRR = Wheel(position + new Vector3(1, 0, -1.5f), out car.wheelRRTransform);
        body.SendMessage("Start");
        return car;
    }

    public static Transform Point(float x, float z)
    {
        Transform point = new GameObject().transform;
        point.position = new Vector3(x, 0, z);
        return point;
    }

    // The host moves the AI car to a place and heading, as the physics would, then steps it (Scene)
    public static void Drive(AICarController ai, float x, float z, float heading)
    {
        ai.transform.position = new Vector3(x, 0.5f, z);
        ai.transform.localEulerAngles = new Vector3(0, heading, 0);
        Step(ai, 0, 0, false, 0, new Vector3(0, 0, 0));
    }

    static WheelCollider Wheel(Vector3 position, out Transform model)
    {
        model = new GameObject().transform;
        model.position = position;
        GameObject wheel = new GameObject();
        wheel.transform.position = position;
        return wheel.AddComponent<WheelCollider>();
    }

    // One physics step: the keys held, the wheel rpm and velocity the physics reports, then FixedUpdate and Update (Scene)
    public static void Step(CarController car, float horizontal, float vertical, bool jump, float rpm, Vector3 velocity)
    {
        Input.axes["Horizontal"] = horizontal;
        Input.axes["Vertical"] = vertical;
        if (jump)
        {
            Input.buttons.Add("Jump");
        }
        else
        {
            Input.buttons.Remove("Jump");
        }
        car.wheelFL.rpm = car.wheelFR.rpm = car.wheelRL.rpm = car.wheelRR.rpm = rpm;
        car.GetComponent<Rigidbody>().velocity = velocity;
        car.gameObject.SendMessage("FixedUpdate");
        car.gameObject.SendMessage("Update");
    }

    static void Print(string label, CarController car)
    {
        Console.WriteLine(label + ":");
        Console.WriteLine($"  steer FL {car.wheelFL.steerAngle:F1} FR {car.wheelFR.steerAngle:F1}; rear motor {car.wheelRL.motorTorque:F1}/{car.wheelRR.motorTorque:F1}, brake {car.wheelRL.brakeTorque:F1}/{car.wheelRR.brakeTorque:F1}");
        Console.WriteLine($"  rear slip stiffness forward {car.wheelRL.forwardFriction.stiffness:F2} sideways {car.wheelRL.sidewaysFriction.stiffness:F2}; velocity {car.GetComponent<Rigidbody>().velocity}");
        Console.WriteLine($"  FL wheel model at {car.wheelFLTransform.position}, angles {car.wheelFLTransform.localEulerAngles}");
    }

    static void PrintAI(string label, AICarController ai)
    {
        Console.WriteLine($"{label}: steer {ai.wheelFL.steerAngle:F1}, motor {ai.wheelRL.motorTorque:F1}, brake {ai.wheelRL.brakeTorque:F1}, heading for waypoint {ai.currentWaypoint}");
    }
}
