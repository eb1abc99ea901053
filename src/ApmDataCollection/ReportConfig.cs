/*
 * Decides from a machine-wide registry setting whether records may be uploaded.
 */
namespace ApmDataCollection
{
    public class ReportConfig
    {
        private const string UserExperienceRegPath = @"SOFTWARE\Common\UserExperience";
        public static bool GetCanReport()
        {
            var isEnabled = RegistryUtil.Read<string>(UserExperienceRegPath, "Enabled", "1");
            // Only the string "1" enables reporting; a missing value gets the default "1", so
            // reporting stays on unless the setting holds something else.
            return "1".Equals(isEnabled);
        }
    }
}
