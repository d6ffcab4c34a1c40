using UnityEngine;

/// <summary>
/// Hides every roof while building or while the player is inside, so the inside can be seen.
/// </summary>
public class RoofManager : MonoBehaviour
{
    public void disableRoofs()
    {
        setRoofsVisible(false);
    }

    public void enableRoofs()
    {
        setRoofsVisible(true);
    }

    private void setRoofsVisible(bool visible)
    {
        foreach (BuildableRoof roof in FindObjectsOfType<BuildableRoof>())
        {
            foreach (Renderer mesh in roof.GetComponentsInChildren<Renderer>())
            {
                mesh.enabled = visible;
            }
        }
    }
}
