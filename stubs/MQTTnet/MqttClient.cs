// Stand-in for MQTTnet, which is served only for net8 and later: a small working MQTT 3.1.1 client
// with only the members that RabbitMQTTHelper calls. It connects with a user name and password,
// subscribes, and hands every PUBLISH that the broker sends to ApplicationMessageReceivedAsync.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Client;
using MQTTnet.Packets;
using MQTTnet.Protocol;

namespace MQTTnet
{
    public class MqttFactory
    {
        public IMqttClient CreateMqttClient() => new MqttClient();
    }

    public class MqttApplicationMessage
    {
        public string Topic { get; set; } = "";
        /// <summary>
        /// Here the payload is a plain byte array, whereas MQTTnet's PayloadSegment is an
        /// ArraySegment&lt;byte&gt;.
        /// </summary>
        public byte[] PayloadSegment { get; set; } = new byte[0];
    }
}

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel
    {
        AtMostOnce = 0,
        AtLeastOnce = 1,
        ExactlyOnce = 2
    }
}

namespace MQTTnet.Packets
{
    public static class MqttPacketType
    {
        public const byte Connect = 0x10, ConnAck = 0x20, Publish = 0x30, PubAck = 0x40, Subscribe = 0x82, SubAck = 0x90;
    }
}

namespace MQTTnet.Client
{
    public class MqttClientOptions
    {
        public string Server { get; set; } = "";
        public int Port { get; set; } = 1883;
        public string? UserName { get; set; }
        public string? Password { get; set; }
        public bool CleanSession { get; set; } = true;
    }

    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions _options = new MqttClientOptions();

        /// <summary>
        /// This stub ignores the addressFamily argument, unlike MQTTnet, which passes it on to the
        /// TCP connection.
        /// </summary>
        public MqttClientOptionsBuilder WithTcpServer(string server, int? port = null, System.Net.Sockets.AddressFamily addressFamily = System.Net.Sockets.AddressFamily.Unspecified)
        {
            _options.Server = server;
            _options.Port = port ?? 1883;
            return this;
        }

        public MqttClientOptionsBuilder WithCredentials(string? userName, string? password)
        {
            _options.UserName = userName;
            _options.Password = password;
            return this;
        }

        public MqttClientOptionsBuilder WithCleanSession(bool value = true)
        {
            _options.CleanSession = value;
            return this;
        }

        public MqttClientOptions Build() => _options;
    }

    public class MqttApplicationMessageReceivedEventArgs : EventArgs
    {
        public MqttApplicationMessageReceivedEventArgs(MqttApplicationMessage applicationMessage) => ApplicationMessage = applicationMessage;
        public MqttApplicationMessage ApplicationMessage { get; }
    }

    public interface IMqttClient
    {
        bool IsConnected { get; }
        event Func<MqttApplicationMessageReceivedEventArgs, Task>? ApplicationMessageReceivedAsync;
        Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default);
        Task SubscribeAsync(string topic, MqttQualityOfServiceLevel qualityOfServiceLevel = MqttQualityOfServiceLevel.AtMostOnce);
    }

    public class MqttClient : IMqttClient
    {
        private TcpClient? _tcpClient;
        private Stream? _stream;
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        private TaskCompletionSource<bool>? _subAck;
        private ushort _packetId;

        public bool IsConnected { get; private set; }

        public event Func<MqttApplicationMessageReceivedEventArgs, Task>? ApplicationMessageReceivedAsync;

        /// <summary>
        /// Here ConnectAsync ignores its cancellationToken and returns a plain Task, whereas
        /// MQTTnet honours the token and returns an MqttClientConnectResult.
        /// </summary>
        public async Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default)
        {
            _tcpClient = new TcpClient();
            await _tcpClient.ConnectAsync(options.Server, options.Port);
            _stream = _tcpClient.GetStream();

            var body = new List<byte>();
            AddString(body, "MQTT");
            body.Add(4); // protocol level 3.1.1
            body.Add((byte)((options.UserName != null ? 0x80 : 0) | (options.Password != null ? 0x40 : 0) | (options.CleanSession ? 0x02 : 0)));
            // The keep-alive period is sent as zero, so no pings are exchanged; MQTTnet's options
            // default to a 15-second keep-alive period.
            body.AddRange(new byte[] { 0, 0 }); // keep alive off
            AddString(body, "aviator-" + Guid.NewGuid().ToString("N").Substring(0, 12));
            if (options.UserName != null) AddString(body, options.UserName);
            if (options.Password != null) AddString(body, options.Password);
            await WritePacketAsync(MqttPacketType.Connect, body);

            var (type, connAck) = await ReadPacketAsync();
            if (type != MqttPacketType.ConnAck || connAck.Length < 2 || connAck[1] != 0)
            {
                _tcpClient.Close();
                throw new IOException("The MQTT broker refused the connection (return code " + (connAck.Length > 1 ? connAck[1] : -1) + ").");
            }
            IsConnected = true;
            _ = Task.Run(ReceiveLoopAsync);
        }

        public async Task SubscribeAsync(string topic, MqttQualityOfServiceLevel qualityOfServiceLevel = MqttQualityOfServiceLevel.AtMostOnce)
        {
            var body = new List<byte>();
            var id = ++_packetId;
            body.Add((byte)(id >> 8));
            body.Add((byte)id);
            AddString(body, topic);
            body.Add((byte)qualityOfServiceLevel);
            _subAck = new TaskCompletionSource<bool>();
            await WritePacketAsync(MqttPacketType.Subscribe, body);
            if (!await _subAck.Task)
            {
                throw new IOException("The MQTT broker refused the subscription to " + topic + ".");
            }
        }

        private async Task ReceiveLoopAsync()
        {
            try
            {
                while (true)
                {
                    var (type, body) = await ReadPacketAsync();
                    if ((type & 0xF0) == MqttPacketType.Publish)
                    {
                        var qos = (type >> 1) & 0x03;
                        var topicLength = (body[0] << 8) | body[1];
                        var offset = 2 + topicLength;
                        if (qos > 0)
                        {
                            await WritePacketAsync(MqttPacketType.PubAck, new List<byte> { body[offset], body[offset + 1] });
                            offset += 2;
                        }
                        var payload = new byte[body.Length - offset];
                        Array.Copy(body, offset, payload, 0, payload.Length);
                        var message = new MqttApplicationMessage { Topic = Encoding.UTF8.GetString(body, 2, topicLength), PayloadSegment = payload };
                        var handler = ApplicationMessageReceivedAsync;
                        if (handler != null)
                        {
                            await handler(new MqttApplicationMessageReceivedEventArgs(message));
                        }
                    }
                    else if (type == MqttPacketType.SubAck)
                    {
                        _subAck?.TrySetResult(body.Length > 2 && body[2] != 0x80);
                    }
                }
            }
            catch (Exception)
            {
                // Here a dropped connection only sets IsConnected to false and fails a pending
                // subscribe, whereas MQTTnet also raises its DisconnectedAsync event, which this
                // client does not have.
                IsConnected = false;
                _subAck?.TrySetResult(false);
                _tcpClient?.Close();
            }
        }

        private static void AddString(List<byte> body, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            body.Add((byte)(bytes.Length >> 8));
            body.Add((byte)bytes.Length);
            body.AddRange(bytes);
        }

        private async Task WritePacketAsync(byte type, List<byte> body)
        {
            var packet = new List<byte> { type };
            var length = body.Count;
            do
            {
                var digit = (byte)(length % 128);
                length /= 128;
                packet.Add(length > 0 ? (byte)(digit | 0x80) : digit);
            } while (length > 0);
            packet.AddRange(body);
            await _writeLock.WaitAsync();
            try
            {
                await _stream!.WriteAsync(packet.ToArray(), 0, packet.Count);
            }
            finally
            {
                _writeLock.Release();
            }
        }

        private async Task<(byte type, byte[] body)> ReadPacketAsync()
        {
            var type = (await ReadExactlyAsync(1))[0];
            int length = 0, multiplier = 1;
            byte digit;
            do
            {
                digit = (await ReadExactlyAsync(1))[0];
                length += (digit & 0x7F) * multiplier;
                multiplier *= 128;
            } while ((digit & 0x80) != 0);
            return (type, await ReadExactlyAsync(length));
        }

        private async Task<byte[]> ReadExactlyAsync(int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = await _stream!.ReadAsync(buffer, read, count - read);
                if (n == 0)
                {
                    throw new EndOfStreamException("The MQTT broker closed the connection.");
                }
            }
            return buffer;
        }
    }
}
