/*
 * Sets a private static flag on the first InitialLaunch call; later calls change nothing.
 */
using UnityEngine;

public class OpenFeintInit {
	
	private static bool hasLaunched = false;
	
	public static void InitialLaunch() {
		if(!hasLaunched) {
			hasLaunched = true;
		}
	}
}
