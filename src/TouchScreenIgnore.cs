/*
 * Component that holds only an inspector reference to a TouchScreenMovement.
 */
using UnityEngine;

public class TouchScreenIgnore : MonoBehaviour
{
    public TouchScreenMovement touchScreenMovement;
}
