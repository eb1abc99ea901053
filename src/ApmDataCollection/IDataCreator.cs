/*
 * Turns stack traces or performance values into ApmData records; ApmDataCreator implements it, and
 * ApmDataCollection calls it before queuing each record.
 */
using Sytazo.Diagnostics.Annotations;
using System.Diagnostics;

namespace ApmDataCollection
{
    public interface IDataCreator
    {
        ApmData CreateCrashData([NotNull]StackTrace stackTrace);

        ApmData CreateErrorData([NotNull]StackTrace stackTrace, string errorCategory = "");

        ApmData CreateExceptionData([NotNull]StackTrace stackTrace, string exceptionCategory = "");

        ApmData CreatePerformanceData(string performanceType, double value, string performanceGroup = "", string operationId = "");
    }
}
