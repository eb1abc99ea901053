/*
 * Reads the running application's version from the entry assembly, not from this library.
 */
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ApmDataCollection
{
    internal static class AssemblyUtil
    {
        internal static string GetAppVersion()
        {
            // Falls back to the assembly version when the file has no file version.
            return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly()
                    .Location).FileVersion ?? Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        internal static string GetAppVersionValue()
        {
            var strArray = GetAppVersion().Split('.');
            return strArray.LastOrDefault();
        }
    }
}
