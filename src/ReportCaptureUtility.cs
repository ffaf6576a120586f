using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.Skyline.TestMonitorClient.Api;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Utility for capturing various system configuration reports supported by TSPM and APM
    /// </summary>
    internal class ReportCaptureUtility : IDisposable
    {
        private Reporter _reporter;

        private SystemsManagementAmqpApi _systemsManagement;
        private AssetPerformanceManagementAmqpApi _apm;

        private bool _disposed;

        public ReportCaptureUtility(Reporter reporter)
        {
            _reporter = reporter;
            _systemsManagement = new SystemsManagementAmqpApi(reporter);
            _apm = new AssetPerformanceManagementAmqpApi(reporter);
        }

        /// <summary>
        /// Requests system software report and returns its report ID
        /// </summary>
        /// <param name="systemId">ID of system being reported on</param>
        /// <returns>Report ID</returns>
        public async Task<string> CaptureSystemSoftwareReportAsync(string systemId)
        {
            // The service takes a list, so the single system ID is wrapped in one.
            var reportUri = await _systemsManagement.PutSystemsSoftwareReportAsync(new List<string> { systemId });
            return ParseFileIdFromUri(reportUri);
        }

        /// <summary>
        /// Requests system software report and attaches report ID to specified results when report becomes available
        /// </summary>
        /// <param name="systemId">ID of system being reporting on</param>
        /// <param name="resultIds">Result IDs</param>
        public Task CaptureAndAttachSystemSoftwareReportAsync(string systemId, List<string> resultIds)
        {
            var reportGenerationTask = CaptureSystemSoftwareReportAsync(systemId);
            return AttachReportAfterGeneration(reportGenerationTask, resultIds);
        }

        /// <summary>
        /// Requests calibratible assets report and returns its report ID
        /// </summary>
        /// <param name="systemId">ID of system being reported on</param>
        /// <returns>Report ID</returns>
        public async Task<string> CaptureCalibratableAssetsReportAsync(string systemId)
        {
            return await _apm.QueryAssetsForFileIngestionByMinionIdAsync(systemId);
        }

        /// <summary>
        /// Requests calibratible assets report and attaches report ID to specified results when report becomes available
        /// </summary>
        /// <param name="systemId">ID of system being reporting on</param>
        /// <param name="resultIds">Result IDs</param>
        public Task CaptureAndAttachCalibratableAssetsReportAsync(string systemId, List<string> resultIds)
        {
            var reportGenerationTask = CaptureCalibratableAssetsReportAsync(systemId);
            return AttachReportAfterGeneration(reportGenerationTask, resultIds);
        }

        /// <summary>
        /// Exactly one continuation runs: the first on failure or cancellation, the second on
        /// success; the other is cancelled.
        /// </summary>
        private Task AttachReportAfterGeneration(Task<string> generationTask, List<string> resultIds)
        {
            // Create task that handles any exceptions encountered during report generation
            Task handleException = generationTask.ContinueWith(async (task) =>
            {
                try
                {
                    await task;
                }
                catch (SkylineException ex)
                {
                    _reporter.TraceLogger.Log(_reporter.InfoPoint, $"Attempted to create an assets report, but the APM service responded with: {ex.Error.Name}");
                }
                catch (Exception ex)
                {
                    _reporter.TraceLogger.Error($"Exception while generating assets report: {ex.ToString()}");
                }
            }, 
            TaskContinuationOptions.NotOnRanToCompletion).Unwrap();

            // Every result gets the same single report ID; an empty resultIds sends an empty
            // update list.
            Task uploadResult = generationTask.ContinueWith(async (task) =>
            {
                var updates = new List<ResultUpdateRequest>();
                foreach (string resultId in resultIds)
                {
                    updates.Add(new ResultUpdateRequest()
                    {
                        Id = resultId,
                        FileIds = new List<string>() { await task }
                    });
                }
                _reporter.TestMonitor.UpdateTestResults(updates);
            },
            TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();

            // Return control once the upload or the exception handling has run to its end; the
            // continuation that does not apply is cancelled, which is dropped, and an upload error
            // is passed on to the caller.
            return Task.WhenAll(uploadResult, handleException).ContinueWith(task =>
            {
                if (!task.IsCanceled)
                {
                    task.GetAwaiter().GetResult();
                }
            });
        }

        private string ParseFileIdFromUri(string uri)
        {
            // Takes the text after the last slash, for example ".../reports/abc123" gives
            // "abc123"; a URI ending in a slash gives an empty string.
            return uri.Split('/').Last();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only once; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _systemsManagement.Dispose();
                _apm.Dispose();
                _disposed = true;
            }
        }
    }
}
