using System;

namespace WelbeVel.IAP.Products
{
    /// <summary>
    /// A product's id in one platform's store, where it differs from GlobalPlatformId.
    /// </summary>
    [Serializable]
    public class PlatformId
    {
        public string Platform;
        public string Id;
    }
}
