// Stands in for the engine's input module (Unity's StandaloneInputModule): the host delivers the
// player's clicks, drags and typing to the UI event system, and mouse drags over colliders. Each
// runs inside the frame loop's scheduler (Host.Run); what the handlers destroy goes at the next
// frame's end.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        static PointerEventData Press(GameObject go)
        {
            RaycastResult hit = new RaycastResult { gameObject = go };
            PointerEventData data = new PointerEventData(EventSystem.current)
            {
                position = ScreenPoint(go), pressPosition = ScreenPoint(go), pointerCurrentRaycast = hit
            };
            // The press goes to the nearest down handler, else to the object that would take the click.
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            return data;
        }

        // A tap on go: pointer down and up, then a click to the nearest IPointerClickHandler up go's
        // hierarchy when that is the object pressed. Nothing happens on an inactive object.
        // Returns whether a click handler took it.
        public static bool Click(GameObject go)
        {
            bool taken = false;
            Run(() => taken = ClickNow(go));
            return taken;
        }

        static bool ClickNow(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            PointerEventData data = Press(go);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            return clickHandler != null && data.pointerPress == clickHandler
                && ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
        }

        // Drags item onto target in Unity's order: the drag handler up item's hierarchy gets
        // OnBeginDrag and OnDrag; on release OnDrop goes to the nearest IDropHandler up target's
        // hierarchy, then the dragged object gets OnEndDrag. Returns whether a drop handler took it.
        public static bool DragAndDrop(GameObject item, GameObject target)
        {
            bool dropped = false;
            Run(() => dropped = DragAndDropNow(item, target));
            return dropped;
        }

        static bool DragAndDropNow(GameObject item, GameObject target)
        {
            if (item == null || !item.activeInHierarchy) return false;
            PointerEventData data = Press(item);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(item);
            if (data.pointerDrag == null)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                return false;
            }
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
            if (data.pointerPress != data.pointerDrag)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                data.pointerPress = null;
            }

            bool overTarget = target != null && target.activeInHierarchy;
            if (overTarget) data.position = ScreenPoint(target);
            data.pointerCurrentRaycast = new RaycastResult { gameObject = overTarget ? target : null };
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);

            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            bool dropped = overTarget && ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dropHandler) != null;
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            return dropped;
        }

        // The player types text into field (replacing what was there), then leaves it: onEndEdit.
        // Nothing happens on an inactive or non-interactable field.
        public static void Type(InputField field, string text)
        {
            Run(() => TypeNow(field, text));
        }

        static void TypeNow(InputField field, string text)
        {
            if (field == null || !field.IsActive() || !field.IsInteractable()) return;
            field.text = text;
            field.onEndEdit.Invoke(field.text);
        }

        // One frame of the mouse dragging over go: like the engine, OnMouseDrag goes to the behaviours
        // of an active object with a collider (the drag's motion is read through SetAxis "Mouse X/Y").
        // Returns whether it was sent.
        public static bool MouseDrag(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || go.GetComponent<Collider>() == null) return false;
            Run(() => { foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) SendMessage(m, "OnMouseDrag"); });
            return true;
        }
    }
}
