using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace VelriNor
{
    /// <summary>
    /// Sends a command line to the running VelriNor over its command port (AppTcpServer) and
    /// returns the number that the instance answers, so "VelriNor.exe open" can exit with it.
    /// </summary>
    public static class AppTcpClient
    {
        public const int Port = 12242;

        /// <summary>
        /// Keeps trying to connect for waitMsec, since the instance may just be starting; the
        /// text of the reply goes to the console. -1 when no instance answers.
        /// </summary>
        public static int SendCommand(string command, int waitMsec = 60000)
        {
            DateTime giveUp = DateTime.Now.AddMilliseconds(waitMsec);
            while (true)
            {
                try
                {
                    using (var client = new TcpClient("127.0.0.1", Port))
                    {
                        client.ReceiveTimeout = 30000;
                        NetworkStream stream = client.GetStream();
                        new StreamWriter(stream) { AutoFlush = true }.WriteLine(command);
                        string reply = new StreamReader(stream).ReadLine() ?? "-1 no reply";
                        Console.WriteLine(reply);
                        return int.Parse(reply.Split(' ')[0]);
                    }
                }
                catch (SocketException)
                {
                    if (DateTime.Now > giveUp)
                    {
                        Console.WriteLine("VelriNor does not answer on port " + Port);
                        return -1;
                    }
                    Thread.Sleep(500);
                }
            }
        }
    }

    /// <summary>
    /// The command port of the running window: each connection sends one line, and gets back
    /// one line "number text" from the execute function.
    /// </summary>
    public class AppTcpServer
    {
        private readonly Func<string, string> _execute;
        private TcpListener _listener;

        public AppTcpServer(Func<string, string> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// Listens on this machine only, unless other machines are allowed to connect.
        /// </summary>
        public void Start(bool allowExternalConnections)
        {
            _listener = new TcpListener(allowExternalConnections ? IPAddress.Any : IPAddress.Loopback, AppTcpClient.Port);
            _listener.Start();
            new Thread(AcceptCommands) { IsBackground = true, Name = "AppTcpServer" }.Start(_listener);
        }

        public void Stop()
        {
            if (_listener != null)
                _listener.Stop();
            _listener = null;
        }

        private void AcceptCommands(object listener)
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = ((TcpListener)listener).AcceptTcpClient())
                    {
                        try
                        {
                            NetworkStream stream = client.GetStream();
                            string command = new StreamReader(stream).ReadLine();
                            if (command != null)
                                new StreamWriter(stream) { AutoFlush = true }.WriteLine(_execute(command));
                        }
                        catch (IOException) { }
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }
    }
}
