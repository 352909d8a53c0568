using System.Linq;
using System.Net;
using System.Threading;
using System.IO;

namespace TalviRen.Net {
	public class WebUtils {

		/// <summary>
		/// Timeout is for connect and read being done separately
		/// </summary>
		/// <param name="url"></param>
		/// <param name="timeoutMsec"></param>
		/// <returns></returns>
		public static string HttpGetString(string url, int timeoutMsec) {
			//based on example from:
			//http://stackoverflow.com/questions/4504072/reading-http-response-always-slow-in-c

			HttpWebRequest hwr;
			hwr = (HttpWebRequest)WebRequest.Create(url);
			hwr.Timeout = timeoutMsec;
			// KeepAlive false makes each call open a new connection. The response and stream are
			// not disposed here.
			hwr.KeepAlive = false;

			var resp = hwr.GetResponse();
			Stream responseStream = resp.GetResponseStream();

			// Timeout covers getting the response. ReadTimeout covers each read of the body
			// separately, so the total time can exceed timeoutMsec.
			responseStream.ReadTimeout = timeoutMsec;

			StreamReader sr = new StreamReader(responseStream);
			var str = sr.ReadToEnd();
			return str;

		}
	}
}
