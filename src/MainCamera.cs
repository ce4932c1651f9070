/*
 * Holds a camera field and an empty Init method.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour {
    Camera camera;

    public void Init()
    {
        
    }
}
