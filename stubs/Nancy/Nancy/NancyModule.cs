// Stand-in for Nancy 1.x (NancyModule, its route indexers and response formatter): a small working
// replacement written from FENREFEN's callers, not the real framework.
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Nancy.Responses;

namespace Nancy
{
    /// <summary>A module declares its routes in its constructor; the engine makes one instance per request.</summary>
    public abstract class NancyModule
    {
        internal readonly Dictionary<string, Func<dynamic, dynamic>> Routes =
            new Dictionary<string, Func<dynamic, dynamic>>(StringComparer.OrdinalIgnoreCase);

        protected NancyModule()
        {
            Get = new RouteBuilder(this, "GET");
            Post = new RouteBuilder(this, "POST");
        }

        public RouteBuilder Get { get; }
        public RouteBuilder Post { get; }
        public NancyContext Context { get; set; }
        public Request Request => Context?.Request;
        public ResponseFormatter Response { get; } = new ResponseFormatter();

        internal static string Key(string method, string path) => method + " " + (path.Length > 1 ? path.TrimEnd('/') : path);

        public class RouteBuilder
        {
            readonly NancyModule _module;
            readonly string _method;

            internal RouteBuilder(NancyModule module, string method)
            {
                _module = module;
                _method = method;
            }

            public Func<dynamic, dynamic> this[string path]
            {
                set { _module.Routes[Key(_method, path)] = value; }
            }
        }
    }

    /// <summary>The module's Response property: builds text and JSON responses.</summary>
    public class ResponseFormatter
    {
        public Response AsText(string contents) => new TextResponse(contents, "text/plain");

        public Response AsJson(object model) =>
            new TextResponse(new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(model), "application/json");
    }
}
