// Stand-in for the Fingers gesture plug-in (DigitalRubyShared): the map camera's gesture
// behaviours, only enabled and disabled by the game.
namespace DigitalRubyShared
{
    public class FingersScript : UnityEngine.MonoBehaviour { }
    public class DemoScriptZoomPanCamera : UnityEngine.MonoBehaviour { }
}
