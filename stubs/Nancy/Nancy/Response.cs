// Stand-in for Nancy 1.x Response, HttpStatusCode, TextResponse, NancyContext and their extension
// methods: a small working replacement written from FENREFEN's callers, not the real framework.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Nancy
{
    public enum HttpStatusCode
    {
        OK = 200,
        BadRequest = 400,
        NotFound = 404,
        InternalServerError = 500,
    }

    public class Response
    {
        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;
        public string ContentType { get; set; }
        public Action<Stream> Contents { get; set; } = s => { };
        public IDictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
    }

    public static class ResponseExtensions
    {
        public static Response WithHeader(this Response response, string header, string value)
        {
            response.Headers[header] = value;
            return response;
        }

        public static Response WithStatusCode(this Response response, HttpStatusCode statusCode)
        {
            response.StatusCode = statusCode;
            return response;
        }
    }

    public class NancyContext
    {
        public Request Request { get; set; }
        public Response Response { get; set; }
        public IDictionary<string, object> Items { get; } = new Dictionary<string, object>();
    }

    /// <summary>Wraps an exception thrown by a route that no OnError hook turned into a response.</summary>
    public class RequestExecutionException : Exception
    {
        public RequestExecutionException(Exception innerException) : base("The route threw an exception", innerException)
        {
        }
    }
}

namespace Nancy.Responses
{
    public class TextResponse : Response
    {
        public TextResponse(string contents, string contentType)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(contents ?? "");
            ContentType = contentType;
            Contents = s => s.Write(bytes, 0, bytes.Length);
        }

        public TextResponse(HttpStatusCode statusCode, string contents) : this(contents, "text/plain")
        {
            StatusCode = statusCode;
        }
    }
}

namespace Nancy.Extensions
{
    public static class ContextExtensions
    {
        internal const string ErrorKey = "ERROR_EXCEPTION";

        public static Exception GetException(this NancyContext context) =>
            context.Items.TryGetValue(ErrorKey, out var ex) ? ex as Exception : null;
    }

    public static class StreamExtensions
    {
        public static string AsString(this Stream stream)
        {
            stream.Position = 0;
            string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            stream.Position = 0;
            return text;
        }
    }
}
