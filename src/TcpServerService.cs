/*
 * Runs a TCP listener on the loopback address at the given port and passes each received chunk,
 * decoded as UTF-8, to the caller's action together with the sender's ip:port. The server starts
 * inside the constructor, after the events are wired and the action is stored, so no data can
 * arrive before a handler exists. Replies go through Send, which writes one message and then
 * disconnects that client, so each connection carries a single exchange.
 */
using SuperSimpleTcp;
using System;
using System.Text;

namespace AviatorAutoBet
{
    public class TcpServerService
    {
        private SimpleTcpServer server;
        private Action<string?, string> _action;

        public TcpServerService(int port, Action<string?, string> action)
        {
            server = new SimpleTcpServer($"127.0.0.1:{port}");
            server.Events.ClientConnected += ClientConnected;
            server.Events.ClientDisconnected += ClientDisconnected;
            server.Events.DataReceived += DataReceived;
            _action = action;
            server.Start();
            Console.WriteLine("Server started. Press Enter to exit...");
        }
        public bool IsListening()
        {
            return server.IsListening;
        }
        public void Stop()
        {
            server.Stop();
        }
        private void ClientConnected(object sender, ConnectionEventArgs e)
        {
            Console.WriteLine("Client connected: " + e.IpPort);
        }

        private void ClientDisconnected(object sender, ConnectionEventArgs e)
        {
            Console.WriteLine("Client disconnected: " + e.IpPort);
        }

        public void DataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string data = Encoding.UTF8.GetString(e.Data);
                _action.Invoke(e.IpPort, data);
                Console.WriteLine("Received from " + e.IpPort + ": " + data);
            }
            else
            {
                Send(e.IpPort, "false");
            }
        }
        public void Send(string? ipPort, string replyMsg)
        {
            server.Send(ipPort, replyMsg);
            server.DisconnectClient(ipPort);
        }



    }
}
