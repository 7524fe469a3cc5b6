// Stand-in for the SuperSimpleTcp library, which no registry here serves: a small working TCP server
// with only the members that TcpServerService calls.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SuperSimpleTcp
{
    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(string ipPort) => IpPort = ipPort;
        public string IpPort { get; }
    }

    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(string ipPort, byte[] data) => (IpPort, Data) = (ipPort, data);
        public string IpPort { get; }
        public byte[] Data { get; }
    }

    public class SimpleTcpServerEvents
    {
        public event EventHandler<ConnectionEventArgs>? ClientConnected;
        public event EventHandler<ConnectionEventArgs>? ClientDisconnected;
        public event EventHandler<DataReceivedEventArgs>? DataReceived;

        internal void OnConnected(object sender, string ipPort) => ClientConnected?.Invoke(sender, new ConnectionEventArgs(ipPort));
        internal void OnDisconnected(object sender, string ipPort) => ClientDisconnected?.Invoke(sender, new ConnectionEventArgs(ipPort));
        internal void OnData(object sender, string ipPort, byte[] data) => DataReceived?.Invoke(sender, new DataReceivedEventArgs(ipPort, data));
    }

    public class SimpleTcpServer
    {
        private readonly TcpListener _listener;
        private readonly ConcurrentDictionary<string, TcpClient> _clients = new ConcurrentDictionary<string, TcpClient>();

        public SimpleTcpServer(string ipPort)
        {
            var colon = ipPort.LastIndexOf(':');
            _listener = new TcpListener(IPAddress.Parse(ipPort.Substring(0, colon)), int.Parse(ipPort.Substring(colon + 1)));
        }

        public SimpleTcpServerEvents Events { get; } = new SimpleTcpServerEvents();

        public bool IsListening { get; private set; }

        public void Start()
        {
            _listener.Start();
            IsListening = true;
            Task.Run(AcceptClientsAsync);
        }

        public void Stop()
        {
            IsListening = false;
            _listener.Stop();
            foreach (var ipPort in _clients.Keys)
            {
                DisconnectClient(ipPort);
            }
        }

        /// <summary>
        /// In this stub a null ipPort or an unknown client makes Send do nothing, whereas
        /// SuperSimpleTcp throws ArgumentNullException for a null or empty ipPort.
        /// </summary>
        public void Send(string? ipPort, string data)
        {
            if (ipPort != null && _clients.TryGetValue(ipPort, out var client))
            {
                var bytes = Encoding.UTF8.GetBytes(data);
                client.GetStream().Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Likewise a null ipPort is ignored here, whereas SuperSimpleTcp throws
        /// ArgumentNullException.
        /// </summary>
        public void DisconnectClient(string? ipPort)
        {
            if (ipPort != null && _clients.TryRemove(ipPort, out var client))
            {
                client.Close();
                Events.OnDisconnected(this, ipPort);
            }
        }

        private async Task AcceptClientsAsync()
        {
            while (IsListening)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var ipPort = client.Client.RemoteEndPoint!.ToString();
                _clients[ipPort] = client;
                Events.OnConnected(this, ipPort);
                _ = Task.Run(() => ReceiveAsync(ipPort, client));
            }
        }

        private async Task ReceiveAsync(string ipPort, TcpClient client)
        {
            var buffer = new byte[65536];
            try
            {
                int read;
                while ((read = await client.GetStream().ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    var data = new byte[read];
                    Array.Copy(buffer, data, read);
                    Events.OnData(this, ipPort, data);
                }
            }
            catch (Exception)
            {
            }
            DisconnectClient(ipPort);
        }
    }
}
