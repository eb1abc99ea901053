using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using Xunit;

namespace ApmDataCollection.Tests
{
    public class ApmDataCreatorTests
    {
        private readonly ApmDataCreator _creator = new ApmDataCreator("app-key", "session-1");

        private static long Now()
        {
            // Milliseconds since the Unix epoch in UTC; bracketing creation between two calls
            // requires ClientTime in that same unit and zone.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        private static void AssertTemplate(ApmData data, long before)
        {
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion;
            // First throws when no interface is up, so these tests need an active network
            // interface.
            var mac = NetworkInterface.GetAllNetworkInterfaces().First(n => n.OperationalStatus == OperationalStatus.Up).GetPhysicalAddress().ToString();
            Assert.Equal(("app-key", "session-1", "windows", Environment.OSVersion.VersionString, mac), (data.AppKey, data.SessionId, data.OsType, data.OsVersion, data.MacAddress));
            Assert.Equal((version, version, version.Split('.').Last()), (data.Version, data.Type1, data.VersionValue));
            Assert.InRange(data.ClientTime, before, Now());
        }

        [Fact]
        public void StackRecordsCarryTheTemplateTheirKindAndTheStack()
        {
            var before = Now();
            StackTrace stackTrace = null;
            try { StackTraceUtilTests.Fail(); } catch (InvalidOperationException e) { stackTrace = new StackTrace(e); }
            var info = StackTraceUtil.CreateStackTraceInfo(stackTrace);

            // Expected kind, priority and type3 per method: crash gives 1000 with the fixed type3
            // "crash", while error and exception give 500 with the type3 passed in.
            var records = new[]
            {
                (_creator.CreateCrashData(stackTrace), "unknown_exception", 1000, "crash"),
                (_creator.CreateErrorData(stackTrace, "disk"), "known_error", 500, "disk"),
                (_creator.CreateExceptionData(stackTrace, "parse"), "unknown_exception", 500, "parse")
            };

            foreach (var (data, category, priority, type3) in records)
            {
                AssertTemplate(data, before);
                Assert.Equal((category, priority, type3), (data.Category, data.Priority, data.Type3));
                Assert.Equal((info.Stack, info.StackDiagest), (data.StackTrace, data.StackTraceDigest));
                Assert.Contains(".StackTraceUtilTests.Fail", data.StackTrace);
            }
        }

        [Fact]
        public void PerformanceRecordCarriesTheTemplateAndTheValue()
        {
            var before = Now();

            var data = _creator.CreatePerformanceData("startup", 12.5, "launch", "op-7");

            AssertTemplate(data, before);
            Assert.Equal(("performance", 100, "startup", 12.5), (data.Category, data.Priority, data.Type5, data.Value));
            Assert.Equal(("launch", "op-7", null), (data.Type3, data.OperationId, data.StackTrace));
        }

        [Fact]
        public void EmptyAppKeyIsRefused()
        {
            // Assert.Throws matches the exact type, so an empty key must raise
            // ArgumentNullException itself, not another ArgumentException type.
            Assert.Throws<ArgumentNullException>(() => new ApmDataCreator("", "session-1"));
        }
    }
}
