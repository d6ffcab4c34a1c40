using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sent up the hierarchy by SlotHandler.OnDrop so the storage owning a slot can update its lists.
/// </summary>
public interface IHasChanged : IEventSystemHandler
{
    void HasChanged(GameObject go);
}
