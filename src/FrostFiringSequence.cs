/*
 * Exposes a setter for the inherited fireAngle, so a sequence can be re-aimed after Setup.
 */
using UnityEngine;

public class FrostFiringSequence : FiringSequence {

    public void SetAngle(float angle)
    {
		fireAngle = angle;
	}
}
