// Namespaces imported with nothing in them used: `using WelbeVel.Utils;` (IAPProduct) and
// `using WelbeVel.IAP.SpecialOffers.Attempts;` (IAPButtonDefault).
namespace WelbeVel.Utils
{
    internal class UtilsNamespaceMarker
    {
    }
}

namespace WelbeVel.IAP.SpecialOffers.Attempts
{
    internal class AttemptsNamespaceMarker
    {
    }
}
