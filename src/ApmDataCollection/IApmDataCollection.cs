/*
 * The reporting calls for callers: three kinds of exception report and one performance sample,
 * with each optional category string defaulting to empty.
 */
using System;

namespace ApmDataCollection
{
    public interface IApmDataCollection
    {
        void ReportCrash(Exception exception);

        void ReportError(Exception exception, string errorCategory = "");

        void ReportException(Exception exception, string exceptionCategory = "");

        void ReportPerformance(IPerformanceType performanceType, double value, string performanceGroup = "", string operationId = "");
    }
}
