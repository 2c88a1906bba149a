/*
 * Scales the GUIText's inspector pixel offset by Screen.width/768 once in Awake, on one axis or on
 * both as pixelAdjustmentType picks. For BOTH at width 1536, an offset of (10,20) becomes (20,40).
 */
using UnityEngine;

public class AdjustPixelInset : MonoBehaviour
{
	public PixelAdjustmentType pixelAdjustmentType;
	private Vector2 myPixelOffset;

	public enum PixelAdjustmentType
	{
		VERT_ONLY = 0,
		HORIZ_ONLY = 1,
		BOTH = 2
	}
	
	void Awake()
	{
		myPixelOffset = guiText.pixelOffset;
		
		Vector2 adjustedOffset = myPixelOffset * ( Screen.width / 768f );
		Vector2 checkOffset = guiText.pixelOffset;
		switch( pixelAdjustmentType )
		{
			case ( PixelAdjustmentType.BOTH ):
			{
				guiText.pixelOffset = adjustedOffset;
				break;
			}
			case ( PixelAdjustmentType.HORIZ_ONLY ):
			{
				checkOffset.x = adjustedOffset.x;
				guiText.pixelOffset = checkOffset;
				break;
			}
			case ( PixelAdjustmentType.VERT_ONLY ):
			{
				checkOffset.y = adjustedOffset.y;
				guiText.pixelOffset = checkOffset;
				break;
			}
				
		}
	}
}
