/*
 * Plays the door clip through the attached AudioSource and fires an Animator trigger; open and
 * close use the same clip and differ only in trigger name.
 */
using UnityEngine;

public class DoorOpen : MonoBehaviour {

    public AudioClip _openDoor;

    public void open()
    {
        GetComponent<AudioSource>().PlayOneShot(_openDoor, 1f);
        GetComponent<Animator>().SetTrigger("openDoor");
    }

    public void close()
    {
        GetComponent<AudioSource>().PlayOneShot(_openDoor, 1f);
        GetComponent<Animator>().SetTrigger("doorClose");
    }

}
