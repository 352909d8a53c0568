/*
 * Static debug helpers: the static constructor runs InitInstance once and leaves Instance null if
 * it throws, and WhoCalledMe names the method that called it.
 */
namespace DraleLix.Common.EASComponents.Utils;

using System.Diagnostics;
using System.Reflection;

public class MMCDebugLogger
{
    protected MethodInfo DebugMethodInfo { get; private set; }

    protected object LogObject { get; private set; }

    protected static MMCDebugLogger Instance { get; private set; }

    static MMCDebugLogger()
    {
        try
        {
            InitInstance();
        }
        catch
        {
            Instance = null;
        }
    }

    private static void InitInstance()
    {
    }

    public static void Debug(string message)
    {
    }

    public static string WhoCalledMe()
    {
        // Frame 0 is WhoCalledMe itself, so frame 1 is its caller. The result is "Type.Method",
        // the bare method name when there is no declaring type, or empty when no frame or method
        // is found.
        var frame = new StackTrace().GetFrame(1);

        if (frame != null)
        {
            var method = frame.GetMethod();

            if (method != null)
            {
                if (method.DeclaringType != null)
                {
                    return method.DeclaringType.Name + "." + method.Name;
                }

                return method.Name;
            }
        }

        return string.Empty;
    }
}
