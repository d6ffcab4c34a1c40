// Stand-in for TextMesh Pro (TMPro) and the 2D Game Kit (Gamekit2D): the game names them in using
// lines only, so the namespaces just exist.
namespace TMPro { internal class TMProStandIn { } }
namespace Gamekit2D { internal class Gamekit2DStandIn { } }
