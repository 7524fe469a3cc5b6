/*
 * Exercises RabbitMQTTHelper against a live broker. Its settings come from the backend's
 * mqtt-configurations endpoint or from a local HttpListener that serves them, and messages go out
 * through the mosquitto_pub tool. Each test checks what ConnectMqttServer returns and what
 * IsConnected reports. The helper finds the backend and token through Form1's static BackendUrl
 * and AuthToken, so each test sets BackendUrl before creating it.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text;
using AviatorAutoBet.Helpers;
using Newtonsoft.Json.Linq;

namespace AviatorAutoBet.Tests
{
    /// <summary>Against the backend stand-in and the mosquitto broker that its data file names.</summary>
    public class MqttTests
    {
        /// <summary>The broker settings that the backend stand-in gives out, as RabbitMQTTHelper gets them.</summary>
        private static async Task<JObject> BrokerSettings()
        {
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + Form1.AuthToken);
            return JObject.Parse(await http.GetStringAsync(Ui.Backend + "/api/app/user-strategy/mqtt-configurations"));
        }

        [Fact]
        public async Task TheFeedHandsOnEachMessageInOrder()
        {
            Form1.BackendUrl = Ui.Backend;
            Form1.AuthToken = Ui.Token();
            var helper = new RabbitMQTTHelper();
            var received = new BlockingCollection<string>();

            Assert.True(await helper.ConnectMqttServer(received.Add));
            Assert.True(helper.IsConnected());

            var broker = await BrokerSettings();
            // The helper hands each message on in a task of its own, so the next one is published
            // once the last has arrived.
            var arrived = new List<string>();
            foreach (var message in new[] { "first signal", "second signal" })
            {
                // The message is sent at QoS 1 on topic GalneDorAvi. It is quoted so its space
                // stays inside one argument, and an exit code of 0 means the tool finished without
                // error.
                var publish = Process.Start(new ProcessStartInfo("mosquitto_pub",
                    $"-h {broker["tcpServer"]} -p {broker["portNumber"]} -u {broker["userName"]} -P {broker["password"]} -q 1 -t GalneDorAvi -m \"{message}\"") { UseShellExecute = false })!;
                publish.WaitForExit();
                Assert.Equal(0, publish.ExitCode);
                // The test waits up to 10 seconds per message, so a lost message fails the test
                // rather than hanging it.
                Assert.True(received.TryTake(out var text, 10000));
                arrived.Add(text);
            }
            Assert.Equal(new[] { "first signal", "second signal" }, arrived);
        }

        [Fact]
        public async Task AfterAFailedConnectTheNextCallConnects()
        {
            Form1.AuthToken = Ui.Token();
            var broker = await BrokerSettings();
            var password = (string)broker["password"]!;
            // The listener answers every request with this same JObject, serialized anew each
            // time, so restoring the password below changes the next answer without restarting
            // anything.
            broker["password"] = "wrong";
            // The port is a random one from 40000 to 49999, because Next's upper bound is
            // exclusive.
            var port = new Random().Next(40000, 50000);
            var backend = new HttpListener();
            backend.Prefixes.Add($"http://127.0.0.1:{port}/");
            backend.Start();
            _ = Task.Run(async () =>
            {
                while (backend.IsListening)
                {
                    var context = await backend.GetContextAsync();
                    var body = Encoding.UTF8.GetBytes(broker.ToString());
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            Form1.BackendUrl = $"http://127.0.0.1:{port}";
            var helper = new RabbitMQTTHelper();

            // The same helper must first report false for the wrong password and then connect once
            // the settings are right again.
            Assert.False(await helper.ConnectMqttServer(message => { }));
            broker["password"] = password;
            Assert.True(await helper.ConnectMqttServer(message => { }));
            Assert.True(helper.IsConnected());
            backend.Stop();
        }

        [Fact]
        public async Task WithoutABackendItAnswersFalse()
        {
            // The test expects no backend at this address, so the settings request fails and the
            // helper must answer false without connecting.
            Form1.BackendUrl = "http://127.0.0.1:9";
            var helper = new RabbitMQTTHelper();

            Assert.False(await helper.ConnectMqttServer(message => { }));
            Assert.False(helper.IsConnected());
        }
    }
}
