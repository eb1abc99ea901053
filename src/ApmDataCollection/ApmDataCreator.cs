/*
 * Builds ApmData records for four kinds of events. The constructor gathers the values that stay
 * fixed for the process into one template: app key, session id, MAC address, OS version and app
 * version. Every Create method clones that template, sets category, priority, the event-specific
 * fields and a fresh client timestamp, and then returns the copy. Records based on a stack get
 * their text and digest from StackTraceUtil.
 */
using Sytazo.Diagnostics.Annotations;
using System;
using System.Diagnostics;

namespace ApmDataCollection
{
    public class ApmDataCreator : IDataCreator
    {
        /// <summary>
        /// Values for ApmData.Category, except CrashCategoryStr, which crash records put in Type3
        /// while their Category is the exception value.
        /// </summary>
        private const string CrashCategoryStr = "crash";
        private const string ErrorCategoryStr = "known_error";
        private const string ExceptionCategoryStr = "unknown_exception";
        private const string PerformanceCategoryStr = "performance";

        private readonly string _appkey = string.Empty;
        private readonly string _sessionId = string.Empty;
        private readonly ApmData _apmDataTemplate;

        public ApmDataCreator([NotNull] string appkey, string sid)
        {
            // An empty app key is rejected as well as null, both with ArgumentNullException; sid
            // is not checked and may be null.
            if (string.IsNullOrEmpty(appkey)) throw new ArgumentNullException(nameof(appkey));
            _appkey = appkey;
            _sessionId = sid;

            string appVersion = AssemblyUtil.GetAppVersion();
            string osVersion = OperationSystemUtil.GetOsVersion();
            // The device, OS and version lookups run only once, here; Type1 repeats the app
            // version, and UserId and Type2 stay empty in every record.
            _apmDataTemplate = new ApmData
            {
                AppKey = _appkey,
                Category = "",
                UserId = "",
                SessionId = _sessionId,
                MacAddress = HardwareUtil.GetDeviceMAC(),
                OsVersion = osVersion,
                Version = appVersion,
                VersionValue = AssemblyUtil.GetAppVersionValue(),
                Type1 = appVersion,
                Type2 = ""
            };
        }

        public ApmData CreateCrashData([NotNull] StackTrace stackTrace)
        {
            var data = GetApmDataTemplate();
            StackTraceInfo stackTraceInfo = StackTraceUtil.CreateStackTraceInfo(stackTrace);

            data.Category = ExceptionCategoryStr;
            // High (1000) sets crash records apart from errors and exceptions, which are Normal
            // (500).
            data.Priority = (int)DataLevel.High;
            data.StackTrace = stackTraceInfo.Stack;
            data.StackTraceDigest = stackTraceInfo.StackDiagest;

            data.Type3 = CrashCategoryStr;
            // The timestamp is taken after the stack has been processed, so it marks when the
            // record was created, not when the exception was thrown.
            data.ClientTime = OperationSystemUtil.GetPOSIXTime();

            return data;
        }

        /// <summary>
        /// Differs from CreateExceptionData only in Category and in Type3 coming from
        /// errorCategory; a call with the default leaves Type3 empty.
        /// </summary>
        public ApmData CreateErrorData([NotNull] StackTrace stackTrace, string errorCategory = "")
        {
            var data = GetApmDataTemplate();
            StackTraceInfo stackTraceInfo = StackTraceUtil.CreateStackTraceInfo(stackTrace);

            data.Category = ErrorCategoryStr;
            data.Priority = (int)DataLevel.Normal;
            data.StackTrace = stackTraceInfo.Stack;
            data.StackTraceDigest = stackTraceInfo.StackDiagest;

            data.Type3 = errorCategory;
            data.ClientTime = OperationSystemUtil.GetPOSIXTime();

            return data;
        }

        public ApmData CreateExceptionData([NotNull] StackTrace stackTrace, string exceptionCategory = "")
        {
            var data = GetApmDataTemplate();
            StackTraceInfo stackTraceInfo = StackTraceUtil.CreateStackTraceInfo(stackTrace);

            data.Category = ExceptionCategoryStr;
            data.Priority = (int)DataLevel.Normal;
            data.StackTrace = stackTraceInfo.Stack;
            data.StackTraceDigest = stackTraceInfo.StackDiagest;

            data.Type3 = exceptionCategory;
            data.ClientTime = OperationSystemUtil.GetPOSIXTime();

            return data;
        }

        /// <summary>
        /// Performance records carry no stack fields: the caller's type string goes to Type5, the
        /// measurement to Value and the group to Type3, with Low (100) priority.
        /// </summary>
        public ApmData CreatePerformanceData(string performanceType, double value, string performanceGroup = "", string operationId = "")
        {
            var data = GetApmDataTemplate();
            data.Category = PerformanceCategoryStr;
            data.Priority = (int)DataLevel.Low;
            data.Type5 = performanceType;
            data.Value = value;

            data.Type3 = performanceGroup;
            data.OperationId = operationId;
            data.ClientTime = OperationSystemUtil.GetPOSIXTime();

            return data;
        }

        /// <summary>
        /// Callers must go through this clone and never change _apmDataTemplate directly, or one
        /// record's fields would carry into every later record.
        /// </summary>
        private ApmData GetApmDataTemplate()
        {
            return _apmDataTemplate.Clone();
        }
    }
}
