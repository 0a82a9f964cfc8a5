/*
 * Fixed version and naming constants, which are compiled into any code that reads them.
 */
using System.Net.NetworkInformation;

namespace Nets.Integration.Settings
{
    static class NetsSettings
    {
        public const string VERSION = "1.0";
        public const string SHORT_NAME = "DLI";
        public const string INTEGRATION_NAME = "Danplanner";
    }
}
