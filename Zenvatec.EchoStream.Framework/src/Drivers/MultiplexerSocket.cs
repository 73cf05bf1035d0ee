/*
 * Discovers multiplexers on the local network by broadcasting a UDP mux-cfg request for
 * multiplexer info, then collecting matching replies until a time window closes. Each reply is
 * keyed as "address:port", which combines the sender's IP with the TCP port the reply advertises.
 * NetworkSocket's openData can split that form back into host and port.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;

using Zenvatec.EchoStream.Framework.Messages;

namespace Zenvatec.EchoStream.Framework.Drivers
{
    public sealed class MultiplexerSocket : NetworkSocket
    {
        private MultiplexerSocketDefaults defaults;
        public MultiplexerSocket()
        {
            defaults = new MultiplexerSocketDefaults();
        }

        public override List<string> Probe(uint? limit, out Dictionary<string, Message> responses)
        {
            double scanTime = defaults.DefaultResponseTimeout;
            // limit overrides the default window and is used as milliseconds; for example, 2000
            // keeps listening for two seconds.
            if (limit != null) { scanTime = (double)limit; }
            responses = new Dictionary<string, Message>();
            using (Socket listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
            listenSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
            // The socket is non-blocking so the loop can poll Available and keep checking the
            // deadline instead of waiting inside ReceiveFrom.
            listenSocket.Blocking = false;
            Message requestMessage = new Message();
            requestMessage["cmd"] = "mux-cfg";
            requestMessage["cfg_action"] = "rpt-mux-info";
            List<byte> requestMessageBytes = new List<byte>(requestMessage.String);
            Message.UpdateMessageString(requestMessageBytes);
            listenSocket.SendTo(requestMessageBytes.ToArray(), new IPEndPoint(defaults.BroadcastAddress, defaults.MultiplexerCommandPort));

            byte[] buffer;
            IPEndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint everyone = endpoint;
            List<string> deviceHosts = new List<string>();
            DateTime timeLimiter = DateTime.Now;

            while (timeLimiter.AddMilliseconds(scanTime) > DateTime.Now)
            {
                if (listenSocket.Available == 0)
                {
                    Thread.Sleep(defaults.NetworkSleep);
                    continue;
                }
                buffer = new byte[listenSocket.Available];
                // ReceiveFrom fills everyone with the sender's address, which supplies the host
                // part of the key.
                listenSocket.ReceiveFrom(buffer, ref everyone);
                endpoint = (IPEndPoint)everyone;

                List<byte> responseBuffer = new List<byte>(buffer);
                if (Message.CheckMessageString(responseBuffer))
                {
                    Message responseMessage = Message.CreateFromString(responseBuffer.ToArray());
                    // Replies that fail the byte check, fail to parse, or carry some other command
                    // are dropped without notice.
                    if (responseMessage.Status != "parser")
                    {
                        if ((string)responseMessage["cmd"] == "mux-rpt" && (string)responseMessage["rpt_type"] == "rpt-mux-info")
                        {
                            string deviceHost = string.Format("{0}:{1}", endpoint.Address.ToString(), responseMessage.MultiplexerTcpPort);
                            // A host that answers twice is listed twice, while its dictionary
                            // entry keeps only the latest reply.
                            deviceHosts.Add(deviceHost);
                            responses[deviceHost] = responseMessage;
                        }
                    }
                }
            }

            return deviceHosts;
            }
        }
    }
}
