/*
 * Rotates this object as the mouse is dragged over its collider: horizontal motion turns it about
 * Y and vertical motion about X.
 */
using UnityEngine;

public class rotObj : MonoBehaviour
{
    float rotSpeed = 40.0f;
    void OnMouseDrag()
    {
        // Rotate takes degrees, so the Deg2Rad factor makes an axis value of 1 turn the object by
        // about 0.7 degrees.
        float rotX = Input.GetAxis("Mouse X") * rotSpeed * Mathf.Deg2Rad;
        float rotY = Input.GetAxis("Mouse Y") * rotSpeed * Mathf.Deg2Rad;

        transform.Rotate(Vector3.up, -rotX);
        transform.Rotate(Vector3.right, -rotY);
    }
}
