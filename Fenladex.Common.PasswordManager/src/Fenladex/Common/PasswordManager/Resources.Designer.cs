using System.Globalization;
using System.Resources;

namespace Fenladex.Common.PasswordManager
{
    /// <summary>The strings of the password manager (Resources.resx).</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Fenladex.Common.PasswordManager.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static string CompanyName
        {
            get { return ResourceManager.GetString("CompanyName", resourceCulture); }
        }

        internal static string CouldNotLoadConfiguration
        {
            get { return ResourceManager.GetString("CouldNotLoadConfiguration", resourceCulture); }
        }

        internal static string CouldNotSaveConfiguration
        {
            get { return ResourceManager.GetString("CouldNotSaveConfiguration", resourceCulture); }
        }

        internal static string DotDotDot
        {
            get { return ResourceManager.GetString("DotDotDot", resourceCulture); }
        }

        internal static string EndpointAddressWasUnreachable
        {
            get { return ResourceManager.GetString("EndpointAddressWasUnreachable", resourceCulture); }
        }

        internal static string EndpointNotFound
        {
            get { return ResourceManager.GetString("EndpointNotFound", resourceCulture); }
        }

        internal static string Error
        {
            get { return ResourceManager.GetString("Error", resourceCulture); }
        }

        internal static string HttpIsRequired
        {
            get { return ResourceManager.GetString("HttpIsRequired", resourceCulture); }
        }

        internal static string NoConfigurationDataHasBeenFound
        {
            get { return ResourceManager.GetString("NoConfigurationDataHasBeenFound", resourceCulture); }
        }

        internal static string NoDescription
        {
            get { return ResourceManager.GetString("NoDescription", resourceCulture); }
        }

        internal static string NotFound
        {
            get { return ResourceManager.GetString("NotFound", resourceCulture); }
        }

        internal static string NotSet
        {
            get { return ResourceManager.GetString("NotSet", resourceCulture); }
        }

        internal static string OpenFilter
        {
            get { return ResourceManager.GetString("OpenFilter", resourceCulture); }
        }

        internal static string SetupError
        {
            get { return ResourceManager.GetString("SetupError", resourceCulture); }
        }

        internal static string UnreachableAddress
        {
            get { return ResourceManager.GetString("UnreachableAddress", resourceCulture); }
        }
    }
}
