/*
 * Supplies the OS description for the record template and the millisecond timestamp for each
 * record.
 */
using Sytazo.IO;
using Microsoft.Win32;
using System;

namespace ApmDataCollection
{
    internal static class OperationSystemUtil
    {
        private const string OsVersionRegPath = @"SOFTWARE\Wow6432Node\Microsoft\Windows NT\CurrentVersion";

        internal static string GetOsVersion()
        {
            try
            {
                // OpenSubKey returns null for a missing key, and GetValue on the next line then
                // throws; the catch logs this and falls back to Environment.OSVersion.
                var key = Registry.LocalMachine.OpenSubKey(OsVersionRegPath);
                var productName = key.GetValue("ProductName")?.ToString();
                var releaseId = key.GetValue("ReleaseId")?.ToString();
                // A missing value becomes empty, so a missing ReleaseId gives a result that ends
                // in an underscore.
                return productName + "_" + releaseId;
            }
            catch (Exception e)
            {
                Log.Error(string.Format("[GetOsVersion]Exception:{0}", e));
            }

            return Environment.OSVersion.VersionString;
        }

        internal static long GetPOSIXTime()
        {
            // Subtraction ignores DateTime kind, so the epoch built with Unspecified kind lines up
            // with UtcNow and the result is UTC milliseconds.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }
    }
}
