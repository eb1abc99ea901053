/*
 * Maps the report endpoint's JSON reply to a code and a message, which ApmDataReporter reads
 * through IsSuccess and logs on failure.
 */
using Sytazo.Net.Http;
using System.Runtime.Serialization;

namespace ApmDataCollection
{
    [DataContract]
    public class ApmDataResponse : JsonResponse
    {
        [DataMember(Name = "code")]
        public int Code { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        // 查阅文档得知，0表示成功，非0表示失败
        public bool IsSuccess => Code == 0;
    }
}
