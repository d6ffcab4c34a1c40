/*
 * Spins this object every frame by the set angles, flipping the sign of all three every three
 * seconds through changeDir.
 */
using UnityEngine;

public class SpaceShipRotate : MonoBehaviour {
    public float xAng;
    public float yAng;
    public float zAng;
    bool rotationDir;
    GameObject ship;
    /// <summary>
    /// Starts at 0; the first changeDir call sets it to -1, and after that it alternates between -1
    /// and 1.
    /// </summary>
    float change;

    // Use this for initialization
    void Start()
    {
        ship = this.gameObject;
        InvokeRepeating("changeDir", 0, 3);
    }

    // Update is called once per frame
    void Update()
    {
        if (rotationDir == false)
        {
            // Angles are applied once per frame, so the spin rate depends on the frame rate.
            ship.transform.Rotate(xAng * change, yAng * change, zAng * change);
        }
        else
        {
            ship.transform.Rotate(xAng * change, -yAng * change, zAng * change);
        }
    }

    void changeDir()
    {
        if (change == -1)
        {
            change = 1;
        } else
        {
            change = -1;
        }
    }
}
