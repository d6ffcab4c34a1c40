/*
 * A clickable shop object: a click opens the shop interact menu, and spawnCrateWithLoot creates a
 * crate at the spawn point with an effect, then a coroutine plays a sound and activates the crate
 * six seconds later, turning the effect off one second after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopObject : MonoBehaviour, IPointerClickHandler
{

    public Transform _crateSpawn;
    /// <summary>
    /// _spawnedCrate holds the latest crate, whether it was spawned here or arrived through the
    /// trigger.
    /// </summary>
    public GameObject _crate, _effect, _spawnedCrate;
    public bool _interactable = true;
    public AudioClip _crateAppear;
    public GameObject env;

    // Start is called before the first frame update
    void Start()
    {
       env = GameObject.Find("Enviroment");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // While _interactable is false, clicks do nothing.
        if (_interactable)
        {
            InteractMenuController.instance.showInteractMenuShop(this.gameObject);
        }
    }

    public void spawnCrateWithLoot()
    {
        _spawnedCrate = Instantiate(_crate, _crateSpawn.position, Quaternion.identity);       
        _effect.SetActive(true);
        StartCoroutine(spawnCrate());
    }

    public void disableCrate()
    {
        // Passing true keeps the crate's world position when it moves under env.
        _spawnedCrate.transform.SetParent(env.transform, true);
        _spawnedCrate.SetActive(false);
    }
    private void OnTriggerEnter(Collider other)
    {

        if (other.name.Contains("Shop_crate"))
        {
            // Any collider whose name contains "Shop_crate" replaces the stored crate, so
            // disableCrate acts on it.
            _spawnedCrate = other.gameObject;
        }

    }

    IEnumerator spawnCrate()
    {
        // The effect stays active for seven seconds in total: six before the crate appears and one
        // after.
        yield return new WaitForSeconds(6);
        //play audio on spawn
        GameObject audioS = GameObject.Find("_MainAudioSource"); //finds the main audio source in the scene
        audioS.GetComponent<AudioSource>().PlayOneShot(_crateAppear, 0.5f);
        _spawnedCrate.SetActive(true);
        yield return new WaitForSeconds(1f);
        _effect.SetActive(false);

    }
}
