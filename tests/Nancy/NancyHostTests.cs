using System;
using System.Net;
using System.Net.Sockets;
using Nancy;
using Nancy.Hosting.Self;
using Xunit;

namespace Tests.Nancy
{
    public class EchoModule : NancyModule
    {
        public EchoModule()
        {
            Get["/echo"] = p => Response.AsText("q=" + Request.Query["name"]);
            Post["/echo"] = p => Response.AsText("f=" + Request.Form["name"]);
        }
    }

    public class NancyHostTests
    {
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void ServesModuleRoutesWithQueryAndFormAnd404()
        {
            string url = $"http://127.0.0.1:{FreePort()}/";
            using (var host = new NancyHost(new DefaultNancyBootstrapper(), new HostConfiguration { RewriteLocalhost = false }, new Uri(url)))
            {
                host.Start();
                var web = new WebClient();
                Assert.Equal("q=a b", web.DownloadString(url + "echo?name=a+b"));
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                Assert.Equal("f=x&y", web.UploadString(url + "echo", "name=x%26y"));
                var ex = Assert.Throws<WebException>(() => new WebClient().DownloadString(url + "nothing"));
                Assert.Equal(System.Net.HttpStatusCode.NotFound, ((HttpWebResponse)ex.Response).StatusCode);
            }
        }
    }
}
