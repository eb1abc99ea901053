/*
 * Wraps one ApmData record as a JSON request to the path given in the Request attribute.
 */
using Sytazo.Net.Http;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace ApmDataCollection
{
    [Request("/grail/api/report/raw")]
    [DataContract]
    public class ApmDataRequest : JsonRequest
    {
        public ApmDataRequest(ApmData data)
        {
            ApmData = data;
        }

        public ApmData ApmData { get; set; }

        [DataMember(Name = "data")]
        public List<ApmData> ApmDataList
        {
            get { return new List<ApmData> { ApmData }; }
        }

        /// <summary>
        /// The body is the serialized list itself, so a single record goes out as a one-element
        /// JSON array, not as an object with a data key.
        /// </summary>
        public override byte[] GetRequestData()
        {
            var postData = JsonConvert.SerializeObject(ApmDataList);
            return Encoding.UTF8.GetBytes(postData);
        }
    }
}
