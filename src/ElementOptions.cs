/*
 * Serializable settings group in which each bool flag says whether the matching texture, scale or
 * position values should be applied.
 */
using UnityEngine;

[System.Serializable]
public class ElementOptions {
	public bool shouldChangeTexture;
	public bool shouldChangeScale;
	public bool shouldChangePosition;
	
	public Texture texture_normal;
	public Texture texture_armed;
	
	public Vector2 scale;
	public Vector2 position;
}
