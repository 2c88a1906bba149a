/*
 * Keeps the gyroscope input setting in a static flag backed by the "gyroscopeInput" PlayerPrefs
 * key, where 1 means on and 0 off. The first instance to wake loads the key and survives scene
 * loads, while later duplicates destroy themselves; the setters write straight through to
 * PlayerPrefs.
 */
using UnityEngine;

//This controller lets you set wether the selected option is on or off  
public class InputOptionManager : MonoBehaviour 
{
	public static InputOptionManager instance = null;
	
	private static bool IsGyroscopeOn;
	
	#region Init and Update
	
	void Awake() 
	{
		if (instance != null && instance != this) {
			Destroy(gameObject);	
			return;
		} else {
			instance = this;
		}
		
		Initialize();
		
		DontDestroyOnLoad(gameObject);
	}
	
	private void Initialize()
	{
		// Default to ON
		int inputOn = PlayerPrefs.GetInt("gyroscopeInput", -1);
		// -1 marks a missing key, so on a first run the setting is stored and used as on.
		if(inputOn == -1)
		{
			PlayerPrefs.SetInt("gyroscopeInput", 1);
			inputOn = 1;
		}
		
		IsGyroscopeOn = inputOn == 1;
	}
	
	#endregion
	
	#region Static Functions
	
	/// <summary>
	/// Sets whether the gyroscope input is on.
	/// </summary>
	/// <param name='_isOn'>
	/// Is on.
	/// </param>
	public static void SetGyroscopeIsOn(bool _isOn)
	{
		IsGyroscopeOn = _isOn;
		int gyroscopeIsOn = IsGyroscopeOn ? 1 : 0;
		PlayerPrefs.SetInt("gyroscopeInput", gyroscopeIsOn);
	}
	
	/// <summary>
	/// Toggles the gyroscope input.
	/// </summary>
	public static void ToggleGyroscopeIsOn()
	{
		IsGyroscopeOn = !IsGyroscopeOn;
		int gyroscopeIsOn = IsGyroscopeOn ? 1 : 0;
		PlayerPrefs.SetInt("gyroscopeInput", gyroscopeIsOn);
	}
	
	/// <summary>
	/// Gets whether the gyroscope input is on.
	/// </summary>
	/// <returns>
	/// True if the gyroscope input is on.
	/// </returns>
	public static bool GetIsGyroscopeOn()
	{
		// Reads only the static flag, which stays false until an instance has woken and loaded it.
		return IsGyroscopeOn;
	}
	
	#endregion
}
