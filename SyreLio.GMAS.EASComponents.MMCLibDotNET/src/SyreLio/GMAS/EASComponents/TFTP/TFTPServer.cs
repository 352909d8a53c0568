/*
 * Serves the controller's TFTP read and write requests. Start binds UDP port 69 and runs Listen on
 * a background thread; Listen parses each RRQ or WRQ, logs a Transfer and hands it to Serve on a
 * thread of its own. Serve runs SendFile or ReceiveFile, which move the file block by block
 * through Exchange, and records the outcome in the Transfer. The listening, serving and status
 * threads share _transfers, and every read of or append to that list takes its lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.TFTP
{
    /// <summary>
    /// The host-side TFTP server (RFC 1350, octet transfers of 512-byte blocks) from which the
    /// controller fetches the files the library downloads, and to which it puts the files it
    /// uploads. It listens on UDP port 69 of the host address, serves the files of its root folder
    /// and logs each transfer for GetTransferStatus.
    /// </summary>
    public class TFTPServer : ITFTP
    {
        /// <summary>
        /// One logged request. Length counts the bytes moved so far. Total is set only by reads, so
        /// for a write it stays 0.
        /// </summary>
        private class Transfer
        {
            public string File, Peer, Type, Status = "Started", Error = string.Empty;
            public long Length, Total;
        }

        /// <summary>
        /// Each of the 5 tries waits up to 3000 ms, so a transfer gives up after about 15 s without
        /// an answer.
        /// </summary>
        private const int Port = 69, BlockSize = 512, TimeoutMs = 3000, Retries = 5;
        private readonly List<Transfer> _transfers = new List<Transfer>();
        private string _root = ".";
        private UdpClient _listener;
        private Thread _thread;

        public void SetRootDir(string path) { _root = path; }

        public void Start(string hostIP)
        {
            _listener = new UdpClient(new IPEndPoint(IPAddress.Parse(hostIP), Port));
            _thread = new Thread(Listen) { IsBackground = true, Name = "TFTP server" };
            _thread.Start();
        }

        /// <summary>
        /// Closing the socket makes the blocked Receive in Listen throw, which ends the listening
        /// thread.
        /// </summary>
        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        public void GetStatus(string name, string ip, out string status, out int persent)
        {
            lock (_transfers)
            {
                // FindLast picks the newest matching entry, so a repeated request reports its
                // latest attempt. With no match, the status is empty and the percentage 0.
                Transfer t = _transfers.FindLast(x => x.File == name && x.Peer == ip);
                status = t?.Status ?? string.Empty;
                persent = t == null ? 0 : Percent(t);
            }
        }

        public void GetTransfersNumber(out int num)
        {
            lock (_transfers) num = _transfers.Count;
        }

        public void GetTransferStatus(int num, out string file, out string peer, out string status, out Int64 percents, out Int64 transferedLength, out string type, out string error)
        {
            lock (_transfers)
            {
                // num is a 0-based index in request order; nothing ever removes entries.
                Transfer t = _transfers[num];
                file = t.File; peer = t.Peer; status = t.Status; percents = Percent(t);
                transferedLength = t.Length; type = t.Type; error = t.Error;
            }
        }

        private static int Percent(Transfer t)
        {
            // For example, 1300 of 2600 bytes gives 50. A write has Total 0, so it shows 0 until
            // Done and 100 after.
            return t.Total <= 0 ? (t.Status == "Done" ? 100 : 0) : (int)(100 * t.Length / t.Total);
        }

        private void Listen()
        {
            try
            {
                while (true)
                {
                    IPEndPoint peer = new IPEndPoint(IPAddress.Any, 0);
                    byte[] req = _listener.Receive(ref peer);
                    // The opcode is the first two bytes, big-endian. Anything but 1 (read) or 2
                    // (write) is dropped, including packets shorter than two bytes.
                    int op = req.Length >= 2 ? (req[0] << 8) | req[1] : 0;
                    if (op != 1 && op != 2)
                        continue;
                    // The request is the file name, NUL, the mode, NUL. Only the name is used, and
                    // the mode is not checked.
                    string[] parts = Encoding.ASCII.GetString(req, 2, req.Length - 2).Split('\0');
                    Transfer t = new Transfer { File = parts[0], Peer = peer.Address.ToString(), Type = op == 1 ? "Read" : "Write" };
                    lock (_transfers) _transfers.Add(t);
                    new Thread(() => Serve(t, op, peer)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { } // the socket is closed by Stop
        }

        /// <summary>
        /// Each transfer runs from its own port, as RFC 1350 asks: a read sends DATA blocks and
        /// waits for their ACKs, a write ACKs the request and each DATA block.
        /// </summary>
        private void Serve(Transfer t, int op, IPEndPoint peer)
        {
            // Leading slashes are trimmed because Path.Combine would otherwise return a rooted
            // name on its own and ignore _root.
            string path = Path.Combine(_root, t.File.TrimStart('/', '\\'));
            // Port 0 takes a free port, which serves as this transfer's own endpoint, on the
            // listener's address.
            using (UdpClient udp = new UdpClient(new IPEndPoint(((IPEndPoint)_listener.Client.LocalEndPoint).Address, 0)))
            {
                udp.Client.ReceiveTimeout = TimeoutMs;
                try
                {
                    if (op == 1)
                        SendFile(udp, peer, path, t);
                    else
                        ReceiveFile(udp, peer, path, t);
                    t.Status = "Done";
                }
                catch (Exception e)
                {
                    // File-not-found and access errors get their TFTP codes; any other exception
                    // goes out as code 0 with its own message.
                    TftpErrorType code = e is FileNotFoundException ? TftpErrorType.FileNotFound : e is UnauthorizedAccessException ? TftpErrorType.AccessViolation : TftpErrorType.NotDefined;
                    t.Error = code == TftpErrorType.NotDefined ? e.Message : TftpErrorEventArgs.TranslateTftpError(code);
                    t.Status = "Failed";
                    byte[] msg = Encoding.ASCII.GetBytes(t.Error);
                    // The ERROR packet holds opcode 5, the code and the message; the array's
                    // zeroed last byte ends the string. A 14-byte message makes 19 bytes.
                    byte[] err = new byte[5 + msg.Length];
                    err[1] = 5; err[3] = (byte)code;
                    msg.CopyTo(err, 4);
                    udp.Send(err, err.Length, peer);
                }
            }
        }

        private static void SendFile(UdpClient udp, IPEndPoint peer, string path, Transfer t)
        {
            byte[] data = File.ReadAllBytes(path);
            t.Total = data.Length;
            for (int block = 1; ; block++)
            {
                // For a 1024-byte file, blocks 1 and 2 carry 512 bytes each, and block 3 carries
                // 0, which marks the end.
                int len = Math.Min(BlockSize, data.Length - (block - 1) * BlockSize);
                byte[] pkt = new byte[4 + len];
                pkt[1] = 3; pkt[2] = (byte)(block >> 8); pkt[3] = (byte)block;
                Array.Copy(data, (block - 1) * BlockSize, pkt, 4, len);
                Exchange(udp, peer, pkt, 4, block);
                t.Length += len;
                if (len < BlockSize)
                    return;
            }
        }

        private static void ReceiveFile(UdpClient udp, IPEndPoint peer, string path, Transfer t)
        {
            using (FileStream fs = File.Create(path))
            {
                // ACK 0 answers the WRQ, and Exchange resends it until DATA block 1 arrives.
                byte[] ack = { 0, 4, 0, 0 };
                for (int block = 1; ; block++)
                {
                    byte[] pkt = Exchange(udp, peer, ack, 3, block);
                    fs.Write(pkt, 4, pkt.Length - 4);
                    t.Length += pkt.Length - 4;
                    ack = new byte[] { 0, 4, (byte)(block >> 8), (byte)block };
                    // A block shorter than 512 bytes ends the file, so its ACK is sent once, with
                    // no reply awaited.
                    if (pkt.Length - 4 < BlockSize)
                    {
                        udp.Send(ack, ack.Length, peer);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a packet until the peer answers with the expected opcode and block number.
        /// </summary>
        private static byte[] Exchange(UdpClient udp, IPEndPoint peer, byte[] pkt, int expectOp, int block)
        {
            for (int i = 0; i < Retries; i++)
            {
                udp.Send(pkt, pkt.Length, peer);
                try
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] r = udp.Receive(ref from);
                    // An ERROR from the peer aborts the transfer with its text. A wrong opcode or
                    // block number, or a receive timeout, uses up one try and the packet is sent
                    // again.
                    if (r.Length >= 4 && r[1] == 5)
                        throw new IOException(Encoding.ASCII.GetString(r, 4, r.Length - 4).TrimEnd('\0'));
                    if (r.Length >= 4 && r[1] == expectOp && ((r[2] << 8) | r[3]) == (block & 0xFFFF))
                        return r;
                }
                catch (SocketException) { }
            }
            throw new TimeoutException("TFTP peer did not answer");
        }
    }
}
