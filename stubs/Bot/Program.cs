// Stand-in for the bot, a host program that drives a browser on the game's site and can't be had
// here. Form1 starts it as AviatorBot/bot_server.exe with the token, the local TCP port and the
// hoster id. It sends the lines of a message file (AVIATOR_BOT_MESSAGES, else messages.jsonl
// beside it), one TCP connection a line, AVIATOR_BOT_PAUSE_MS apart (1000 if unset), and prints each message's type and the reply. Like the
// bot, it takes backendAddress from the reply to game_configs and posts the round of each
// AviCreateResponse there, stamped with the current time and the hoster id, before sending it.
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

var (token, port, hosterId) = (args[0], int.Parse(args[1]), args[2]);
var path = Environment.GetEnvironmentVariable("AVIATOR_BOT_MESSAGES") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "messages.jsonl");
var http = new HttpClient();
http.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
var pause = int.Parse(Environment.GetEnvironmentVariable("AVIATOR_BOT_PAUSE_MS") ?? "1000");
string? backendAddress = null;

foreach (var line in File.ReadAllLines(path).Where(l => l.Trim().Length > 0))
{
    JObject? message = null;
    try
    {
        message = JObject.Parse(line);
    }
    catch (JsonException)
    {
    }
    var type = (string?)message?["type"] ?? "not JSON";
    if (type == "AviCreateResponse" && backendAddress != null && message?["data"] is JObject data)
    {
        var round = (JObject)data.DeepClone();
        round.Remove("entry");
        round["time"] = DateTime.Now;
        round["aviClientHosterId"] = hosterId;
        var posted = await http.PostAsync(backendAddress, new StringContent(round.ToString(), Encoding.UTF8, "application/json"));
        Console.WriteLine($"round {round["roundResult"]} posted: {(int)posted.StatusCode}");
    }

    string reply;
    using (var client = new TcpClient())
    {
        await client.ConnectAsync("127.0.0.1", port);
        var stream = client.GetStream();
        var bytes = Encoding.UTF8.GetBytes(line);
        await stream.WriteAsync(bytes, 0, bytes.Length);
        var received = new MemoryStream();
        await stream.CopyToAsync(received);
        reply = Encoding.UTF8.GetString(received.ToArray());
    }
    Console.WriteLine($"{type}: {reply}");
    if (type == "game_configs")
    {
        backendAddress = (string?)JObject.Parse(reply)["backendAddress"];
    }
    Thread.Sleep(pause);
}

Thread.Sleep(Timeout.Infinite);
