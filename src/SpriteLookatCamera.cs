/*
 * Each frame, points this object's forward axis at the main camera.
 */
using UnityEngine;

public class SpriteLookatCamera : MonoBehaviour
{
    void Update()
    {
        transform.LookAt(Camera.main.transform);
    }
}
