using System.Diagnostics;
using System.Net.Sockets;
using Newtonsoft.Json;
using static AviatorAutoBet.Tests.Ui;

namespace AviatorAutoBet.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so every test ends with
    /// its main window closed.
    /// </summary>
    public class PlayingTests : IDisposable
    {
        /// <summary>Closes the main window, which ends the bot that it started.</summary>
        public void Dispose() => Run(() => Application.OpenForms.OfType<Form1>().ToList().ForEach(main => main.Close()));

        /// <summary>
        /// A create response with a valid entry and cashout 1.8. With Auto Entry checked and an
        /// input price of 3 it is answered with a bet of 9 at 1.8; otherwise it gets Ok. Tests flip
        /// isValidEntry in it to get the no-bet case.
        /// </summary>
        private const string ValidEntry = "{\"type\":\"AviCreateResponse\",\"data\":{\"roundResult\":1.5,\"entry\":{\"id\":\"e\",\"isValidEntry\":true,\"entryNumber\":2,\"cashoutValue\":1.8,\"previousRound\":{\"id\":\"r\",\"roundResult\":1.5}}}}";

        /// <summary>
        /// Logs in, chooses SkyBets, checks Auto Entry and starts playing with the bot stand-in sending
        /// the lines given; answers the main window, the login window and the local TCP port.
        /// </summary>
        private static (Form1, LoginPage, int) StartPlaying(params string[] botMessages)
        {
            var messages = Path.GetTempFileName();
            File.WriteAllLines(messages, botMessages);
            Environment.SetEnvironmentVariable("AVIATOR_BOT_MESSAGES", messages);
            Environment.SetEnvironmentVariable("AVIATOR_BOT_PAUSE_MS", "0");
            // Sets the working directory to the test output folder, so relative paths used by the
            // program resolve there.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var (login, main) = LogIn();
            // Index 0 is the first hoster in the list, the one the summary calls SkyBets.
            SelectHoster(main, 0);
            Run(() =>
            {
                // checkBox1 is the Auto Entry box that the tests toggle.
                Find<CheckBox>(main, "checkBox1").Checked = true;
                Find<Button>(main, "btnStartPlay").PerformClick();
            });
            // The start button's text ends with ']' once the bot has started, so later steps run
            // against a started bot.
            WaitFor(() => Find<Button>(main, "btnStartPlay").Text.EndsWith("]"), "the bot's start");
            // localServerPort is private and read by reflection. It is the port that SendAsBot
            // connects to.
            return (main, login, (int)Field(main, "localServerPort")!);
        }

        /// <summary>
        /// A game_data message with a fixed crash point of 1.5. The window shows its balance as
        /// "Total Amount : &lt;balance&gt;".
        /// </summary>
        private static string GameData(double balance) => $"{{\"type\":\"game_data\",\"crash_point\":1.5,\"current_balance\":{balance}}}";

        [Fact]
        public void TheBotsMessagesAreAnsweredAndTheDaysRoundsShown()
        {
            // Replays the recorded message file. The wait on the "not JSON: " log entry marks that
            // its last line has been handled.
            var (main, _, _) = StartPlaying(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AviatorBot", "messages.jsonl")));
            WaitFor(() => Find<RichTextBox>(main, "rtbLogs").Text.Contains("not JSON: "), "the bot's last message");

            var logs = Run(() => Find<RichTextBox>(main, "rtbLogs").Text);
            Assert.Contains("start_up: {\"type\":\"start_scraping\"}", logs);
            Assert.Contains("\"targetWebsite\":\"http://127.0.0.1:5080/games/aviator\",\"backendAddress\":\"" + Backend + "/api/app/avi-round\"}", logs);
            Assert.Contains("game_data: Ok", logs);
            Assert.Contains("AviCreateResponse: {\"type\":\"bet\",\"betAmount\":\"4\",\"cashoutValue\":\"1.8\"}", logs);
            Assert.Contains("round 1.12 posted: 200", logs);
            Assert.Contains("AviCreateResponse: Ok", logs);
            Assert.Equal("Total Amount : 990", Run(() => Find<Label>(main, "label5").Text));
            Assert.Equal("The bet button was not found on the page", Run(() => Find<Label>(main, "lblErrorResponse").Text));
            // Each round sits two levels down: flowRounds holds containers whose children are
            // panels, and the round's text is in each panel's first control.
            List<string> Rounds() => Find<FlowLayoutPanel>(main, "flowRounds").Controls.Cast<Control>()
                .SelectMany(inner => inner.Controls.Cast<Control>()).Select(panel => panel.Controls[0].Text).ToList();
            // The round history fills in separately from the log, so it is polled until at least
            // two rounds starting with 1.12x appear.
            WaitFor(() => Rounds().Count(round => round.StartsWith("1.12x")) >= 2, "the day's rounds");
            var rounds = Run(Rounds);
            Assert.StartsWith("1.12x", rounds[0]);
            Assert.Contains(rounds, round => round.StartsWith("2.35x"));
        }

        [Fact]
        public void ABetFollowsAutoEntryInputPriceAndTheEntry()
        {
            var (main, _, port) = StartPlaying();
            // Auto Entry is switched off first, which shows that a valid entry alone is answered
            // Ok with no bet.
            Run(() => Find<CheckBox>(main, "checkBox1").Checked = false);

            Assert.Equal("Ok", SendAsBot(port, ValidEntry));
            Run(() =>
            {
                Find<CheckBox>(main, "checkBox1").Checked = true;
                // textBox1 is the input price. With 3, the valid entry's bet comes back as 9 at
                // the entry's cashout of 1.8.
                Find<TextBox>(main, "textBox1").Text = "3";
            });
            Assert.Equal("{\"type\":\"bet\",\"betAmount\":\"9\",\"cashoutValue\":\"1.8\"}", SendAsBot(port, ValidEntry));
            // An invalid entry and a response with no entry at all are both answered Ok, without a
            // bet.
            Assert.Equal("Ok", SendAsBot(port, ValidEntry.Replace("\"isValidEntry\":true", "\"isValidEntry\":false")));
            Assert.Equal("Ok", SendAsBot(port, "{\"type\":\"AviCreateResponse\",\"data\":{\"roundResult\":1.5}}"));
        }

        [Fact]
        public void ErrorsAreAnsweredWithoutABet()
        {
            var (main, _, port) = StartPlaying();

            // An entry that carries errorResponse is answered Ok even though it is marked valid,
            // and its text shows in red in lblErrorResponse.
            Assert.Equal("Ok", SendAsBot(port, "{\"type\":\"AviCreateResponse\",\"data\":{\"entry\":{\"errorResponse\":\"No balance\",\"isValidEntry\":true}}}"));
            WaitFor(() => Find<Label>(main, "lblErrorResponse").Text == "No balance", "the error in the window");
            Assert.Equal(Color.Red, Run(() => Find<Label>(main, "lblErrorResponse").ForeColor));

            // The expected reply to unparsable input is the message Json.NET's exception gives for
            // the same text.
            var notJson = Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<models.IncomingMessage>("not JSON"));
            Assert.Equal(notJson.Message, SendAsBot(port, "not JSON"));
        }

        /// <summary>
        /// Starting from 1000, balances of 1301 and 0.5 reach the limit while 1300 and 1 do not.
        /// The profit bound therefore lies between 1300 and 1301, and the loss bound between 0.5
        /// and 1.
        /// </summary>
        [Theory]
        [InlineData(1301, true)]
        [InlineData(1300, false)]
        [InlineData(0.5, true)]
        [InlineData(1, false)]
        public void TheDailyLimitStopsBettingPastItsProfitOrLoss(double balance, bool reached)
        {
            var (main, _, port) = StartPlaying();
            // The balance in force when checkBox2 is checked becomes the base of the limit, as "of
            // R1000" shows.
            SendAsBot(port, GameData(1000));
            WaitFor(() => Find<Label>(main, "label5").Text == "Total Amount : 1000", "the balance");
            Run(() => Find<CheckBox>(main, "checkBox2").Checked = true);
            Assert.Equal("of R1000", Run(() => Find<Label>(main, "lblTargertingText").Text));
            // Once the limit is on, both its box and the percentage box are locked.
            Assert.False(Run(() => Find<CheckBox>(main, "checkBox2").Enabled || Find<TextBox>(main, "txbPercentage").Enabled));

            SendAsBot(port, GameData(1000));
            SendAsBot(port, GameData(balance));
            var reply = SendAsBot(port, ValidEntry);

            // Reaching the limit means no bet: the reply is Ok, Auto Entry gets unchecked and
            // lblDailTarget says so. Otherwise a bet comes back and the label stays ".".
            Assert.Equal(reached, reply == "Ok");
            WaitFor(() => Find<CheckBox>(main, "checkBox1").Checked != reached, "auto entry");
            Assert.Equal(reached ? "Daily profit/loss reached, system disabled" : ".", Run(() => Find<Label>(main, "lblDailTarget").Text));
        }

        [Fact]
        public void ADoubleClickSwapsTheLogViewAndTheRoundHistory()
        {
            var (_, main) = LogIn();
            // OnDoubleClick is protected, so it is invoked by reflection to raise the form's
            // DoubleClick.
            var onDoubleClick = typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!;

            Run(() => onDoubleClick.Invoke(main, new object[] { EventArgs.Empty }));
            // Each double click flips which of the two views is visible and changes the heading in
            // label7.
            Assert.Equal((true, false, "System logs"), Run(() => (Find<RichTextBox>(main, "rtbLogs").Visible, Find<FlowLayoutPanel>(main, "flowRounds").Visible, Find<Label>(main, "label7").Text)));
            Run(() => onDoubleClick.Invoke(main, new object[] { EventArgs.Empty }));
            Assert.Equal((false, true, "Day round history"), Run(() => (Find<RichTextBox>(main, "rtbLogs").Visible, Find<FlowLayoutPanel>(main, "flowRounds").Visible, Find<Label>(main, "label7").Text)));
        }

        [Fact]
        public void ClosingTheMainWindowEndsTheBotAndShowsLoginAgain()
        {
            var (main, login, port) = StartPlaying();
            // A Process of its own: waiting on the window's would raise its Exited after the window is gone.
            var bot = Process.GetProcessById(((Process)Field(main, "_Process")!).Id);

            // Closing must end the bot process, show the login page again and stop the local
            // server, so a new connection to its port is refused.
            Run(main.Close);

            Assert.True(bot.WaitForExit(10000));
            Assert.True(Run(() => login.Visible));
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", port));
        }
    }
}
