/*
 * Runs an auto-betting session from a desktop form. Form1_Load fills the hoster list from the
 * backend, and picking a hoster loads the strategies into the combo box. Start Playing opens a
 * local TCP server on a random port and launches bot_server.exe with the auth token, that port and
 * the hoster id. The process then sends typed JSON messages back: start_up is answered with
 * start_scraping, game_configs with the hoster's selectors, game_data updates the balance and the
 * daily target state, and AviCreateResponse goes through enteringLogic, which returns "Ok" or a
 * bet. After each entry reply the day's rounds are fetched again and appended to a nested panel,
 * and closing the form stops the server, kills the process tree and shows the login page again.
 */
using AviatorAutoBet.ApiClients;
using AviatorAutoBet.Helpers;
using AviatorAutoBet.models;
using AviatorAutoBet.Properties;
using CefSharp;
using CefSharp.WinForms;
using ClosedXML.Excel;
using Newtonsoft.Json;
using RestSharp;
using SuperSimpleTcp;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.InteropServices;


namespace AviatorAutoBet
{
    public partial class Form1 : Form
    {
        ChromiumWebBrowser _webBrowser;
        System.Windows.Forms.Timer _timer;
        protected RestClient _restSharp;
        int LossCounter = 0;
        /// <summary>
        /// Base of the stake: enteringLogic bets InputValue raised to the entry number. It is kept
        /// in step with textBox1 whenever that text parses as a double.
        /// </summary>
        double InputValue = 2;
        /// <summary>
        /// Last previous round seen in an entry message. enteringLogic replaces it only when the
        /// incoming round's id does not match this one.
        /// </summary>
        PreviousRound previousRound = new PreviousRound();
        /// <summary>
        /// Rounds already drawn in the history panel. LoadRounds skips any round whose time is
        /// already here, and GetAviRounds starts its next fetch from the time of the last item.
        /// </summary>
        List<RoundResult> roundHistory = new List<RoundResult>();
        /// <summary>
        /// Hosters fetched on load, kept in the same order as the "name [url]" items in lstHosters.
        /// </summary>
        List<AviClientHoster> aviClientHosters = new List<AviClientHoster>();
        /// <summary>
        /// Null until a list item is picked. Start Playing and the export button check it, but the
        /// TCP handlers and the fetch helpers dereference it directly.
        /// </summary>
        AviClientHoster selectedAviClientHoster;
        /// <summary>
        /// Random port in the range 10000 to 59999, picked on Start Playing and passed to the bot
        /// process so it can connect back.
        /// </summary>
        int localServerPort;

        /// <summary>
        /// Text form of the last balance from game_data. checkBox2 needs it non-empty before the
        /// daily target can be turned on.
        /// </summary>
        string CurrentBalance;
        /// <summary>
        /// Set only by checkBox2_CheckedChanged, and nothing in this form clears it again.
        /// </summary>
        bool DailyTargetEnabled = false;
        /// <summary>
        /// Set by the game_data handler when the profit or loss bound is crossed, and cleared when
        /// the date changes. enteringLogic reads it to stop betting.
        /// </summary>
        bool IsDailyTargetReached = false;
        /// <summary>
        /// Baseline balance for the day: the first balance seen after the target is enabled, or the
        /// first one after midnight.
        /// </summary>
        double? TodayBalanceAt00H00 = null;

        public static Guid aviClientHosterId = Guid.Empty;
        /// <summary>
        /// Passed to the bot process as its first command-line argument, wrapped in quotes.
        /// </summary>
        public static string AuthToken = "";
        /// <summary>
        /// Base address for every backend call. The game_configs reply trims '/' from it before
        /// appending the round path.
        /// </summary>
        public static string BackendUrl = "https://203.0.113.10:802";
        /// <summary>
        /// Only its date matters: when it differs from today, the game_data handler resets the
        /// daily state and the baseline.
        /// </summary>
        DateTime DailyTargetReachedTime = DateTime.Now;
        int DailyTargetPercentage = 30;
        /// <summary>
        /// Reference amount for both bounds: the profit target is this percentage of it, and the
        /// loss bound is the amount itself. checkBox2 overwrites it with the balance at the moment
        /// it is checked.
        /// </summary>
        double BalanceForDailyTargetPercentage = 100;
        /// <summary>
        /// Id of the launched bot process, used on closing to find and kill it.
        /// </summary>
        int PID;
        /// <summary>
        /// Created on the first Start Playing click only, and shared by every message callback.
        /// </summary>
        private TcpServerService tcpServerService;

        RabbitMQTTHelper _rabbitMQTTHelper;
        private LoginPage _loginPage;
        private Process _Process;
        /// <summary>
        /// Decided again for each entry message: read from checkBox1, then forced off if the daily
        /// target is reached.
        /// </summary>
        bool entriesEnabled;
        /// <summary>
        /// Leaves _loginPage unset and does not apply the custom picker formats.
        /// </summary>
        public Form1()
        {
            _rabbitMQTTHelper = new RabbitMQTTHelper();
            InitializeComponent();
        }


        /// <summary>
        /// The login page passed in is shown again from Form1_FormClosing. Both pickers get a full
        /// date-time format with up-down editing so the export range can include times.
        /// </summary>
        public Form1(LoginPage loginPage)
        {
            _loginPage = loginPage;
            _rabbitMQTTHelper = new RabbitMQTTHelper();
            InitializeComponent();
            roundHistory = new List<RoundResult>();
            dtpEndTimeForRounds.Format = DateTimePickerFormat.Custom;
            dtpEndTimeForRounds.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            dtpEndTimeForRounds.ShowUpDown = true;

            dtpStartTimeForRounds.Format = DateTimePickerFormat.Custom;
            dtpStartTimeForRounds.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            dtpStartTimeForRounds.ShowUpDown = true;
        }

        public async void _mqttNetClient_ApplicationMessageReceivedAsync(string rawData)
        {
           
        }

        /// <summary>
        /// Builds the reply for an AviCreateResponse message. It returns "Ok" when there is no
        /// entry, when the entry carries an error text, when auto entry is off, when the daily
        /// target is reached, or when the entry is not valid; otherwise it returns a bet JSON. UI
        /// updates are posted with BeginInvoke and have no effect on the reply.
        /// </summary>
        public async Task<string> enteringLogic(IncomingMessage obj)
        {
            var reply = "Ok";
            var entry = obj.data.entry;
            if (entry is null)
            {
                return reply;
            }
            // An error entry only shows its text in lblErrorResponse and places no bet. Any other
            // entry clears that label.
            if (!string.IsNullOrEmpty(entry?.errorResponse))
            {
                BeginInvoke(new Action(async () =>
                {
                    lblErrorResponse.Text = entry.errorResponse ?? "";
                }));
                return reply;
            }
            else
            {
                BeginInvoke(new Action(async () =>
                {
                    lblErrorResponse.Text = "";
                }));
            }
            // checkBox1 is read on the UI thread before the bet is decided, after the blocks that
            // earlier messages posted there, so checking Auto Entry takes effect on the next entry.
            entriesEnabled = (bool)Invoke(new Func<bool>(() => checkBox1.Checked));
            // The display of the previous round and entry number is posted to the UI thread and
            // may run after the reply has been sent.
            BeginInvoke(new Action(async () =>
            {
                if (entry is not null)
                {
                    label2.Text = entry.previousRound.roundResult.ToString();

                    label3.Text = "Entry Num = " + entry.entryNumber.ToString() + "\nValid = " + entry.isValidEntry.ToString();

                    // Same 2x threshold as the game_data handler uses for the result image.
                    if (entry.previousRound.roundResult < 2)
                    {
                        pictureBox1.Image = Resources.WrongPNGImage;
                    }
                    else
                    {
                        pictureBox1.Image = Resources.CheckImg;
                    }
                    // Also replaces the stored round when the incoming id is null, because the
                    // comparison then is not true.
                    if (!(entry.previousRound?.id?.Equals(previousRound.id) ==true))
                    {
                        previousRound = entry.previousRound;
                    }
                }
            }));
            // Once the daily limit is hit, auto entry is switched off for this message's bet and in
            // the UI as well. The user has to re-check the box to resume.
            if (DailyTargetEnabled && IsDailyTargetReached)
            {
                entriesEnabled = false;
                BeginInvoke(new Action(() =>
                {
                    checkBox1.Checked = entriesEnabled;
                    lblDailTarget.Text = "Daily profit/loss reached, system disabled";
                }));
            }
            // This is the only path that produces a bet. All checks above must pass, and
            // entry.isValidEntry must be true.
            if (entriesEnabled && entry != null && entry.isValidEntry)
            {
                // Stake grows geometrically with the entry number. With InputValue 2, entry 0 bets
                // 1, entry 1 bets 2 and entry 3 bets 8; cashoutValue is passed through unchanged.
                reply = JsonConvert.SerializeObject(new
                {
                    type = "bet",
                    betAmount = Math.Pow(this.InputValue, entry.entryNumber).ToString(),
                    cashoutValue = entry.cashoutValue.ToString()
                });
            }
            return reply;
        }

        private async void _timer_Tick(object sender, EventArgs e)
        {
          
        }

        /// <summary>
        /// GET of all hosters. The result fills the list box and later supplies the selectors sent
        /// in game_configs.
        /// </summary>
        private async Task<List<AviClientHoster>> GetAviClientHostersAsync()
        {
            ApiClientLazy<List<AviClientHoster>> client = new ApiClientLazy<List<AviClientHoster>>(Form1.BackendUrl + "/api/app/avi-client-hoster");
            return await client.SendRequest(HttpMethod.Get);
        }
        /// <summary>
        /// Today's rounds for the selected hoster, from local midnight to the next midnight. The
        /// dates are put into the query with DateTime.ToString().
        /// </summary>
        private async Task<List<RoundResult>> GetAviRoundsAsync()
        {
            var startTimeFilter = DateTime.Now.Date.ToString();
            var end = DateTime.Now.Date.AddDays(1).ToString();
            ApiClientLazy<List<RoundResult>> client = new ApiClientLazy<List<RoundResult>>($"{Form1.BackendUrl}/api/app/avi-round?aviClientHosterId={selectedAviClientHoster.id}&startDate={startTimeFilter}&endDate={end}");
            return await client.SendRequest(HttpMethod.Get);
        }
        /// <summary>
        /// Same request with a caller-given range, used by the incremental refresh and by the
        /// export.
        /// </summary>
        private async Task<List<RoundResult>> GetAviRoundsAsync(DateTime startTime,DateTime endTime)
        {
            ApiClientLazy<List<RoundResult>> client = new ApiClientLazy<List<RoundResult>>($"{Form1.BackendUrl}/api/app/avi-round?aviClientHosterId={selectedAviClientHoster.id}&startDate={startTime}&endDate={endTime}");
            return await client.SendRequest(HttpMethod.Get);
        }
        private async Task<List<Strategy>> GetAviStrategysAsync()
        {
            ApiClientLazy<List<Strategy>> client = new ApiClientLazy<List<Strategy>>(Form1.BackendUrl + "/api/app/strategy");
            return await client.SendRequest(HttpMethod.Get);
        }
        /// <summary>
        /// POSTs the chosen strategy for the selected hoster. Callers ignore the returned object.
        /// </summary>
        private async Task<UserStrategy> SetUserStrategyAsync(UserStrategy obj)
        {
            ApiClientLazy<UserStrategy> client = new ApiClientLazy<UserStrategy>(Form1.BackendUrl + "/api/app/user-strategy");
            return await client.SendRequest(HttpMethod.Post,obj);
        }
        /// <summary>
        /// Text that does not parse, such as "" or "abc", leaves the previous InputValue in place.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (double.TryParse(textBox1.Text, out var inputValue))
            {
                InputValue = inputValue;
            }
        }
        /// <summary>
        /// Writes one line to a per-day file under a Logs folder relative to the working directory,
        /// creating the folder and the file on first use.
        /// </summary>
        private void LogLogs(string textToLog)
        {
            var path = "Logs/" + DateTime.Now.Date.ToString("yyyy_M_dd") + ".txt";
            if (!Directory.Exists("Logs"))
                Directory.CreateDirectory("Logs");
            if (!File.Exists(path))
            {
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.WriteLine(textToLog);
                }
            }
            else
            {
                using (StreamWriter sw = File.AppendText(path))
                {
                    sw.WriteLine(textToLog);
                }
            }
        }

        private async void button1_Click(object sender, EventArgs e)
        {
        }

        private async void button3_Click(object sender, EventArgs e)
        {
        }

        private void button4_Click(object sender, EventArgs e)
        {
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A null or empty result leaves the list empty. Each item's "name [url]" text is parsed
        /// back in lstHosters_SelectedIndexChanged.
        /// </summary>
        private async void Form1_Load(object sender, EventArgs e)
        {
            aviClientHosters = await GetAviClientHostersAsync();
            if (aviClientHosters != null && aviClientHosters.Count > 0)
            {
                foreach (var aviClientHoster in aviClientHosters)
                {
                    lstHosters.Items.Add(aviClientHoster.name+ " [" + aviClientHoster.url+"]");
                }
            }

        }

        private void button1_Click_2(object sender, EventArgs e)
        {
        }

        private void button5_Click(object sender, EventArgs e)
        {

        }

        private void button4_Click_1(object sender, EventArgs e)
        {
        }

        private void label6_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Maps the selected text back to a hoster by the part before the first '[' and trims it.
        /// If two hosters share a name, the first one wins. Any exception, such as the one thrown
        /// when the selection is empty, is swallowed.
        /// </summary>
        private async void lstHosters_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                object selectedHoster =  lstHosters.SelectedItems[0];
                selectedAviClientHoster =
                    aviClientHosters.FirstOrDefault(s =>
                        s.name.Equals(selectedHoster.ToString().Substring(0, selectedHoster.ToString().IndexOf('['))
                            .Trim()));
                lblSelectedHoster.Text = "Selected Hoster : " + selectedAviClientHoster.name;
                // The combo box is cleared and refilled each time the selection changes. It holds
                // Strategy objects, which cbEntryStrategy_SelectedIndexChanged reads back.
                cbEntryStrategy.Items.Clear();
                cbEntryStrategy.Enabled = true;
                var response = await GetAviStrategysAsync();
                if (response is not null && response?.Count > 0)
                {
                    foreach (var item in response)
                    {
                        cbEntryStrategy.Items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Disables the button and the hoster list so the hoster cannot change during a session.
        /// The server setup and the process launch run on the thread pool, and UI changes from
        /// there go through BeginInvoke.
        /// </summary>
        private async void btnStartPlay_Click(object sender, EventArgs e)
        {
            if (selectedAviClientHoster == null)
            {
                MessageBox.Show("Select a hoster first.");
                return;
            }
            btnStartPlay.Enabled = false;
            lstHosters.Enabled = false;
            await Task.Run(async () =>
            {
                localServerPort = new Random().Next(10000, 60000);
                if (tcpServerService == null)
                {
                    // Start the TCP server with an event handler for received messages
                    tcpServerService = new TcpServerService(localServerPort, (ipPort, message) =>
                    {
                        async void OnData()
                        {
                            try
                            {
                                Console.WriteLine($"Received from server: {message}");
                                var obj = JsonConvert.DeserializeObject<IncomingMessage>(message);

                                // Each message type gets a reply on the same connection: start_up
                                // gets start_scraping, game_data gets "Ok", game_configs gets the
                                // selectors, and AviCreateResponse gets the enteringLogic result.
                                if (obj.type == "start_up")
                                {
                          
                                    var sendMessage = JsonConvert.SerializeObject(
                                        new
                                        {
                                            type = "start_scraping"
                                        });
                                    tcpServerService?.Send(ipPort, sendMessage);
                                }
                                else if (obj.type == "game_data")
                                {
                                    // Balance display and daily target checks are posted to the UI
                                    // thread. The "Ok" below is sent right away without waiting
                                    // for them.
                                    BeginInvoke(new Action(() =>
                                    {
                                        label5.Text = $"Total Amount : {obj.current_balance}";
                                        CurrentBalance = obj.current_balance?.ToString();
                                        label2.Text = obj.crash_point.ToString();

                                        if (obj.crash_point < 2)
                                        {
                                            pictureBox1.Image = Resources.WrongPNGImage;
                                        }
                                        else
                                        {
                                            pictureBox1.Image = Resources.CheckImg;
                                        }
                                        // Daily target state is updated only while the target is
                                        // enabled. Until then, game_data only refreshes the
                                        // display.
                                        if (this.DailyTargetEnabled)
                                        {
                                            if (TodayBalanceAt00H00 == null)
                                            {
                                                TodayBalanceAt00H00 = obj.current_balance;
                                            }
                                            // First balance on a new day resets the reached flag
                                            // and becomes the new baseline.
                                            if (this.DailyTargetReachedTime.Date != DateTime.Now.Date)
                                            {
                                                this.DailyTargetReachedTime = DateTime.Now;
                                                this.IsDailyTargetReached = false;
                                                TodayBalanceAt00H00 = obj.current_balance;
                                            }
                                            if (!this.IsDailyTargetReached)
                                            {
                                                // Profit target in currency. With a base balance of
                                                // 200 and 30%, profitTarget = 200 / 100 * 30 = 60. The day
                                                // stops once the balance is more than 60 above the
                                                // baseline.
                                                var profitTarget = BalanceForDailyTargetPercentage / 100 * DailyTargetPercentage;
                                                var difference = obj.current_balance - TodayBalanceAt00H00;

                                                if (difference > profitTarget)
                                                {
                                                    this.DailyTargetReachedTime = DateTime.Now;
                                                    this.IsDailyTargetReached = true;
                                                }
                                                else
                                                {
                                                    // Loss bound: stops once the drop plus 1 exceeds the
                                                    // reference amount. With reference 200 and baseline
                                                    // 500, a balance of 301 gives |-199| + 1 = 200,
                                                    // which does not stop, while 300 gives 201 > 200 and
                                                    // sets the reached flag.
                                                    if (Math.Abs(Convert.ToDecimal(difference)) + 1 > Convert.ToDecimal(BalanceForDailyTargetPercentage))
                                                    {
                                                        this.DailyTargetReachedTime = DateTime.Now;
                                                        this.IsDailyTargetReached = true;
                                                    }
                                                }
                                            }
                                        }
                                    }));

                                    // Send a response back to the Python client
                                    tcpServerService?.Send(ipPort, "Ok");
                                }
                                else if (obj.type == "game_configs")
                                {
                                    // Sends the hoster's selectors, the target site address and
                                    // the backend round endpoint so the bot knows what to read and
                                    // where to post rounds.
                                    var gameConfigs = JsonConvert.SerializeObject(new
                                    {
                                        type = "game_configs",
                                        balance = selectedAviClientHoster.balanceSelector,
                                        amountInputButton1 = selectedAviClientHoster.input1Selector,
                                        betButton2 = selectedAviClientHoster.betButton2Selector,
                                        betButton1 = selectedAviClientHoster.betButton1Selector,
                                        autoBetButton = selectedAviClientHoster.autoButtonSelector,
                                        autoCashoutButton = selectedAviClientHoster.autoCashoutSelector,
                                        cashOutInput1 = selectedAviClientHoster.cashoutInput1Selector,
                                        lastRoundCrash = selectedAviClientHoster.crashSelector,
                                        totalPayout = selectedAviClientHoster.totalAmountPaidOutSelector,
                                        totalBets = selectedAviClientHoster.totalNumberOfBetsAndCashedOutSelector,
                                        topBetsList = selectedAviClientHoster.topBetsListSelector,
                                        targetWebsite = selectedAviClientHoster.url,
                                        backendAddress = $"{Form1.BackendUrl.Trim('/')}/api/app/avi-round"
                                    });
                                    tcpServerService?.Send(ipPort, gameConfigs);
                                }
                                else if (obj.type == "AviCreateResponse")
                                {
                                    // Sends the entry reply first, then refreshes the round
                                    // history without awaiting it.
                                    var response = await enteringLogic(obj);
                                    tcpServerService?.Send(ipPort, response);
                                    Task.Run(GetAviRounds);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The text of any exception, from bad JSON for example, is sent
                                // back to the same client as the reply.
                                tcpServerService?.Send(ipPort, ex.Message);
                            }
                        }
                        OnData();
                    });
                }

                // If the server is not yet listening, waits 2 seconds once and carries on without
                // checking again.
                if (!tcpServerService.IsListening())
                {
                    await Task.Delay(2000);
                }

                // Looks under Program Files first, then Program Files (x86). If neither has the
                // file, Start throws and the catch below only writes to the console.
                string exePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "AviatorBot", "bot_server.exe");

                // Fallback to Program Files (x86) if not found in Program Files
                if (!File.Exists(exePath))
                {
                    exePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "AviatorBot", "bot_server.exe");
                }
                    // Argument order is the quoted token, the port, then the hoster id. Output is
                    // redirected so the handlers below can read it line by line.
                    ProcessStartInfo start = new ProcessStartInfo
                    {
                        FileName = Path.GetFullPath(exePath),
                        Arguments = $"\"{AuthToken}\" {localServerPort} {selectedAviClientHoster.id}",
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true
                    };
                try
                {

                    _Process = new Process { StartInfo = start, EnableRaisingEvents = true };
                    // Newest output goes on top of the log box. Once the text passes 10000
                    // characters, the whole log is cleared.
                    _Process.OutputDataReceived += (s, ev) =>
                    {
                        if (!string.IsNullOrWhiteSpace(ev.Data))
                        {
                            BeginInvoke(new Action(async () =>
                            {
                                Console.WriteLine("[Python STDOUT] " + ev.Data);
                                rtbLogs.Text = "\n" + ev.Data + "\n"+ rtbLogs.Text;
                                rtbLogs.ScrollToCaret();  // auto-scroll
                                if (rtbLogs.TextLength > 10000)
                                {
                                    rtbLogs.Text = "";
                                }
                            }));
                        }
                    };
                    _Process.ErrorDataReceived += (s, ev) =>
                    {
                        if (!string.IsNullOrWhiteSpace(ev.Data))
                        {
                            BeginInvoke(new Action(async () =>
                            {
                                Console.WriteLine("[Python STDERR] " + ev.Data);
                                rtbLogs.Text = "\n"+ev.Data + "\n" + rtbLogs.Text;
                            }));
                        }
                    };
                    // Only records the exit in the log box. The session is not restarted and the
                    // controls stay disabled.
                    _Process.Exited += async (s, ev) =>
                    {
                        BeginInvoke(new Action(async () =>
                        {
                            Console.WriteLine("Python process exited.");
                            rtbLogs.Text = $"\nExited : {ev} {s}\n" + rtbLogs.Text;
                        }));
                    };

                    Console.WriteLine("Launching Python script with JSON config...");
                    _Process.Start();
                    _Process.BeginOutputReadLine();
                    _Process.BeginErrorReadLine();
                    // Shows the chosen port on the button text.
                    BeginInvoke(new Action(() => btnStartPlay.Text += $"[{localServerPort}]"));
                    PID = _Process.Id;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Failed to launch Python script: " + ex.Message);
                }
            });
        }

        private async void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Stops the server if it is listening and kills the bot process tree found by PID. Errors
        /// are ignored so the login page is always shown again.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (tcpServerService != null && tcpServerService.IsListening())
                {
                    tcpServerService.Stop();
                }
                if (_Process != null && !_Process.HasExited)
                {
                    var process = Process.GetProcessById(this.PID);
                    process.Kill(true);
                    process.WaitForExit();
                }
            }
            catch (Exception)
            {
            }
            _loginPage.Show();
        }

        private void label5_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Turns the daily target on only when there is a percentage and a balance from game_data.
        /// Otherwise the box stays checked with the target off. Once on, the box and the percentage
        /// field are disabled, so the target cannot be changed from the form.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(txbPercentage.Text) && !string.IsNullOrEmpty(CurrentBalance) )
                {
                    // A non-numeric percentage throws, and the catch unchecks the box, which leaves
                    // the limit off and the controls editable.
                    var percentage = int.Parse(txbPercentage.Text);

                    this.DailyTargetEnabled = true;
                    this.DailyTargetPercentage = percentage;
                    // The reference amount is the balance at this moment. Parsing uses the current
                    // culture.
                    BalanceForDailyTargetPercentage = Convert.ToDouble(CurrentBalance);
                    checkBox2.Enabled = false;
                    txbPercentage.Enabled = false;
                    lblTargertingText.Text = $"of R{BalanceForDailyTargetPercentage}";
                }
            }
            catch (Exception)
            {
                checkBox2.Checked = false;
            }
        }

        /// <summary>
        /// Log box and round panel sit at the same location, so a double-click shows one and hides
        /// the other and changes the heading to match.
        /// </summary>
        private void Form1_DoubleClick(object sender, EventArgs e)
        {
            this.rtbLogs.Visible = !this.rtbLogs.Visible;
            this.flowRounds.Visible = !this.rtbLogs.Visible;
            if (this.rtbLogs.Visible)
            {
                this.label7.Text = "System logs";
            }
            else
            {
                this.label7.Text = "Day round history";
            }
        }

        /// <summary>
        /// Incremental refresh. With history present, it fetches from the last recorded round's
        /// time to the next midnight; otherwise it fetches all of today. Results are sorted by time
        /// before drawing, and a repeated boundary round is dropped in LoadRounds by its time.
        /// </summary>
        private async Task GetAviRounds()
        {
            if (roundHistory.Count > 0)
            {
                var lastDate = roundHistory.LastOrDefault().time;
                var roundsGot = await GetAviRoundsAsync(lastDate,DateTime.Now.AddDays(1).Date);
                LoadRounds(roundsGot.OrderBy(s=>s.time).ToList() );
            }
            else
            {
                var roundsGot = await GetAviRoundsAsync();
                LoadRounds(roundsGot.OrderBy(s => s.time).ToList());
            }
        }

       FlowLayoutPanel flowLayoutPanelHiden;
        /// <summary>
        /// Draws rounds on the UI thread into a panel created on first use with flowRounds' bounds
        /// and nested inside it. Only rounds whose time is not in roundHistory are added.
        /// </summary>
        private void LoadRounds(List<RoundResult> rounds)
        {
            BeginInvoke(new Action(() =>
            {
                if(flowLayoutPanelHiden == null)
                {
                    this.flowLayoutPanelHiden = new FlowLayoutPanel();
                    this.flowLayoutPanelHiden.Top = this.flowRounds.Top;
                    this.flowLayoutPanelHiden.Left = this.flowRounds.Left;
                    this.flowLayoutPanelHiden.Width = this.flowRounds.Width;
                    this.flowLayoutPanelHiden.Height = this.flowRounds.Height;
                    this.flowLayoutPanelHiden.AutoScroll = false;
                    this.flowLayoutPanelHiden.WrapContents = true;
                    this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    this.flowLayoutPanelHiden.FlowDirection = FlowDirection.LeftToRight;
                }
                if (roundHistory == null)
                {
                    roundHistory = new List<RoundResult>();
                }

                flowRounds.AutoScroll = true;
                flowRounds.FlowDirection = FlowDirection.TopDown;
                flowRounds.WrapContents = true;
                // Height follows the count with integer division: 200 rounds give 30 * 20 = 600
                // px, and 85 rounds give 240 px.
                if (rounds.Count > 78)
                {
                    flowLayoutPanelHiden.Height = 30 * (rounds.Count / 10);
                }
                for (int i = 0; i < rounds.Count; i++)
                {
                    RoundResult? round = rounds[i];
                    var panel = new Panel
                    {
                        Width = 65,
                        Height = 40,
                        BorderStyle = BorderStyle.FixedSingle,
                        Margin = new Padding(1)
                    };

                    var innerLabel = new Label
                    {
                        Text = $"{round.roundResult}x \n{round.time.ToString("HH:mm:ss")}",
                        Dock = DockStyle.Top,
                        TextAlign = ContentAlignment.MiddleCenter,
                        Font = new Font("Segoe UI", 7, FontStyle.Bold),
                        ForeColor = round.roundResult >= 2 ? Color.Green : Color.Black,
                        Margin = new Padding(0) // no extra margin inside
                    };

                    panel.Controls.Add(innerLabel);
                    // Input is in ascending time, and each new tile goes to index 0, so the newest
                    // round ends up first. Past 1000 tiles, the last one, the oldest, is removed.
                    if (!roundHistory.Any(s => s.time == round.time)) 
                    {
                        this.flowLayoutPanelHiden.Controls.Add(panel);
                        this.flowLayoutPanelHiden.Controls.SetChildIndex(panel, 0);

                        if (flowLayoutPanelHiden.Controls.Count > 1000)
                        {
                            flowLayoutPanelHiden.Controls.RemoveAt(flowLayoutPanelHiden.Controls.Count - 1);
                        }
                        roundHistory.Add(round);

                    }
                }
                // Clearing the history also empties the time check, so the next GetAviRounds
                // fetches all of today again.
                if (roundHistory.Count > 4000)
                {
                    roundHistory.Clear();
                }
                // Adds the nested panel to flowRounds only once.
                if (this.flowRounds.Controls.Count == 0)
                {
                    this.flowRounds.Controls.Add(flowLayoutPanelHiden);
                }
            }));
        }
        /// <summary>
        /// Exports the rounds in the picker range to an Excel sheet, one row per round from row 2
        /// under the header row. Nothing is written if the save dialog is cancelled.
        /// </summary>
        private async void button1_Click_3(object sender, EventArgs e)
        {
            if (selectedAviClientHoster == null)
            {
                MessageBox.Show("Select a hoster first.");
                return;
            }
            MessageBox.Show("Fetching data...");
            var rounds = await GetAviRoundsAsync(dtpStartTimeForRounds.Value,dtpEndTimeForRounds.Value);
            if (rounds == null || rounds.Count == 0)
            {
                MessageBox.Show("No round results found.");
                return;
            }

            using var workbook = new XLWorkbook();
            var sheet = workbook.Worksheets.Add("Round Results");

            // Headers
            sheet.Cell(1, 1).Value = "Hoster";
            sheet.Cell(1, 2).Value = "Results";
            sheet.Cell(1, 3).Value = "Time";
            sheet.Cell(1, 4).Value = "Total Cashed Out";
            sheet.Cell(1, 5).Value = "Total Amount Paid Out";
            sheet.Cell(1, 6).Value = "Top Total Amount";
            sheet.Cell(1, 7).Value = "Top Total Win";
            sheet.Cell(1, 8).Value = "Top Total Collected";
            sheet.Cell(1, 9).Value = "Total Bets";

            int row = 2;
            foreach (var round in rounds)
            {
                sheet.Cell(row, 1).Value = selectedAviClientHoster.name;
                sheet.Cell(row, 2).Value = round.roundResult;
                sheet.Cell(row, 3).Value = round.time;
                sheet.Cell(row, 4).Value = round.totalCashedOut;
                sheet.Cell(row, 5).Value = round.totalAmountPaidOut;
                sheet.Cell(row, 6).Value = round.topTotalBet;
                sheet.Cell(row, 7).Value = round.topTotalPayout;
                sheet.Cell(row, 8).Value = round.topCollected;
                sheet.Cell(row, 9).Value = round.totalBets;
                row++;
            }

            sheet.Columns().AdjustToContents();

            // Show save dialog
            using var saveDialog = new SaveFileDialog
            {
                Filter = "Excel Files|*.xlsx",
                FileName = $"aviator_rounds_full_{DateTime.Now:yyyyMMdd_HHmm}.xlsx"
            };


            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                workbook.SaveAs(saveDialog.FileName);
                MessageBox.Show("✅ Export complete.");
            }
        }

        /// <summary>
        /// Each selection change posts the strategy for the current hoster. Items are Strategy
        /// objects, so the cast fails only when nothing is selected.
        /// </summary>
        private async void cbEntryStrategy_SelectedIndexChanged(object sender, EventArgs e)
        {
            var changed = cbEntryStrategy.SelectedItem as Strategy;

            if (changed != null)
            {
                await SetUserStrategyAsync(new UserStrategy()
                {
                    AviClientHosterId = selectedAviClientHoster.id,
                    StrategyId = changed.id

                });
            }
        }

    }
}
