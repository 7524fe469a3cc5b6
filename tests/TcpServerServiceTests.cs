/*
 * Checks the TCP server on its own: the handler gets each message together with its client and
 * replies through Send.
 */
namespace AviatorAutoBet.Tests
{
    public class TcpServerServiceTests
    {
        [Fact]
        public void AMessageReachesTheHandlerAndItsReplyComesBack()
        {
            // Declared before construction because the handler must call Send on the same
            // instance.
            TcpServerService? server = null;
            var port = new Random().Next(40000, 50000);
            server = new TcpServerService(port, (client, message) => server!.Send(client, "reply to " + message));
            try
            {
                Assert.Equal("reply to hello", Ui.SendAsBot(port, "hello"));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
