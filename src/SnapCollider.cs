/*
 * Marks a snap point on a building: clicking it places BuildController's currently spawned object
 * at the snap's position and rotation under the Enviroment object, stops raycasting, and
 * re-enables every free snap on built buildings. Trigger callbacks track whether a built building
 * with a snap-named collider occupies the point, hiding the snap's renderer and disabling its
 * colliders while occupied and restoring them on exit. hasChild and childGo are the shared
 * occupancy state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SnapCollider : MonoBehaviour, IPointerClickHandler
{
    public bool hasChild;
    public GameObject childGo;
    // Start is called before the first frame update


    void Start()
    {
        // Other snaps' OnPointerClick reads _building to check whether this snap's building was
        // built, so a snap must sit under a Building for that check.
        _building = GetComponentInParent<Building>();
    }

    public Building _building;

    /// <summary>
    /// Places the spawned Room/Building/wall at this snap
    /// and sets its postion and rotation to this.
    /// Then it activates all free snaps of built buildings.
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        BuildController._shouldRaycast = false;
        BuildController._spawned.transform.position = transform.position;
        BuildController._spawned.transform.localEulerAngles = transform.localEulerAngles;

        // Find matches the exact object name, so the environment object must be named exactly as
        // spelled here.
        GameObject envParent = GameObject.Find("Enviroment");
        BuildController._spawned.transform.SetParent(envParent.transform);

        // spawned Gameobject assign to child object
        childGo = BuildController._spawned;

        // finds every snap object
        var snaps = FindObjectsOfType<SnapCollider>();
        // activates every collider
        foreach (SnapCollider snap in snaps)
        {
            if (!snap.hasChild
                && snap._building.GetComponent<SaveObjectHelper>().wasBuilt)
            {
                snap.gameObject.GetComponent<Renderer>().enabled = true;
                foreach (var collider in snap.gameObject.GetComponents<Collider>())
                {
                    collider.enabled = true;
                }

                snap.enabled = true;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {

        if (other.name.Contains("Snap")
            && other.gameObject.GetComponent<Building>()
            && other.gameObject.GetComponent<SaveObjectHelper>().wasBuilt)
        {
            hasChild = true;
            gameObject.GetComponent<Renderer>().enabled = false;
            foreach (var collider in gameObject.GetComponents<Collider>())
            {
                collider.enabled = false;
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {

        // A destroyed or never-set child frees the snap again, letting the check below re-evaluate
        // occupancy on each physics step.
        if (childGo == null)
        {
            hasChild = false;
        }
        if (!hasChild
            && other.name.Contains("Snap")
            && other.gameObject.GetComponent<Building>()
            && other.gameObject.GetComponent<SaveObjectHelper>().wasBuilt)
        {
            hasChild = true;
            gameObject.GetComponent<Renderer>().enabled = false;
            foreach (var collider in gameObject.GetComponents<Collider>())
            {
                collider.enabled = false;
            }

        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Unlike enter and stay, exit does not require wasBuilt, so any building leaving restores
        // the snap.
        if (other.name.Contains("Snap") && other.gameObject.GetComponent<Building>())
        {
            hasChild = false;
            gameObject.GetComponent<Renderer>().enabled = true;
            foreach (var collider in gameObject.GetComponents<Collider>())
            {
                collider.enabled = true;
            }
        }
    }
}
