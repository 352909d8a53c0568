using System;
using FENREFEN.Mount.Path;
using Nancy.Bootstrapper;
using Nancy.Hosting.Self;

namespace FENREFEN.Server
{
	/// <summary>
	/// Hosts the HTTP API (NancyBootstrapper with MainModule) on http://localhost:port/, or on every
	/// interface when HttpServer.AllowExternalConnections is set. It also holds what the API shares
	/// with the rest of the program: the path being built, the focuser and autofocus state that the
	/// focuser controls publish, and the commands that they subscribe to.
	/// </summary>
	public class HttpServer
	{
		private NancyHost _host;

		/// <summary>The path that /mount/radecpath/new or /mount/custompath/new started; null before.</summary>
		public MountPath MountPath { get; set; }

		public bool IsFocuserConnected { get; set; }
		public bool IsFocuserEnabled { get; set; }
		public bool IsFocuserMoving { get; set; }
		public double FocuserPosition { get; set; }
		public double FocuserPower { get; set; }
		public string FocuserErrors { get; set; }
		public bool IsRotatorMoving { get; set; }

		public bool IsAutofocusRunning { get; set; }
		public bool AutofocusSuccess { get; set; }
		public double AutofocusBestPosition { get; set; }
		public double AutofocusTolerance { get; set; }

		public event Action<double> FocuserGotoReceived;
		public event Action FocuserStopReceived;
		public event Action<bool> FocuserEnableDisableReceived;
		public event Action<double> AutoFocusStartReceived;
		public event Action AutoFocusStopReceived;

		public void StartServer(int port)
		{
			// Served on every interface, or on localhost under both its name and 127.0.0.1.
			bool external = App.Settings.HttpServerAllowExternalConnections;
			var uris = external ? new[] { new Uri($"http://localhost:{port}/") }
				: new[] { new Uri($"http://localhost:{port}/"), new Uri($"http://127.0.0.1:{port}/") };
			_host = new NancyHost(NancyBootstrapperLocator.Bootstrapper, new HostConfiguration { RewriteLocalhost = external }, uris);
			_host.Start();
		}

		public void OnFocuserGotoReceived(double position) => FocuserGotoReceived?.Invoke(position);
		public void OnFocuserStopReceived() => FocuserStopReceived?.Invoke();
		public void OnFocuserEnableDisableReceived(bool enable) => FocuserEnableDisableReceived?.Invoke(enable);
		public void OnAutoFocusStartReceived(double usebright) => AutoFocusStartReceived?.Invoke(usebright);
		public void OnAutoFocusStopReceived() => AutoFocusStopReceived?.Invoke();
	}
}
