using System.Collections.Generic;
using Jalvetia.Econ.Core.Logic.CloudClient;

namespace Jalvetia.Econ.Branding
{
    /// <summary>
    /// The cloud's web pages per brand (cloud domain code).
    /// </summary>
    public static class CloudEnvironment
    {
        public static Dictionary<uint, string> CloudLoginUrl { get; } = new Dictionary<uint, string>
        {
            { BrandingFactory.Type, CloudServiceClientBase.LoginUrl }
        };
    }
}
