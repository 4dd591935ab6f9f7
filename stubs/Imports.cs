// Stand-in namespaces that the game's scripts import but take nothing from (IngameDebugConsole, Adjust, LeanTween, ...).
namespace IngameDebugConsole
{
    internal static class Marker
    {
    }
}

namespace Archimed.Etttttry
{
    internal static class Marker
    {
    }
}

namespace com.adjust.sdk
{
    internal static class Marker
    {
    }
}

namespace DentedPixel
{
    internal static class Marker
    {
    }
}

namespace ZenmerexTool
{
    internal static class Marker
    {
    }
}

namespace Unity
{
    internal static class Marker
    {
    }
}

namespace BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject
{
    internal static class Marker
    {
    }
}
