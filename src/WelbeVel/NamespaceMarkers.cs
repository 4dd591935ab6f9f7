// Namespaces imported by UnlockMessageManager (`using WelbeVel.Scenes;`, `using WelbeVel.Database;`)
// with nothing in them used. Code inside namespace WelbeVel names the Database class global::Database.
namespace WelbeVel.Scenes
{
    internal class ScenesNamespaceMarker
    {
    }
}

namespace WelbeVel.Database
{
    internal class DatabaseNamespaceMarker
    {
    }
}
