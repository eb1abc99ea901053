/*
 * Defines the flat record sent for one crash, error, exception or performance sample, and each
 * DataMember name is the JSON key the field is written under. ApmDataCreator fills one template
 * per process and clones it for each record before setting the per-event fields.
 */
using System.Runtime.Serialization;

namespace ApmDataCollection
{
    [DataContract]
    public class ApmData
    {
        [DataMember(Name = "appkey")]
        public string AppKey { get; set; }

        [DataMember(Name = "class")]
        public string Category { get; set; }

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, as set from OperationSystemUtil.GetPOSIXTime.
        /// </summary>
        [DataMember(Name = "timestamp")]
        public long ClientTime { get; set; }

        [DataMember(Name = "uid")]
        public string UserId { get; set; }

        [DataMember(Name = "sid")]
        public string SessionId { get; set; }

        [DataMember(Name = "mid")]
        public string MacAddress { get; set; }

        /// <summary>
        /// Get-only with an initializer, so every record, clones included, carries "windows"; it
        /// still has a DataMember name, so it is written out with the rest.
        /// </summary>
        [DataMember(Name = "os_type")]
        public string OsType { get; } = "windows";

        [DataMember(Name = "os")]
        public string OsVersion { get; set; }

        /// <summary>
        /// Holds a DataLevel value cast to int: 100, 500 or 1000.
        /// </summary>
        [DataMember(Name = "priority")]
        public int Priority { get; set; }

        [DataMember(Name = "version")]
        public string Version { get; set; }

        [DataMember(Name = "version_value")]
        public string VersionValue { get; set; }

        [DataMember(Name = "category1")]
        public string Type1 { get; set; }

        [DataMember(Name = "category2")]
        public string Type2 { get; set; }

        [DataMember(Name = "stacktrace")]
        public string StackTrace { get; set; }

        [DataMember(Name = "stacktrace_digest")]
        public string StackTraceDigest { get; set; }

        [DataMember(Name = "category3")]
        public string Type3 { get; set; }

        [DataMember(Name = "value")]
        public double Value { get; set; }

        [DataMember(Name = "category5")]
        public string Type5 { get; set; }

        [DataMember(Name = "operation_id")]
        public string OperationId { get; set; }

        /// <summary>
        /// A shallow copy is enough because every member is a string or a number and strings are
        /// immutable, so setting fields on the copy never changes the template it came from.
        /// </summary>
        public ApmData Clone()
        {
            return (ApmData)MemberwiseClone();
        }
    }
}
