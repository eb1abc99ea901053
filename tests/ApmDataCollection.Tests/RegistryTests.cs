/*
 * Runs RegistryUtil.Read and ReportConfig.GetCanReport against the machine's real registry, so
 * writing under LocalMachine needs administrator rights. Each test removes what it wrote in a
 * finally block. UserExperience sets and clears the Enabled value that ReportingTests also use,
 * and sharing one xUnit collection keeps the two classes from running at the same time.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace ApmDataCollection.Tests
{
    [Collection("Registry and APM server")]
    public class RegistryTests
    {
        private const string TestPath = @"SOFTWARE\ApmDataCollection.Tests";

        [Fact]
        public void ReadGivesTheDefaultUntilTheValueIsWritten()
        {
            try
            {
                Assert.Equal("none", RegistryUtil.Read(TestPath, "Name", "none"));
                // An existing key with no Name value must still yield the default.
                Registry.LocalMachine.CreateSubKey(TestPath).Dispose();
                Assert.Equal("none", RegistryUtil.Read(TestPath, "Name", "none"));

                // Different values in the two hives show which hive each overload reads: the
                // three-argument form returns the LocalMachine one.
                using (var key = Registry.LocalMachine.CreateSubKey(TestPath)) key.SetValue("Name", "machine");
                using (var key = Registry.CurrentUser.CreateSubKey(TestPath)) key.SetValue("Name", "user");

                Assert.Equal("machine", RegistryUtil.Read(TestPath, "Name", "none"));
                Assert.Equal("user", RegistryUtil.Read(RegistryHive.CurrentUser, RegistryView.Registry32, TestPath, "Name", "none"));
            }
            finally
            {
                // Passing false keeps the delete from throwing when the key was never created.
                Registry.LocalMachine.DeleteSubKeyTree(TestPath, false);
                Registry.CurrentUser.DeleteSubKeyTree(TestPath, false);
            }
        }

        [Fact]
        public void ReadRefusesAnEmptyPathOrKey()
        {
            Assert.Throws<ArgumentException>(() => RegistryUtil.Read("", "Name", "none"));
            // Assert.Throws wants exactly ArgumentException, so an empty path or key must not
            // raise ArgumentNullException instead.
            Assert.Throws<ArgumentException>(() => RegistryUtil.Read(TestPath, "", "none"));
            Assert.Throws<ArgumentException>(() => RegistryUtil.Read(RegistryHive.LocalMachine, RegistryView.Registry32, "", "Name", "none"));
            Assert.Throws<ArgumentException>(() => RegistryUtil.Read(RegistryHive.LocalMachine, RegistryView.Registry32, TestPath, "", "none"));
        }

        [Fact]
        public void ReportingStopsWhenUserExperienceIsDisabled()
        {
            // Assumes reporting is allowed when the test starts.
            Assert.True(ReportConfig.GetCanReport());
            UserExperience.Disable();
            try
            {
                Assert.False(ReportConfig.GetCanReport());
            }
            finally
            {
                UserExperience.Restore();
            }
        }
    }

    internal static class UserExperience
    {
        private const string Path = @"SOFTWARE\Common\UserExperience";

        internal static void Disable()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Path)) key.SetValue("Enabled", "0");
        }

        internal static void Restore()
        {
            // Restore deletes the value rather than putting back an earlier one; passing false
            // stops it throwing when the value is absent.
            using (var key = Registry.LocalMachine.CreateSubKey(Path)) key.DeleteValue("Enabled", false);
        }
    }
}
