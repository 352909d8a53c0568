using System;

namespace SimpleFits
{
    /// <summary>
    /// General exception for issues working with FITS files.
    /// </summary>
    [Serializable()]
    public class FitsException : Exception
    {
        /// <summary>
        /// Thrown when a file is readable but is not a SIMPLE two-axis image this reader supports.
        /// </summary>
        public FitsException() : base() { }
        public FitsException(string message) : base(message) { }
        public FitsException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Exception for issues finding specific headers in FITS files.
    /// </summary>
    [Serializable()]
    public class HeaderNotFoundException : Exception
    {
        /// <summary>
        /// Derives from Exception rather than FitsException, so a handler catching FitsException
        /// will not see a missing header.
        /// </summary>
        public HeaderNotFoundException() : base() { }
        public HeaderNotFoundException(string message) : base(message) { }
        public HeaderNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
}
