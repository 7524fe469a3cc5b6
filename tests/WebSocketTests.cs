/*
 * Tests both WebSocket clients against a websocketd process started for each test. The process
 * echoes every message back and appends it to a temporary log through tee. The constructor returns
 * only once the port accepts TCP connections, and Dispose kills the server after each test.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Sockets;
using System.Net.WebSockets;

namespace AviatorAutoBet.Tests
{
    /// <summary>
    /// Against a real WebSocket server: websocketd runs tee for each connection, so each message comes
    /// back and is also written to a file.
    /// </summary>
    public class WebSocketTests : IDisposable
    {
        /// <summary>
        /// A long message of multi-byte UTF-8 characters, so an echo equal to it shows the text
        /// arrived whole and decoded correctly.
        /// </summary>
        private static readonly string LongMessage = string.Concat(Enumerable.Repeat("żółw ✈ 1.5x → ", 400));
        private readonly int _port = new Random().Next(50000, 60000);
        private readonly string _serverLog = Path.GetTempFileName();
        private readonly Process _server;

        public WebSocketTests()
        {
            _server = Process.Start(new ProcessStartInfo("websocketd", $"--port {_port} --address 127.0.0.1 tee -a {_serverLog}") { UseShellExecute = false, RedirectStandardError = true })!;
            // Polls every 100 ms. The filter lets the 51st failed connect throw, about five
            // seconds in.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", _port).Close();
                    return;
                }
                catch (SocketException) when (tries < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose() => _server.Kill();

        [Fact]
        public async Task AviatorWebSocketClientSendsAndReceivesWholeMessages()
        {
            var client = new AviatorWebSocketClient();
            var received = new BlockingCollection<string>();
            client.OnMessageReceived += received.Add;

            // StartAsync takes only the port, as text.
            await client.StartAsync(_port.ToString());
            await client.SendMessageAsync("hello");
            await client.SendMessageAsync(LongMessage);

            // Echoes are expected in send order, each waited for up to 10 seconds.
            Assert.True(received.TryTake(out var first, 10000));
            Assert.True(received.TryTake(out var second, 10000));
            Assert.Equal(("hello", LongMessage), (first, second));
            await client.StopAsync();
        }

        [Fact]
        public async Task AviatorWebSocketClientThrowsWhenNoServerListens()
        {
            // Port 9 is one where no server is expected to listen.
            await Assert.ThrowsAnyAsync<WebSocketException>(() => new AviatorWebSocketClient().StartAsync("9"));
        }

        [Fact]
        public async Task WebSocketClientSendsAndReceivesWholeMessages()
        {
            var client = new WebSocketClient();
            var received = new BlockingCollection<string>();
            var connected = 0;
            client.Connected += () => connected++;
            client.MessageReceived += received.Add;

            await client.ConnectAsync($"ws://127.0.0.1:{_port}");
            await client.SendAsync(LongMessage);

            // A single ConnectAsync must raise Connected exactly once.
            Assert.Equal(1, connected);
            Assert.True(received.TryTake(out var echo, 10000));
            Assert.Equal(LongMessage, echo);
        }

        [Fact]
        public async Task WebSocketClientRaisesDisconnectedOnce()
        {
            var client = new WebSocketClient();
            var disconnected = 0;
            // Interlocked, since Disconnected may be raised on another thread.
            client.Disconnected += () => Interlocked.Increment(ref disconnected);
            await client.ConnectAsync($"ws://127.0.0.1:{_port}");

            await client.DisconnectAsync();
            // The pause gives a second Disconnected time to arrive before the count is checked.
            await Task.Delay(1000);

            Assert.Equal(1, disconnected);
        }

        [Fact]
        public async Task AMessageSentWhileTheSendSocketIsOpenedAnewReachesTheServer()
        {
            var client = new WebSocketClient();
            await client.ConnectAsync($"ws://127.0.0.1:{_port}");
            await client.SendAsync("first");

            ((ClientWebSocket)Ui.Field(client, "_sendClient")!).Abort();
            // With its private send socket aborted, the client must open it anew for this send.
            // The server's log shows whether the message arrived.
            await client.SendAsync("second");

            Ui.WaitFor(() => File.ReadAllLines(_serverLog).Contains("second"), "the message at the server", 10);
        }
    }
}
