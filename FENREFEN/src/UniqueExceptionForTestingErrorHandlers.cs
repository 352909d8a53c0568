using System;

namespace FENREFEN
{
    /// <summary>
    /// This is for unit-testing error handlers
    /// 
    /// Give us a unique exception class, so we 
    /// can identify it and prevent the message box
    /// from appearing, so it can be automated.
    /// </summary>
    class UniqueExceptionForTestingErrorHandlers : Exception
    {
        /// <summary>
        /// Handlers can recognise this type and skip the message box, so error handling can be
        /// tested without a person present.
        /// </summary>
        public UniqueExceptionForTestingErrorHandlers(string text) : base(text)
        {
        }
    }
}
