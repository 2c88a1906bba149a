/*
 * Pooled object that adds an AudioSource to its GameObject when Unity calls Start.
 */
using UnityEngine;

public class SoundChannel : RecyclableBehavior
{
    void Start()
    {
        gameObject.AddComponent<AudioSource>();
    }
}
