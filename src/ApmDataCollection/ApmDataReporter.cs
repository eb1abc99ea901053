/*
 * Posts one ApmData record at a time over HTTP as the IDataReporter. The constructor configures a
 * single WebService with a header filter and a host chosen by the test flag. ReportDataAsync
 * checks the user's opt-in setting, posts an ApmDataRequest and turns the ApmDataResponse code
 * into a bool.
 */
using Sytazo.IO;
using Sytazo.Net.Http;
using Sytazo.Net.WebServices;
using System.Threading.Tasks;

namespace ApmDataCollection
{
    public class ApmDataReporter : IDataReporter
    {
        private const string DataId = "YOUR_DATA_ID";
        private const string TestHost = "http://apm-test.example";
        private const string PublicHost = "http://apm.example";

        private readonly WebService _webService;

        public ApmDataReporter(bool IsTest = false)
        {
            _webService = new WebService(
                new WebServiceSettings()
                {
                    // 关闭webservice自带的apm监控，数据统一交由ApmDataCollection管理
                    ApiMonitorSetting = new ApiMonitorSettings() { Enable = false }
                }
            );
            // The filter runs for each outgoing request, so every post carries the X-Data-Id
            // header.
            _webService.AddRequestFilter(new BasicHttpRequestFilter(request =>
            {
                request.HeaderCollection.Add("X-Data-Id", DataId);
            }));
            _webService.Host = IsTest ? TestHost : PublicHost;
        }

        public async Task<bool> ReportDataAsync(ApmData data)
        {
            // The setting is read on every call, so a change applies to the next record without a
            // restart; when reporting is disabled nothing is sent and the result is false.
            if (!ReportConfig.GetCanReport())
            {
                return false;
            }

            var response = await _webService.PostAsync<ApmDataResponse>(new ApmDataRequest(data));
            if (!response.IsSuccess)
            {
                // Failures are only logged; the record is not retried or queued again.
                Log.Error("Report Data Error;[ReportDataAsync]\nMessage:" + response.Message);
            }
            return response.IsSuccess;
        }
    }
}
