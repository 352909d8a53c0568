/*
 * Gives every request from one client instance the same cookie container, so cookies set by an
 * earlier response, such as a login, go out with later requests.
 */
using System;
using System.Net;

namespace TalviRen.Net {
	public class WebClientWithCookies : WebClient {
		public WebClientWithCookies()
			: base() {
			Cookies = new CookieContainer();
		}

		protected override WebRequest GetWebRequest(Uri address) {
			var request = base.GetWebRequest(address);
			if(request is HttpWebRequest) {
				(request as HttpWebRequest).CookieContainer = Cookies;
			}
			return request;
		}

		public CookieContainer Cookies { get; private set; }
	}
}
