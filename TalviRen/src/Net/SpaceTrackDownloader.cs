/*
 * Logs in by posting the identity and password form fields to AUTH_URL, then downloads the
 * requested URL with the same cookie-keeping client so the login session carries over, and returns
 * the body decoded as ASCII.
 */
using System.Text;
using System.Net;
using System.Collections.Specialized;

namespace TalviRen.Net {
	public class SpaceTrackDownloader {
		public static string BASE_URL = "https://www.space-track.org";
		public static string AUTH_URL = BASE_URL + "/ajaxauth/login";

		static string AUTH_USERNAME = "spacetrack-user@mail.example";
		static string AUTH_PASSWORD = "YOUR_SPACETRACK_PASSWORD";

		public static NameValueCollection AUTH_DATA = new NameValueCollection() {
			{ "identity", AUTH_USERNAME },
			{ "password", AUTH_PASSWORD }
		};

		public static string DownloadTle(string url) {
			using(var client = GetTleDownloader()) {
				var authResponse = client.UploadValues(AUTH_URL, AUTH_DATA);
				var data = client.DownloadData(url);
				return Encoding.ASCII.GetString(data);
			}
		}

		public static WebClient GetTleDownloader() {
			var ret = new WebClientWithCookies();
			// Changes the protocol setting for the whole process, not just this client.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
			return ret;

		}
	}
}
