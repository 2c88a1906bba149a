/*
 * Keeps the last awakened instance's GameObject in a static field, so DestroyBlankLoader can
 * destroy it and clear the reference.
 */
using UnityEngine;

public class BlankLoaderCamera : MonoBehaviour
{
    private static GameObject instance;
    
    void Awake()
    {
        instance = gameObject;
    }
    
    public static void DestroyBlankLoader()
    {
        Destroy(instance);
        instance = null;
    }
}
