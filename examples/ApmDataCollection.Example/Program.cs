/*
 * Drives the library once with the app key from the command line. It builds an ApmDataCollection
 * from a creator that pairs the key with a fresh GUID as session id, plus a reporter. It then
 * provokes three exceptions and reports them as a crash, an error and an exception, and finally
 * reports the milliseconds since start as a performance value.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ApmDataCollection.Example
{
    internal class StartupPerformance : IPerformanceType
    {
        public string ToCategoryString()
        {
            return "startup_time";
        }
    }

    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: ApmDataCollection.Example.exe APP_KEY");
                return;
            }

            var started = DateTime.Now;
            IApmDataCollection apm = new ApmDataCollection(new ApmDataCreator(args[0], Guid.NewGuid().ToString()), new ApmDataReporter(true));

            // Indexing a missing key throws before ToString runs, so only the catch reaches the
            // library.
            try { new Dictionary<string, string>()["missing"].ToString(); } catch (KeyNotFoundException e) { apm.ReportCrash(e); }
            try { new Uri("no address"); } catch (UriFormatException e) { apm.ReportError(e, "settings"); }
            try { int.Parse("not a number"); } catch (FormatException e) { apm.ReportException(e, "parse"); }
            apm.ReportPerformance(new StartupPerformance(), (DateTime.Now - started).TotalMilliseconds, "example");

            // The library has no flush: give its background worker time to deliver the records.
            Thread.Sleep(TimeSpan.FromSeconds(3));
            Console.WriteLine("reported a crash, an error, an exception and a performance value");
        }
    }
}
