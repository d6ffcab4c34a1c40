/*
 * On Start, unlocks every UnlockableItem found that is purchased and whose level requirement the
 * current character meets.
 */
using UnityEngine;

public class UnlockManager : MonoBehaviour {

	// Use this for initialization
	void Start () {

        foreach (UnlockableItem item in FindObjectsOfType<UnlockableItem>())
        {
            if (item._unlockedAtLevel <= Game.current.character.characterLevel && item._purchased) {
                item._isLocked = false;
            }
        }
    }
}
