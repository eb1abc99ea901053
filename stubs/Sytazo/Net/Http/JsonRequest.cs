// A stand-in for the maker's framework (Sytazo.Net.Http): the request and response bases.
using System;
using System.Collections.Generic;

namespace Sytazo.Net.Http
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RequestAttribute : Attribute
    {
        public RequestAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public abstract class JsonRequest
    {
        public Dictionary<string, string> HeaderCollection { get; } = new Dictionary<string, string>();

        public abstract byte[] GetRequestData();
    }

    public abstract class JsonResponse
    {
    }

    public class BasicHttpRequestFilter
    {
        private readonly Action<JsonRequest> _filter;

        public BasicHttpRequestFilter(Action<JsonRequest> filter)
        {
            _filter = filter;
        }

        internal void Apply(JsonRequest request)
        {
            _filter(request);
        }
    }
}
