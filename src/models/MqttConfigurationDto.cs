/*
 * Carries an MQTT broker's host, port, user name and password as plain settable properties.
 */
namespace AviatorAutoBet.models
{
    public class MqttConfigurationDto
    {
        public string TcpServer { get; set; }
        public int PortNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
