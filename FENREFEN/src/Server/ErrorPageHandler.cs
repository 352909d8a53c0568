/*
 * Nancy calls HandlesStatusCode to decide whether to take over a response, and only 404 and 500
 * qualify; Handle then replaces the body with plain text holding the numeric code, its name, a
 * blank line and the exception text, e.g. "404 NotFound" followed by the exception, if any.
 */
using Nancy;
using Nancy.ErrorHandling;
using Nancy.Extensions;
using Nancy.Responses;

namespace FENREFEN.Server
{
	public class ErrorPageHandler : IStatusCodeHandler
	{
		public ErrorPageHandler()
		{
		}

		public bool HandlesStatusCode(HttpStatusCode statusCode, NancyContext context)
		{
			switch(statusCode)
			{
				case HttpStatusCode.NotFound:
				case HttpStatusCode.InternalServerError:
					return true;
				default:
					return false;
			}
		}

		public void Handle(HttpStatusCode statusCode, NancyContext context)
		{
			var exception = context.GetException();
			// Unwrapping one level makes the page show the inner exception rather than its
			// wrapper.
			if (exception is RequestExecutionException)
			{
				exception = exception.InnerException;
			}

			// Return plain-text error page
			context.Response = new TextResponse(
				$"{(int)statusCode} {statusCode}\r\n\r\n{exception}",
				"text/plain")
				.WithStatusCode(statusCode);
		}
	}
}
