using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class AviatorWebSocketClient
{
    private ClientWebSocket _socket;
    private Uri _serverUri;
    private CancellationTokenSource _cts;
    private Task _receiveLoop;

    // 📢 Event triggered when a message is received
    public event Action<string> OnMessageReceived;

    // 🔌 Connect to Python WebSocket server
    public async Task StartAsync(string port)
    {
        // The port is put into the URI unchecked, so a non-numeric value makes the Uri constructor
        // throw before the try block.
        _serverUri = new Uri($"ws://localhost:{port}");
        _socket = new ClientWebSocket();
        _cts = new CancellationTokenSource();

        try
        {
            await _socket.ConnectAsync(_serverUri, _cts.Token);
            Console.WriteLine("✅ Connected to Python bot");

            // The loop starts only after a successful connect. A failed connect is logged and
            // thrown on to the caller.
            _receiveLoop = Task.Run(() => ReceiveMessagesAsync());
        }
        catch (Exception ex)
        {
            Console.WriteLine($"❌ WebSocket connection error: {ex.Message}");
            throw;
        }
    }
    public async Task StopAsync()
    {
        try
        {
            // The close handshake runs before cancellation and uses CancellationToken.None, so
            // cancelling the token does not cut it short.
            if (_socket?.State == WebSocketState.Open)
            {
                Console.WriteLine("🛑 Stopping WebSocket client...");
                await _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Client closing", CancellationToken.None);
            }

            _cts?.Cancel();
            _socket?.Dispose();
            _cts?.Dispose();
        }
        catch (Exception ex)
        {
            Console.WriteLine($"⚠️ Error during shutdown: {ex.Message}");
        }
    }
    /// <summary>
    /// Sends a string message through the WebSocket to the Python engine.
    /// </summary>
    public async Task SendMessageAsync(string message)
    {
        // When the socket is not open, the message is dropped without any error.
        if (_socket?.State == WebSocketState.Open)
        {
            var bytes = Encoding.UTF8.GetBytes(message);
            await _socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, _cts.Token);
        }
    }

    // 👂 Continuously listens for messages from Python side
    // 📬 Central receive loop to handle incoming messages
    private async Task ReceiveMessagesAsync()
    {
        var buffer = new byte[4096]; // Increase buffer for larger messages
        var message = new MemoryStream();

        try
        {
            while (_socket?.State == WebSocketState.Open && !_cts.Token.IsCancellationRequested)
            {
                // The pieces of a message are gathered until EndOfMessage and decoded once, so a
                // message longer than 4096 bytes reaches OnMessageReceived whole.
                var result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), _cts.Token);

                if (result.MessageType == WebSocketMessageType.Close)
                {
                    Console.WriteLine("❌ WebSocket closed by server.");
                    await _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", _cts.Token);
                    break;
                }

                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage)
                {
                    continue;
                }
                var msg = Encoding.UTF8.GetString(message.ToArray());
                message.SetLength(0);
                Console.WriteLine($"📨 Received: {msg}");

                // NO conversion here — raw JSON string passed directly
                OnMessageReceived?.Invoke(msg);
            }
        }
        catch (OperationCanceledException)
        {
            Console.WriteLine("🔕 Receive loop cancelled.");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"⚠️ Receive error: {ex.Message}");
        }
    }
}
