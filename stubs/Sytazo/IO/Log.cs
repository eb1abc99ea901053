// A stand-in for the maker's framework (Sytazo.IO): a plain file log.
using System;
using System.IO;

namespace Sytazo.IO
{
    public class LogInitInfo
    {
        public string LogFolder { get; set; }

        public string AppVersion { get; set; }
    }

    public static class Log
    {
        private static readonly object SyncRoot = new object();
        private static LogInitInfo _info;

        public static bool IsInitialized => _info != null;

        public static void Init(LogInitInfo info)
        {
            Directory.CreateDirectory(info.LogFolder);
            _info = info;
        }

        public static void Error(string message)
        {
            if (_info == null)
            {
                return;
            }

            lock (SyncRoot)
            {
                File.AppendAllText(Path.Combine(_info.LogFolder, "log.txt"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [ERROR] [{1}] {2}{3}", DateTime.Now, _info.AppVersion, message, Environment.NewLine));
            }
        }
    }
}
