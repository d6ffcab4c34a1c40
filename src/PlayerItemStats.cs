/*
 * Holds an item's resistances and extra HP and energy, which PlayerStats adds on equip.
 */
using UnityEngine;

public class PlayerItemStats : MonoBehaviour {

    public int _fireResistance;
    public int _coldResistance;
    public int _poisionResistance;
    public int _extraHP;
    public int _extraEnergy;

    public int _extraDamage;

}
