// Stand-in for Nancy 1.x's bootstrapper, engine, pipelines and status-code handlers: a small working
// replacement written from FENREFEN's callers, not the real framework. Modules, status-code handlers
// and the bootstrapper are found in the loaded assemblies that reference Nancy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Nancy.Bootstrapper;
using Nancy.Diagnostics;
using Nancy.ErrorHandling;
using Nancy.Extensions;
using Nancy.TinyIoc;

namespace Nancy
{
    public interface IRootPathProvider
    {
        string GetRootPath();
    }

    public interface INancyEngine
    {
        NancyContext HandleRequest(Request request);
    }

    public class DefaultNancyBootstrapper : INancyBootstrapper
    {
        INancyEngine _engine;

        public void Initialise()
        {
            lock (this)
            {
                if (_engine != null)
                    return;
                var pipelines = new Pipelines();
                // The container is an empty class in this stub, so ApplicationStartup can neither
                // register nor resolve anything through it, unlike Nancy's TinyIoC container.
                ApplicationStartup(new TinyIoCContainer(), pipelines);
                _engine = new NancyEngine(pipelines);
            }
        }

        public INancyEngine GetEngine()
        {
            Initialise();
            return _engine;
        }

        protected virtual void ApplicationStartup(TinyIoCContainer container, IPipelines pipelines)
        {
        }

        /// <summary>
        /// Neither DiagnosticsConfiguration nor RootPathProvider is ever read in this stub, so
        /// overriding them changes nothing, unlike in Nancy.
        /// </summary>
        protected virtual DiagnosticsConfiguration DiagnosticsConfiguration => new DiagnosticsConfiguration();

        protected virtual IRootPathProvider RootPathProvider => null;
    }

    /// <summary>
    /// Runs a request: BeforeRequest hooks, the matching route on a new module instance (OnError hooks
    /// on an exception), AfterRequest hooks, then the first status-code handler that takes the code.
    /// </summary>
    class NancyEngine : INancyEngine
    {
        readonly Pipelines _pipelines;
        readonly Dictionary<string, Type> _routes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        readonly List<IStatusCodeHandler> _statusCodeHandlers;

        public NancyEngine(Pipelines pipelines)
        {
            _pipelines = pipelines;
            foreach (var type in TypesOf<NancyModule>())
                foreach (var key in ((NancyModule)Activator.CreateInstance(type)).Routes.Keys)
                    _routes[key] = type;
            _statusCodeHandlers = TypesOf<IStatusCodeHandler>().Select(t => (IStatusCodeHandler)Activator.CreateInstance(t)).ToList();
        }

        internal static IEnumerable<Type> TypesOf<T>()
        {
            var nancy = typeof(NancyModule).Assembly;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != nancy && !assembly.GetReferencedAssemblies().Any(a => a.Name == nancy.GetName().Name))
                    continue;
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types)
                    if (typeof(T).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && type.GetConstructor(Type.EmptyTypes) != null)
                        yield return type;
            }
        }

        public NancyContext HandleRequest(Request request)
        {
            var context = new NancyContext { Request = request };
            try
            {
                context.Response = _pipelines.BeforeRequest.Items.Select(hook => hook(context)).FirstOrDefault(r => r != null)
                    ?? InvokeRoute(context);
                foreach (var hook in _pipelines.AfterRequest.Items)
                    hook(context);
            }
            catch (Exception ex)
            {
                context.Items[ContextExtensions.ErrorKey] = ex;
                context.Response = new Response { StatusCode = HttpStatusCode.InternalServerError };
            }
            var handler = _statusCodeHandlers.FirstOrDefault(h => h.HandlesStatusCode(context.Response.StatusCode, context));
            handler?.Handle(context.Response.StatusCode, context);
            return context;
        }

        Response InvokeRoute(NancyContext context)
        {
            // Routes match only on the exact method and path, ignoring case and a trailing slash,
            // so Nancy-style parameterized routes such as {id} never match here, and the handler
            // gets an empty parameter dictionary instead of captured values.
            string key = NancyModule.Key(context.Request.Method, context.Request.Url.Path);
            if (!_routes.TryGetValue(key, out var type))
                return new Response { StatusCode = HttpStatusCode.NotFound };
            var module = (NancyModule)Activator.CreateInstance(type);
            module.Context = context;
            try
            {
                return (Response)module.Routes[key](new DynamicDictionary());
            }
            catch (Exception ex)
            {
                var response = _pipelines.OnError.Items.Select(hook => hook(context, ex)).FirstOrDefault(r => r != null);
                if (response == null)
                    throw new RequestExecutionException(ex);
                return (Response)response;
            }
        }
    }
}

namespace Nancy.Bootstrapper
{
    public interface INancyBootstrapper
    {
        void Initialise();
        INancyEngine GetEngine();
    }

    public interface IPipelines
    {
        Pipeline<Func<NancyContext, Response>> BeforeRequest { get; }
        Pipeline<Action<NancyContext>> AfterRequest { get; }
        Pipeline<Func<NancyContext, Exception, dynamic>> OnError { get; }
    }

    class Pipelines : IPipelines
    {
        public Pipeline<Func<NancyContext, Response>> BeforeRequest { get; } = new Pipeline<Func<NancyContext, Response>>();
        public Pipeline<Action<NancyContext>> AfterRequest { get; } = new Pipeline<Action<NancyContext>>();
        public Pipeline<Func<NancyContext, Exception, dynamic>> OnError { get; } = new Pipeline<Func<NancyContext, Exception, dynamic>>();
    }

    public class Pipeline<T>
    {
        internal readonly List<T> Items = new List<T>();

        /// <summary>
        /// This stub can only insert at the start, while Nancy's Pipeline can also add items at the
        /// end and supports the += operator.
        /// </summary>
        public void AddItemToStartOfPipeline(T item)
        {
            Items.Insert(0, item);
        }
    }

    /// <summary>The application's bootstrapper: set by its host, or else the first one found in the loaded assemblies.</summary>
    public static class NancyBootstrapperLocator
    {
        static INancyBootstrapper _bootstrapper;
        static readonly object _lock = new object();

        public static INancyBootstrapper Bootstrapper
        {
            get
            {
                lock (_lock)
                {
                    if (_bootstrapper == null)
                    {
                        var type = NancyEngine.TypesOf<INancyBootstrapper>().FirstOrDefault(t => t != typeof(DefaultNancyBootstrapper));
                        _bootstrapper = (INancyBootstrapper)Activator.CreateInstance(type ?? typeof(DefaultNancyBootstrapper));
                    }
                    return _bootstrapper;
                }
            }
            set
            {
                lock (_lock)
                    _bootstrapper = value;
            }
        }
    }
}

namespace Nancy.TinyIoc
{
    public class TinyIoCContainer
    {
    }
}

namespace Nancy.Diagnostics
{
    public class DiagnosticsConfiguration
    {
        public string Password { get; set; }
    }
}

namespace Nancy.ErrorHandling
{
    public interface IStatusCodeHandler
    {
        bool HandlesStatusCode(HttpStatusCode statusCode, NancyContext context);
        void Handle(HttpStatusCode statusCode, NancyContext context);
    }
}
