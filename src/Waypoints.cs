/*
 * Shares one array with pointsEditor and, on Awake, fills it with this object's children in child
 * order.
 */
using UnityEngine;

public class Waypoints : MonoBehaviour {
    public Transform[] points;
    public Transform[] pointsEditor;
    
    private void Awake() {
        points = pointsEditor;
        for(int i = 0; i < points.Length; i++) {
            points[i] = transform.GetChild(i);
        }
    }
}
