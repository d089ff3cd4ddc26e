using UnityEngine;

/// <summary>
/// The damping values are exposed for tuning, but neither Start nor Update reads them, so this
/// component leaves the camera untouched.
/// </summary>
public class chaseCamera : MonoBehaviour {
	
	// Public variables that can be changed in the inspector
	
	// How fast the "main camera" rotates when following the object that it's chasing
	// In this case it is supposed to be the player prefab game object
	public float rotationDamping = 3.0f;
	
	// How fast the "main camera" bounces back to look behind the object
	// In this case it is supposed to be the player prefab game object
	public float heightDamping = 2.0f;
	
	
	// Use this for initialization
	// Called before the first frame or update
	public void Start () {
	
	}

	// Update is called once per frame
	private void Update () {
	}
}
