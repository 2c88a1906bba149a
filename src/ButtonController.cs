/*
 * Declares a two-value button state, either normal or armed.
 */
using UnityEngine;

public enum ButtonState{
	normal,
	armed
}

