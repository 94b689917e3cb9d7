using UnityEngine;

public class AutoRotate : MonoBehaviour 
{
	public enum direction
	{
		Left,
		Right
	}
	public direction Left;
	public float RotateSpeed;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The turn direction comes from the sign of RotateSpeed, in degrees per second.
		transform.Rotate(new Vector3(0, RotateSpeed * Time.deltaTime, 0));
	}
}
