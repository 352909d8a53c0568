using Nancy;

namespace FENREFEN.Server
{
    public partial class MainModule : NancyModule
    {
    }
}
