/*
 * Front door for reporting: each Report method turns its input into an ApmData record through the
 * injected IDataCreator and queues it on a private CollectionUploadWorker. That worker's
 * background thread later passes the record to the injected IDataReporter, so the calling thread
 * only builds the record. A static constructor sets up logging once per process before any
 * instance is used.
 */
using Sytazo.IO;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ApmDataCollection
{
    public class ApmDataCollection : IApmDataCollection
    {
        /// <summary>
        /// Runs once, before first use of the type; it skips Log.Init when the log is already
        /// initialized, and otherwise logs under the user's roaming application data folder, tagged
        /// with this assembly's file version.
        /// </summary>
        static ApmDataCollection()
        {
            if (!Log.IsInitialized)
            {
                string logFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "ApmDataCollection"
                );
                string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
                Log.Init(new LogInitInfo { LogFolder = logFolder, AppVersion = version });
            }
        }

        /// <summary>
        /// Each instance owns its own worker and therefore its own consumer thread, so records from
        /// one instance are passed to the reporter in the order they were queued.
        /// </summary>
        private readonly CollectionUploadWorker _worker = new CollectionUploadWorker();
        private readonly IDataReporter _reporter;
        private readonly IDataCreator _dataCreator;

        public ApmDataCollection(IDataCreator dataCreator, IDataReporter reporter)
        {
            _dataCreator = dataCreator;
            _reporter = reporter;
        }

        public void ReportCrash(Exception exception)
        {
            // Uses the frames recorded on the exception, not the current call stack.
            var stackTrace = new StackTrace(exception);
            ApmData data = _dataCreator.CreateCrashData(stackTrace);
            // The async lambda becomes an Action, so the worker starts the upload and moves on at
            // the lambda's first await without waiting for the post to finish.
            _worker.InsertWorkItem(data, async d => await _reporter.ReportDataAsync(d));
        }

        public void ReportError(Exception exception, string errorCategory = "")
        {
            var stackTrace = new StackTrace(exception);
            ApmData data = _dataCreator.CreateErrorData(stackTrace, errorCategory);
            _worker.InsertWorkItem(data, async d => await _reporter.ReportDataAsync(d));
        }

        public void ReportException(Exception exception, string exceptionCategory = "")
        {
            var stackTrace = new StackTrace(exception);
            ApmData data = _dataCreator.CreateExceptionData(stackTrace, exceptionCategory);
            _worker.InsertWorkItem(data, async d => await _reporter.ReportDataAsync(d));
        }

        public void ReportPerformance(IPerformanceType performanceType, double value, string performanceGroup = "", string operationId = "")
        {
            // A null performanceType throws here, on the caller's thread, before anything is
            // queued.
            var data = _dataCreator.CreatePerformanceData(performanceType.ToCategoryString(), value, performanceGroup, operationId);
            _worker.InsertWorkItem(data, async d => await _reporter.ReportDataAsync(d));
        }
    }
}
