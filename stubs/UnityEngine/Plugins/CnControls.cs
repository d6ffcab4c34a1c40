// Stand-in for the CnControls on-screen joystick plug-in: a UI control; dragging it sets
// SimpleJoystick.isDraging and the Horizontal/Vertical axes that CnInputManager.GetAxis reads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    public class SimpleJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static bool isDraging;   // true while a joystick is held
        public float MovementRange = 50f;
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";

        Vector2 _start;
        bool _held;

        void press(Vector2 at) { if (!_held) { _start = at; _held = isDraging = true; } }

        void release()
        {
            _held = isDraging = false;
            CnInputManager.setAxis(HorizontalAxisName, 0f);
            CnInputManager.setAxis(VerticalAxisName, 0f);
        }

        public void OnPointerDown(PointerEventData eventData) { press(eventData.position); }
        public void OnBeginDrag(PointerEventData eventData) { press(eventData.pressPosition); }

        // The pointer's offset from where it went down, clamped to MovementRange, as -1..1.
        public void OnDrag(PointerEventData eventData)
        {
            press(eventData.pressPosition);
            Vector2 d = eventData.position - _start;
            if (d.magnitude > MovementRange) d = d.normalized * MovementRange;
            CnInputManager.setAxis(HorizontalAxisName, d.x / MovementRange);
            CnInputManager.setAxis(VerticalAxisName, d.y / MovementRange);
        }

        public void OnPointerUp(PointerEventData eventData) { release(); }
        public void OnEndDrag(PointerEventData eventData) { release(); }
        void OnDisable() { if (_held) release(); }
    }

    public static class CnInputManager
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        internal static void setAxis(string axisName, float value) { _axes[axisName] = value; }
        internal static void reset() { _axes.Clear(); SimpleJoystick.isDraging = false; }

        // As the plug-in does: the engine's input axis when it is not 0, else the joysticks'.
        public static float GetAxis(string axisName)
        {
            float value = Input.GetAxis(axisName);
            if (value != 0f) return value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }
}
