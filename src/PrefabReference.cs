/*
 * Component that holds only an array of prefab GameObjects assigned in the inspector.
 */
using UnityEngine;

public class PrefabReference : MonoBehaviour
{
    public GameObject[] prefabs;
}
