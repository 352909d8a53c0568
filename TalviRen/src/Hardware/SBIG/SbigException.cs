/*
 * An exception that carries an SbigResult code. Its message is the given text, or a default,
 * followed by ": " and the code.
 */
using System;

namespace TalviRen.Hardware.SBIG {
	public class SbigException : Exception {

		public SbigException (SbigResult returnCode) 
			: this ("SBIG Error", returnCode)
        {
			ErrorCode = returnCode;
		}

		public SbigException (string message, SbigResult returnCode) 
			: base(message + ": " + returnCode)
		{
			ErrorCode = returnCode;
		}

		public SbigResult ErrorCode { get; private set; }
	}
}
