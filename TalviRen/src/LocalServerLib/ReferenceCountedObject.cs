/*
 * COM-visible base class that counts each instance with LocalServer when constructed, and uncounts
 * it and calls ExitIf when finalized.
 */
using System.Runtime.InteropServices;

namespace TalviRen.LocalServerLib
{
    [ComVisible(true)]
    public class ReferenceCountedObject
    {
        public ReferenceCountedObject()
        {
            LocalServer.CountObject();
        }

        ~ReferenceCountedObject()
        {
            LocalServer.UncountObject();
            LocalServer.ExitIf();
        }
    }
}
