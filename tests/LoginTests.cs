/*
 * End-to-end tests of the login and main windows against the local backend. Each test logs in or
 * fails to, reads controls by name, and closes message boxes in the order they appear. It then
 * checks what the windows show and what the backend stored or exported. The backend's data
 * supplies the hosters, the strategies and the user player1, and the test posts its own rounds.
 */
using System.Net.Http;
using System.Text;
using ClosedXML.Excel;
using Newtonsoft.Json;
using static AviatorAutoBet.Tests.Ui;

namespace AviatorAutoBet.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoggingInOpensTheMainWindowWithTheHosters()
        {
            var (login, main) = LogIn();

            var hosters = Run(() => Find<ListBox>(main, "lstHosters").Items.Cast<object>().Select(item => item.ToString()).ToArray());
            // Two hosters appear in data order, each shown as its name followed by its URL in
            // brackets.
            Assert.Equal(new[] { "SkyBets [http://127.0.0.1:5080/games/aviator]", "JetPlay [http://127.0.0.1:5080/jetplay/crash]" }, hosters);
            Assert.False(Run(() => login.Visible));
        }

        [Theory]
        [InlineData(null, "wrong", "Invalid username or password!")]
        [InlineData("http://127.0.0.1:9", "Secret123!", "Login failed : ")]
        public void AFailedLoginShowsWhyAndEnablesLoginAgain(string? clientDomainUrl, string password, string message)
        {
            Environment.SetEnvironmentVariable("AVIATOR_CLIENT_DOMAIN_URL", clientDomainUrl ?? Backend);
            LoginPage login;
            try
            {
                login = ClickLogin("player1", password);
                Assert.StartsWith(message, CloseMessageBox());
            }
            finally
            {
                // The address is reset in finally, so a failed assertion still leaves later tests
                // with the usual address.
                Environment.SetEnvironmentVariable("AVIATOR_CLIENT_DOMAIN_URL", Backend);
            }
            WaitFor(() => Find<Button>(login, "button1").Enabled, "the Login button");
            Run(login.Dispose);
        }

        [Fact]
        public void ChoosingAHosterListsTheStrategiesAndChoosingOneStoresIt()
        {
            var (_, main) = LogIn();
            SelectHoster(main, 1);

            Assert.Equal("Selected Hoster : JetPlay", Run(() => Find<Label>(main, "lblSelectedHoster").Text));
            var strategies = Run(() => Find<ComboBox>(main, "cbEntryStrategy").Items.Cast<object>().Select(item => item.ToString()).ToArray());
            Assert.Equal(new[] { "After two reds", "After a big win" }, strategies);

            Run(() => Find<ComboBox>(main, "cbEntryStrategy").SelectedIndex = 1);
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + Token());
            // The backend keeps each posted user strategy as it was received, so these PascalCase
            // names and values are the ones the program sent: the chosen strategy's id and the
            // selected hoster's id.
            WaitFor(() => http.GetStringAsync(Backend + "/api/app/user-strategy").Result
                .Contains("\"StrategyId\":\"a1b2c3d4-0002-4000-8000-000000000002\",\"AviClientHosterId\":\"7c9d0e1f-2a3b-4c5d-8e9f-0a1b2c3d4e02\""), "the stored user strategy");
        }

        [Fact]
        public void GetHistoryExportsTheRoundsBetweenStartAndEndTime()
        {
            var time = DateTime.Now.AddMinutes(-30);
            // The round belongs to the first hoster, SkyBets, and is stamped 30 minutes ago, so it
            // falls inside the window set below.
            var round = new { aviClientHosterId = "3f2b8c1e-5d4a-4e7b-9c6f-1a2b3c4d5e01", roundResult = 3.75, totalBets = 120, totalCashedOut = 64, totalAmountPaidOut = 980.5, topTotalBet = "50", topTotalPayout = "400", topCollected = "350", time };
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Add("Authorization", "Bearer " + Token());
                http.PostAsync(Backend + "/api/app/avi-round", new StringContent(JsonConvert.SerializeObject(round), Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            }
            var (_, main) = LogIn();
            SelectHoster(main, 0);
            var path = Path.Combine(Path.GetTempPath(), $"rounds_{Guid.NewGuid():N}.xlsx");

            Post(() =>
            {
                // The window runs one second either side of the round's time. The backend keeps
                // rounds with start <= time <= end, so only this round is exported.
                Find<DateTimePicker>(main, "dtpStartTimeForRounds").Value = time.AddSeconds(-1);
                Find<DateTimePicker>(main, "dtpEndTimeForRounds").Value = time.AddSeconds(1);
                Find<Button>(main, "button1").PerformClick();
            });
            Assert.Equal("Fetching data...", CloseMessageBox());
            SaveFileAs(path);
            Assert.Equal("✅ Export complete.", CloseMessageBox());

            using var workbook = new XLWorkbook(path);
            var sheet = workbook.Worksheet("Round Results");
            Assert.Equal("Hoster,Results,Time,Total Cashed Out,Total Amount Paid Out,Top Total Amount,Top Total Win,Top Total Collected,Total Bets",
                string.Join(",", Enumerable.Range(1, 9).Select(column => sheet.Cell(1, column).GetString())));
            // Column 3, Time, is left out. The other columns follow the round: Results 3.75, then
            // totalCashedOut 64 in column 4 through totalBets 120 in column 9.
            Assert.Equal("SkyBets,3.75,64,980.5,50,400,350,120",
                string.Join(",", new[] { 1, 2, 4, 5, 6, 7, 8, 9 }.Select(column => sheet.Cell(2, column).GetString())));
            Assert.True(sheet.Cell(3, 1).IsEmpty());
        }

        [Fact]
        public void StartAndGetHistoryAskForAHosterFirst()
        {
            var (_, main) = LogIn();

            // Here button1 is Get History. With no hoster chosen, both buttons must refuse with
            // the same message and leave the controls enabled.
            foreach (var button in new[] { "btnStartPlay", "button1" })
            {
                Post(() => Find<Button>(main, button).PerformClick());
                Assert.Equal("Select a hoster first.", CloseMessageBox());
            }
            Assert.True(Run(() => Find<Button>(main, "btnStartPlay").Enabled && Find<ListBox>(main, "lstHosters").Enabled));
        }

        [Fact]
        public void GetHistoryWithoutRoundsSaysSo()
        {
            var (_, main) = LogIn();
            // The second hoster, JetPlay, has no posted rounds, so the fetch ends with the
            // empty-result message after the first box.
            SelectHoster(main, 1);

            Post(() => Find<Button>(main, "button1").PerformClick());
            Assert.Equal("Fetching data...", CloseMessageBox());
            Assert.Equal("No round results found.", CloseMessageBox());
        }
    }
}
