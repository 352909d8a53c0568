/*
 * An exception type with the usual message, inner-exception and serialization constructors, and no
 * members of its own.
 */
using System;
using System.Runtime.Serialization;

namespace FENREFEN.Server
{
	[Serializable]
	public class HttpServerException : Exception
	{
		public HttpServerException()
		{
		}

		public HttpServerException(string message) : base(message)
		{
		}

		public HttpServerException(string message, Exception inner) : base(message, inner)
		{
		}

		protected HttpServerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
