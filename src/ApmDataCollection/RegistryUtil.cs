/*
 * Reads a typed registry value and returns the caller's default instead of throwing when the key
 * or value is absent or cannot be read as T. The short overload fixes the hive and view and passes
 * to the full one after the same argument checks.
 */
using Sytazo.IO;

using Microsoft.Win32;

using System;

namespace ApmDataCollection
{
    public class RegistryUtil
    {
        public static T Read<T>(RegistryHive registryHive, RegistryView registryView, string regPath, string regKey, T defaultValue)
        {
            if (string.IsNullOrEmpty(regPath))
            {
                // The exception's message is the parameter name; an empty path or value name
                // counts as a caller error, unlike a missing key.
                throw new ArgumentException(nameof(regPath));
            }

            if (string.IsNullOrEmpty(regKey))
            {
                throw new ArgumentException(nameof(regKey));
            }

            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(registryHive, registryView))
                {
                    using (var key = baseKey.OpenSubKey(regPath))
                    {
                        if (key == null || key.GetValue(regKey) == null)
                            return defaultValue;

                        // This is an unboxing cast, so T must match the stored type exactly: a
                        // DWORD read as string throws, and the catch below returns defaultValue.
                        return (T)key.GetValue(regKey);
                    }
                }
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static T Read<T>(string regPath, string regKey, T defaultValue)
        {
            if (string.IsNullOrEmpty(regPath))
            {
                throw new ArgumentException(nameof(regPath));
            }

            if (string.IsNullOrEmpty(regKey))
            {
                throw new ArgumentException(nameof(regKey));
            }

            // Always reads HKEY_LOCAL_MACHINE through the 32-bit registry view, whatever the
            // process bitness.
            return Read(RegistryHive.LocalMachine, RegistryView.Registry32, regPath, regKey, defaultValue);
        }
    }
}
