/*
 * Connects once to an MQTT broker whose host, port and credentials come from the backend,
 * subscribes to one fixed topic and hands each payload, decoded as UTF-8, to a callback from the
 * caller. The client field doubles as a connected-once flag: while it is set, ConnectMqttServer
 * returns true without reconnecting, and on any exception it is cleared so the next call starts
 * over. The configuration request depends on Form1.BackendUrl and Form1.AuthToken having been set
 * at login.
 */
using AviatorAutoBet.ApiClients;
using AviatorAutoBet.models;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Packets;
using MQTTnet.Protocol;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace AviatorAutoBet.Helpers
{
    public class RabbitMQTTHelper
    {
        private IMqttClient? _mqttNetClient;

        public delegate void OnDataRecievedDelegate(string data);

        /// <summary>
        /// Starts as a no-op so invoking it never hits a null delegate; ConnectMqttServer takes its
        /// own callback and does not invoke this one.
        /// </summary>
        public OnDataRecievedDelegate OnDataRecieved;

        public RabbitMQTTHelper()
        {
            OnDataRecieved = data =>
            {
            };
        }
        public bool IsConnected()
        {
            if (_mqttNetClient == null)
            {
                return false;
            }
            return _mqttNetClient.IsConnected;

        }

        public async Task<bool> ConnectMqttServer(Action<string> mqttNetClient_ApplicationMessageReceivedAsync)
        {
            try
            {
                if (_mqttNetClient == null)
                {

                    var apiClientLazy = new ApiClientLazy<MqttConfigurationDto>($"{Form1.BackendUrl}/api/app/user-strategy/mqtt-configurations");
                    var mqttConfiguration = await apiClientLazy.SendRequest(HttpMethod.Get, null);
                    // ApiClientLazy returns null for a failed or unparsable request, so no client
                    // is created and the field stays null for a later retry.
                    if (mqttConfiguration == null)
                    {
                        return false;
                    }
                    var options = new MqttClientOptionsBuilder()
                                    .WithTcpServer(mqttConfiguration.TcpServer, mqttConfiguration.PortNumber, System.Net.Sockets.AddressFamily.Unspecified)
                                    .WithCredentials(mqttConfiguration.UserName, mqttConfiguration.Password)
                                    .WithCleanSession(true)
                                    .Build();

                    _mqttNetClient = new MqttFactory().CreateMqttClient();
                    _mqttNetClient.ApplicationMessageReceivedAsync += arg =>
                    {

                        // The callback runs on a thread-pool task and the handler returns at once,
                        // so the receive loop is not held up and callbacks for separate messages
                        // may run at the same time.
                        Task.Run(() =>
                        {
                            mqttNetClient_ApplicationMessageReceivedAsync(Encoding.UTF8.GetString(arg.ApplicationMessage.PayloadSegment));
                        });
                        return Task.FromResult(true);
                    };

                    await _mqttNetClient.ConnectAsync(options);
                    Console.WriteLine("Connected to the MQTT broker.");

                    await _mqttNetClient.SubscribeAsync("GalneDorAvi", MqttQualityOfServiceLevel.AtLeastOnce);
                    Console.WriteLine("Subscribed to topic: test/topic");
                }

                return true;
            }
            catch (Exception)
            {
                // The next call connects and subscribes anew.
                _mqttNetClient = null;
                return false;
            }
        }

    }
}
