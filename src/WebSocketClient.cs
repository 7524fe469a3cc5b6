using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class WebSocketClient
{
    private ClientWebSocket _client;
    private CancellationTokenSource _cts;
    public string _uri;
    private ClientWebSocket _sendClient;

    public event Action Connected;
    public event Action<string> MessageReceived;
    public event Action Disconnected;

    public async Task ConnectAsync(string uri)
    {
        _uri = uri;
        _client = new ClientWebSocket();
        _cts = new CancellationTokenSource();

        await _client.ConnectAsync(new Uri(uri), _cts.Token);
        Connected?.Invoke();

        // Start receive loop in background
        _ = ReceiveLoopAsync();
    }

    // Send message asynchronously
    public async Task SendAsync(string message)
    {
        // The first send goes over the receive socket and then opens a dedicated send socket.
        // Every later send uses only that second socket.
        if (_sendClient == null)
        {
            if (_client?.State == WebSocketState.Open)
            {
                var buffer = Encoding.UTF8.GetBytes(message);
                await _client.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Text, true, _cts.Token);
            }
            _sendClient = new();
            await _sendClient.ConnectAsync(new Uri(_uri), _cts.Token);
            return;
        }
        var bytes = Encoding.UTF8.GetBytes(message);
        try
        {
            // A send socket that is no longer open is opened anew, and the message goes over it.
            if (_sendClient.State != WebSocketState.Open)
            {
                _sendClient.Dispose();
                _sendClient = new();
                await _sendClient.ConnectAsync(new Uri(_uri), _cts.Token);
            }
            await _sendClient.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, _cts.Token);
        }
        catch (Exception)
        {
            // Recovery closes the socket, waits one second, reconnects and sends the failed message
            // again. If CloseAsync throws here, the exception escapes to the caller.
            await _sendClient.CloseAsync(WebSocketCloseStatus.NormalClosure, "Wanna restart", _cts.Token);

            // Wait briefly before reconnect
            await Task.Delay(1000);
            _sendClient.Dispose();
            _sendClient = new();
            await _sendClient.ConnectAsync(new Uri(_uri), _cts.Token);
            await _sendClient.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, _cts.Token);
        }
    }

    private async Task ReceiveLoopAsync()
    {
        var buffer = new byte[1024];
        var message = new MemoryStream();

        try
        {
            // After a Close frame is answered, the state leaves Open, so the loop ends.
            while (_client.State == WebSocketState.Open)
            {
                var result = await _client.ReceiveAsync(new ArraySegment<byte>(buffer), _cts.Token);

                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await _client.CloseAsync(WebSocketCloseStatus.NormalClosure, "Client closing", _cts.Token);
                    Disconnected?.Invoke();
                }
                else
                {
                    // The pieces of a message are gathered until EndOfMessage, so a message longer
                    // than 1024 bytes raises MessageReceived once, whole.
                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        var receivedMessage = Encoding.UTF8.GetString(message.ToArray());
                        message.SetLength(0);
                        MessageReceived?.Invoke(receivedMessage);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Receive loop error: " + ex.Message);
            Disconnected?.Invoke();
        }

    }

    public async Task DisconnectAsync()
    {
        if (_client != null && _client.State == WebSocketState.Open)
        {
            // Only the Close is sent here: the receive loop gets the server's answer, completes the
            // close and raises Disconnected, once. When that answer arrives while the Close is still
            // being sent, Mono's socket is already closed and disposed, and CloseOutputAsync then
            // throws ObjectDisposedException, or an IOException around it, for a close that is done.
            try
            {
                await _client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Disconnect", CancellationToken.None);
            }
            catch (Exception ex) when (ex is ObjectDisposedException || ex.InnerException is ObjectDisposedException)
            {
            }
        }
    }
}
