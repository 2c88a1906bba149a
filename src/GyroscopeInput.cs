/*
 * Turns device tilt, measured against a stored static origin, into a two-axis input each frame,
 * with a dead zone and clamping. A prompt callback either records that origin or turns the
 * gyroscope off.
 */
using UnityEngine;

public class GyroscopeInput : MonoBehaviour 
{
	protected Vector2 input;
	protected static Vector2 accelOrigin;
	
	
    void Start() 
	{
		input = Vector2.zero;
	}
	
    void Update() 
	{        
		// The x input comes from the y tilt and the y input from the x tilt; an origin y of 0.1
		// and a current y of 0.0 gives x = 0.4.
		input.x = (accelOrigin.y - Input.acceleration.y) * 4;
		input.y = (Input.acceleration.x - accelOrigin.x) * 6;
		
		// Values between -0.02 and 0.02 become zero.
		if (input.x < .02f && input.x > -.02f)
			input.x = 0;
		if (input.y < .02f && input.y > -.02f)
			input.y = 0;
		
		// Clamp each axis to the range -1 to 1.
		if (input.x > 1)
			input.x = 1;
		if (input.x < -1)
			input.x = -1;
		if (input.y > 1)
			input.y = 1;
		if (input.y < -1)
			input.y = -1;
	}
	
	public static void RecordAccelerometerOrigin()
	{
		accelOrigin = Input.acceleration;
	}
	
	public Vector2 GetInput()
	{
		return input;
	}
	
	public void CancelInput()
	{
		InputOptionManager.SetGyroscopeIsOn (false);
	}
	
	public void ConfirmAccelerometerPrompt(int _confirmInt)
	{
		if(_confirmInt == 0){
			CancelInput();
		}
		else{
			RecordAccelerometerOrigin();
		}
		TSGSystem.GetInstance().ShowAccelerometerGUI(false);		
	}
}
