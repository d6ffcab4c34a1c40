/*
 * Character-creation screen that copies the typed name into the current save on every physics step
 * while the field is non-empty, and applies a chosen armour material to body and head while
 * recording its name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharCreate : MonoBehaviour {
    // READ PLAYER INPUT NAME.
    public InputField _inputF;
    public GameObject charArmor, charHeadArmor;
    
    void FixedUpdate () {
        if (_inputF.text.Length > 0)
        {
            Game.current.character.characterName = _inputF.text;
        }
    }

    public void changeArmorTo(Material mat)
    {
        Game.current.character.armourName = mat.name;

        charArmor.GetComponent<Renderer>().sharedMaterial = mat;
        charHeadArmor.GetComponent<Renderer>().sharedMaterial = mat;

    }
   
}
