/*
 * Holds per-object minimap data: an icon sprite, a Y position and an icon scale.
 */
using UnityEngine;

public class MinimapItem : MonoBehaviour {

    public Sprite _minimapIcon;
    public float _yPosition;
    public Vector3 _iconScale;   
	
}
