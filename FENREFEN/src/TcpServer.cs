/*
 * Accepts line-based text commands over TCP and turns them into mount events, status reports or
 * forwarded web requests. StartListening binds a listener and starts a background thread to accept
 * clients. Each accepted client gets its own background session thread. A session reads one
 * command word per line, then reads any argument lines that command needs. It raises the matching
 * event and answers "OK", "ERROR ..." or "UNRECOGNIZED". Event handlers therefore run on session
 * threads, and may run concurrently when several clients are connected.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading;
using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;
using TalviRen;
using FENREFEN.Settings;
using FENREFEN.Mount.Path;
using Nancy;
using Nancy.Bootstrapper;

namespace FENREFEN.Server
{
    /// <summary>
    /// Handles TCP connections to the FENREFEN "command center"
    /// network interface.
    /// </summary>
    public class TcpServer
    {
        /// <summary>
        /// Defaults to the configured port, read when the instance is created. The listener takes
        /// the port only when StartListening runs, so a change must be made before that call.
        /// </summary>
        public int Port
        {
            get; set;
        } = App.Settings.TcpServerPort;

        /// <summary>
        /// Holds the running listener so StopListening can stop it. It is null before the first
        /// start and after a stop.
        /// </summary>
        private TcpListener _listener;

        public TcpServer()
        {
        }

        public void StartListening()
        {
            // Binds to every interface when external connections are allowed, otherwise only to
            // loopback, so only local clients can connect.
            IPAddress address = App.Settings.TcpServerAllowExternalConnections ? IPAddress.Any : IPAddress.Loopback;
            TcpListener listener = new TcpListener(address, Port);
            listener.Start();
            _listener = listener;
            Thread listenerThread = new Thread(Listen);
            listenerThread.Name = "TcpServerListenerThread";
            // A background thread does not keep the process alive by itself, so the server ends
            // with the application.
            listenerThread.IsBackground = true;
            // The listener is handed to the thread as its argument. The accept loop therefore
            // keeps its own reference even after StopListening clears the field.
            listenerThread.Start(_listener);
        }

        /// <summary>
        /// Stopping the listener makes the blocked AcceptTcpClient in Listen throw, which ends the
        /// accept thread. Sessions that are already open keep running until their clients finish.
        /// </summary>
        public void StopListening()
        {
            _listener?.Stop();
            _listener = null;
        }

        /// <summary>
        /// Fired when a goto command is received with a given target Ra/Dec
        /// </summary>
        public event GotoRaDecReceivedHandler GotoRaDecReceived;
        public delegate void GotoRaDecReceivedHandler(RaDec raDecApp);

        /// <summary>
        /// Fired when a goto command is received with a given target Alt/Az
        /// </summary>
        public event GotoAltAzReceivedHandler GotoAltAzReceived;
        public delegate void GotoAltAzReceivedHandler(AltAz altAz);

        /// <summary>
        /// Fired when the mount park command is received
        /// </summary>
        public event ParkReceivedHandler ParkReceived;
        public delegate void ParkReceivedHandler();

        /// <summary>
        /// Fired when the mount SetPark command is received
        /// </summary>
        public event SetParkReceivedHandler SetParkReceived;
        public delegate void SetParkReceivedHandler();

        /// <summary>
        /// Fired when the mount is commanded to start tracking a satellite TLE.
        /// </summary>
        public event TleReceivedHandler TleReceived;
        public delegate void TleReceivedHandler(Satellite satellite);

        /// <summary>
        /// Fired when the mount its commanded to start tracking a target path
        /// </summary>
        public event PathReceivedHandler PathReceived;
        /// <summary>
        /// Handlers get both the parsed path and the exact text it was parsed from, as accumulated
        /// line by line from the client.
        /// </summary>
        public delegate void PathReceivedHandler(MountPath path, String pathText);

        /// <summary>
        /// Fired when a "stop" is received
        /// </summary>
        public event Action StopReceived;

        /// <summary>
        /// Fired when a "track" is received
        /// </summary>
        public event Action TrackReceived;

        /// <summary>
        /// Fired when a "set time adjust" command is received
        /// </summary>
        public event SetTimeOffsetSecondsReceivedHandler SetTimeOffsetSecondsReceived;
        public delegate void SetTimeOffsetSecondsReceivedHandler(double offsetSeconds);

        /// <summary>
        /// Fired when a "setrdoffset" command is received
        /// </summary>
        public event SetRaDecOffsetReceivedHandler SetRaDecOffsetReceived;
        /// <summary>
        /// Both angles arrive already converted from arcseconds by the session that raises this
        /// event.
        /// </summary>
        public delegate void SetRaDecOffsetReceivedHandler(Angle raOffset, Angle decOffset);

        /// <summary>
        /// Fired when a PulseGuide command is received.
        /// </summary>
        public event PulseGuideReceivedEventHandler PulseGuideReceived;
        /// <summary>
        /// The session only passes direction values 0 through 3. The duration is whatever integer
        /// the client sent, so it can be zero or negative.
        /// </summary>
        public delegate void PulseGuideReceivedEventHandler(int direction, int durationMsec);

        /// <summary>
        /// Loops until the listener is stopped and starts one session thread per accepted client,
        /// with no limit on concurrent sessions.
        /// </summary>
        private void Listen(object listenerObject)
        {
            TcpListener listener = (TcpListener)listenerObject;
            while (true)
            {
                TcpClient tcpClient;
                try
                {
                    tcpClient = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // StopListening closed the listener
                    return;
                }
                // Each session runs on its own thread so a slow or idle client never blocks
                // accepting the next one.
                Thread sessionThread = new Thread(HandleSession);
                sessionThread.Name = "TcpServerSessionThread";
                sessionThread.IsBackground = true;
                sessionThread.Start(tcpClient);
            }
        }

        /// <summary>
        /// Runs the command loop for one client until it sends "close", its stream ends, or a
        /// command's arguments fail. An exception escaping the loop, such as a broken connection
        /// during a write, is printed to the console and ends only this session.
        /// </summary>
        private void HandleSession(object tcpClient)
        {
            // Every floating-point argument in the session goes through this strict parser, and
            // its exceptions are turned into ERROR replies.
            Func<String, double> ConvertStringToDouble =
                StringUtil.ParseDoubleStrict;

            try
            {
                TcpClient client = (TcpClient)tcpClient;
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream);
                StreamWriter writer = new StreamWriter(stream);
                // AutoFlush sends each reply as soon as it is written. Without it, replies would
                // sit in the writer's buffer while the client waits for them.
                writer.AutoFlush = true;

                while (true)
                {
                    // ReadLine returns null once the client closes its side, which ends the
                    // session normally.
                    String line = reader.ReadLine();
                    if (line == null) break;
                    // Surrounding whitespace is dropped before matching. Matching is otherwise
                    // exact and case-sensitive, so "Status" is unrecognized.
                    line = line.Trim();
                    if (line == "close")
                        break;
                    else if (line == "status")
                    {
                        SendStatus(writer);
                    }
                    else if (line == "gotoradecapp")
                    {
                        try
                        {
                            // Expects two more lines: right ascension in hours-minutes-seconds
                            // form, then declination in degrees-minutes-seconds form. A parse
                            // failure lands in the catch below.
                            Angle ra = Angle.FromHms(reader.ReadLine());
                            Angle dec = Angle.FromDms(reader.ReadLine());
                            GotoRaDecReceived(new RaDec(ra, dec));
                            writer.WriteLine("OK");
                        }
                        catch (Exception e)
                        {
                            writer.WriteLine("ERROR Invalid RA/Dec: " + e.Message);
                            // Breaking out of the command loop here closes the connection after
                            // the error reply. The same pattern follows most ERROR replies below.
                            break;
                        }
                    }
                    else if (line == "gotoaltaz")
                    {
                        try
                        {
                            // The client sends azimuth first and altitude second, while AltAz is
                            // constructed with altitude first.
                            Angle az = Angle.FromDms(reader.ReadLine());
                            Angle alt = Angle.FromDms(reader.ReadLine());
                            GotoAltAzReceived(new AltAz(alt, az));
                            writer.WriteLine("OK");
                        }
                        catch (Exception e)
                        {
                            writer.WriteLine("ERROR Invalid Alt/Az: " + e.Message);
                            break;
                        }
                    }
                    else if (line == "park")
                    {
                        try
                        {
                            ParkReceived();
                            writer.WriteLine("OK");
                        }
                        catch (Exception e)
                        {
                            writer.WriteLine("ERROR " + e.Message);
                            break;
                        }
                    }
                    else if (line == "setparkhere")
                    {
                        try
                        {
                            SetParkReceived();
                            writer.WriteLine("OK");
                        }
                        catch (Exception e)
                        {
                            writer.WriteLine("ERROR " + e.Message);
                            break;
                        }
                    }
                    else if (line == "tle")
                    {
                        StringBuilder tleText = new StringBuilder();
                        // Exactly three lines are always read and joined, then handed to Satellite
                        // for parsing as one block.
                        for (int lineNum = 0; lineNum < 3; lineNum++)
                        {
                            tleText.AppendLine(reader.ReadLine());
                        }
                        try
                        {
                            Satellite satellite = new Satellite(tleText.ToString());
                            if (TleReceived != null)
                                TleReceived(satellite);
                            writer.WriteLine("OK");
                        }
                        catch (Exception e)
                        {
                            writer.WriteLine("ERROR " + e.Message);
                            break;
                        }
                    }
                    else if (line == "radecpath")
                    {
                        // Read of lines, waiting for "endpath"
                        StringBuilder pathText = new StringBuilder();
                        // Caps the path length. After 9,999 data lines the next line may still be
                        // "endpath". A 10,000th data line makes the check at the loop top fail, so
                        // at most 9,999 path lines are accepted.
                        int lineCount = 0;
                        // Carries an error out of the inner loop, since a break there leaves only
                        // the path loop and not the command loop.
                        bool closeSession = false;

                        while (true)
                        {
                            if (lineCount >= 10000)
                            {
                                writer.WriteLine("ERROR Too many lines");
                                closeSession = true;
                                break;
                            }

                            // If the client disconnects mid-path, ReadLine returns null and
                            // AppendLine adds an empty line. The loop then keeps going until the
                            // line limit is reached.
                            String pathLine = reader.ReadLine();
                            if (pathLine == "endpath")
                            {
                                // Parse the entire path from the text
                                MountPath path;
                                try
                                {
                                    // Every line is interpreted as apparent RA/Dec. Parsing
                                    // happens only once the whole path has arrived, so a bad line
                                    // anywhere rejects the entire path.
                                    path = MountPath.FromText(pathText.ToString(), FENREFEN.Mount.CoordType.RaDecApparent);
                                }
                                catch (Exception e)
                                {
                                    writer.WriteLine("ERROR " + e.Message);
                                    closeSession = true;
                                    break;
                                }

                                // Send it off...
                                if (PathReceived != null)
                                    PathReceived(path, pathText.ToString());
                                // The reply is sent only after the handlers return.
                                writer.WriteLine("OK");
                                break;
                            }
                            else
                            {
                                pathText.AppendLine(pathLine);
                            }

                            lineCount++;
                        }

                        if (closeSession)
                            break;
                    }
                    else if (line == "track")
                    {
                        // Takes no arguments and replies "OK" whether or not anything is
                        // subscribed.
                        if (TrackReceived != null)
                            TrackReceived();
                        writer.WriteLine("OK");
                    }
                    else if (line == "stop")
                    {
                        if (StopReceived != null)
                            StopReceived();
                        writer.WriteLine("OK");
                    }
                    else if (line == "settimeoffset")
                    {
                        // The next line is the offset in seconds. The event is raised only after
                        // it parses.
                        line = reader.ReadLine();
                        double offsetSeconds;
                        try
                        {
                            offsetSeconds = ConvertStringToDouble(line);
                        }
                        catch (Exception e)
                        {
                            writer.WriteLine("ERROR " + e.Message);
                            break;
                        }

                        if (SetTimeOffsetSecondsReceived != null)
                            SetTimeOffsetSecondsReceived(offsetSeconds);
                        writer.WriteLine("OK");
                    }
                    else if (line == "radecoffset")
                    {
                        // Two value lines follow, the RA offset and then the Dec offset. Both are
                        // converted with Angle.FromArcsec below, so the first value is treated as
                        // arcseconds too. A bad first line ends the session before the second line
                        // is read.
                        line = reader.ReadLine();
                        double raOffsetSeconds, decOffsetArcsec;
                        try
                        {
                            raOffsetSeconds = ConvertStringToDouble(line);
                        }
                        catch (Exception e)
                        {
                            writer.WriteLine("ERROR " + e.Message);
                            break;
                        }

                        line = reader.ReadLine();
                        try
                        {
                            decOffsetArcsec = ConvertStringToDouble(line);
                        }
                        catch (Exception e)
                        {
                            writer.WriteLine("ERROR " + e.Message);
                            break;
                        }

                        if (SetRaDecOffsetReceived != null)
                            SetRaDecOffsetReceived(Angle.FromArcsec(raOffsetSeconds), Angle.FromArcsec(decOffsetArcsec));
                        writer.WriteLine("OK");
                    }
                    else if (line == "pulseguide")
                    {
                        // Two integer lines follow: a direction, which must be 0 to 3, then a
                        // duration in milliseconds. Example: "pulseguide", "2", "500" raises the
                        // event with (2, 500). A direction of 4 gets "ERROR invalid direction" and
                        // closes the session.
                        line = reader.ReadLine();
                        int direction;
                        try
                        {
                            direction = Int32.Parse(line);
                        }
                        catch (Exception)
                        {
                            writer.WriteLine("ERROR invalid integer");
                            break;
                        }
                        if (direction < 0 || direction > 3)
                        {
                            writer.WriteLine("ERROR invalid direction");
                            break;
                        }

                        line = reader.ReadLine();
                        int durationMsec;
                        try
                        {
                            durationMsec = Int32.Parse(line);
                        }
                        catch(Exception)
                        {
                            writer.WriteLine("ERROR invalid duration");
                            break;
                        }

                        if (PulseGuideReceived != null)
                            PulseGuideReceived(direction, durationMsec);
                        writer.WriteLine("OK");
                    }
                    else if (line.StartsWith("/"))
                    {
                        // Any thing starting with a slash is passed to the web server.

                        // Create a fake request for the engine to handle
                        var engine = NancyBootstrapperLocator.Bootstrapper.GetEngine();
                        var request = new Nancy.Request("GET", new Nancy.Url("http://localhost" + line));
                        var context = engine.HandleRequest(request);
                        using (MemoryStream mem = new MemoryStream())
                        {
                            // The response body is written into memory and then decoded as ASCII,
                            // so any non-ASCII byte arrives as '?'.
                            context.Response.Contents(mem);
                            mem.Position = 0;
                            String text = Encoding.ASCII.GetString(mem.ToArray());
                            // Sent as a single WriteLine with no "OK" terminator. A body
                            // containing line breaks reaches the client as several lines.
                            writer.WriteLine(text);
                        }
                    }
                    else
                    {
                        // Unknown commands get a reply but leave the session open.
                        writer.WriteLine("UNRECOGNIZED");
                    }
                }

                // Reached only when the loop exits through a break or end of stream.
                client.Close();
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Writes a block framed by "beginstatus" and "endstatus" lines, one key=value pair per
        /// line. Booleans are sent as 1 or 0, and numbers go through the strict formatter. Values
        /// are read from the shared mount manager and settings at the moment of the request, on the
        /// calling session's thread.
        /// </summary>
        private void SendStatus(TextWriter writer)
        {
            Func<Double, String> DoubleToString = StringUtil.FormatDoubleStrict;

            writer.WriteLine("beginstatus");
            writer.WriteLine("mount.ra_apparent_hours=" + DoubleToString(App.MountManager.TeleRaApparent.Hours));
            writer.WriteLine("mount.dec_apparent_degs=" + DoubleToString(App.MountManager.TeleDecApparent.Degs));
            writer.WriteLine("mount.is_slewing=" + (App.MountManager.IsSlewing ? 1 : 0));
            writer.WriteLine("mount.is_tracking=" + (App.MountManager.IsTracking ? 1 : 0));
            writer.WriteLine("mount.latitude=" + DoubleToString(App.Settings.Latitude.Degs));
            writer.WriteLine("mount.longitude=" + DoubleToString(App.Settings.Longitude.Degs));
            writer.WriteLine("mount.elevation_meters=" + DoubleToString(App.Settings.HeightMeters));
            writer.WriteLine("mount.azimuth=" + DoubleToString(App.MountManager.TeleAzimuth.Degs));
            writer.WriteLine("mount.altitude=" + DoubleToString(App.MountManager.TeleAltitude.Degs));
            writer.WriteLine("mount.lst=" + DoubleToString(App.MountManager.LstNow.Hours));
            // Uses the mount type's default string conversion rather than the number formatter.
            writer.WriteLine("mount.geometry=" + App.MountManager.PointXP.MountType);
            writer.WriteLine("mount.field_angle_degs=" + DoubleToString(App.MountManager.FieldAngleAtCurrentPosition.Degs));
            writer.WriteLine("mount.field_angle_rate_degs_per_sec=" + DoubleToString(App.MountManager.FieldAngleRateAtTargetPerSec.Degs));
            writer.WriteLine("endstatus");
        }
    }
}
