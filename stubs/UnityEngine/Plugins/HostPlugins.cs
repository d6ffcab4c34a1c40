// Host side of the plug-in stand-ins: the player holding the on-screen joystick, and putting the
// plug-ins' static settings back to their defaults.
using CnControls;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        // The player presses joystick and holds its stick at offset (screen units) from its centre
        // until ReleaseJoystick; MovementRange units make an axis 1.
        public static void HoldJoystick(SimpleJoystick joystick, Vector2 offset)
        {
            Vector3 p = joystick.transform.position;
            PointerEventData data = new PointerEventData(EventSystem.current) { position = new Vector2(p.x, p.y), pressPosition = new Vector2(p.x, p.y) };
            joystick.OnPointerDown(data);
            joystick.OnBeginDrag(data);
            data.position = data.pressPosition + offset;
            joystick.OnDrag(data);
        }

        public static void ReleaseJoystick(SimpleJoystick joystick)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            joystick.OnEndDrag(data);
            joystick.OnPointerUp(data);
        }

        public static void ResetPlugins()
        {
            CnInputManager.reset();
            UniAndroidPermission.permittedSetting = true;
            Purchasing.Security.CrossPlatformValidator.AcceptReceiptsForTests(false);
        }
    }
}
