using System.Linq;
using UnityEngine;

/// <summary>
/// Unlock state for an item: it unlocks only when purchased and the character has reached
/// _unlockedAtLevel.
/// </summary>
public class UnlockableItem : MonoBehaviour {

    public int _unlockedAtLevel;
    public int _talentPointsCost;
    public bool _purchased = false;
    public bool _isLocked = true;



    // Use this for initialization
    void Start () {

        if (Game.current.unlockedItemsPurchased.Contains(gameObject.name))
        {
            _purchased = true;
        }

        // Nothing here ever sets _isLocked back to true; a later change to the level or purchase
        // list will not relock the item.
        if (_unlockedAtLevel <= Game.current.character.characterLevel && _purchased)
        {
            _isLocked = false;
        }
    }

    /// <summary>
    /// This repeats Start so that an object re-enabled after a purchase picks up the new state.
    /// </summary>
    void OnEnable()
    {
        if (Game.current.unlockedItemsPurchased.Contains(gameObject.name))
        {
            _purchased = true;
        }

        if (_unlockedAtLevel <= Game.current.character.characterLevel && _purchased)
        {
            _isLocked = false;
        }
    }
}
