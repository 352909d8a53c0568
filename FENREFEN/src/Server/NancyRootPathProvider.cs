/*
 * Gives Nancy its root path: the html folder beside the running executable.
 */
using System.IO;
using Nancy;
using TalviRen;

namespace FENREFEN.Server
{
    public class NancyRootPathProvider : IRootPathProvider
    {
        public string GetRootPath()
        {
            return Path.Combine(Paths.CurrentExecutableDir, "html");
        }
    }
}
