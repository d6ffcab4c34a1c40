using UnityEngine;

public class UnlockManager : MonoBehaviour {

	// Use this for initialization
	void Start () {

        UnlockableItem[] unlockable = FindObjectsOfType<UnlockableItem>();
        foreach (UnlockableItem item in unlockable)
        {
            // Applies the same unlock rule as UnlockableItem, using _purchased as it stands when
            // this Start runs.
            if (item._unlockedAtLevel <= Game.current.character.characterLevel && item._purchased) {
                item._isLocked = false;
            }
        }
    }
}
