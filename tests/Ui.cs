using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using AviatorAutoBet;
using Newtonsoft.Json.Linq;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AviatorAutoBet.Tests
{
    /// <summary>
    /// One Windows Forms thread for all the tests, with its message loop, and the program's windows
    /// reached through it. The backend stand-in is at AVIATOR_CLIENT_DOMAIN_URL, as .ci/run starts it.
    /// </summary>
    public static class Ui
    {
        public static readonly string Backend = Environment.GetEnvironmentVariable("AVIATOR_CLIENT_DOMAIN_URL") ?? "http://127.0.0.1:5080";
        private static readonly Control Marshal;

        static Ui()
        {
            Environment.SetEnvironmentVariable("AVIATOR_CLIENT_DOMAIN_URL", Backend);
            Control? control = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            Marshal = control!;
        }

        public static T Run<T>(Func<T> func) => (T)Marshal.Invoke(func);

        public static void Run(Action action) => Marshal.Invoke(action);

        /// <summary>Runs an action that shows a modal dialog, without waiting for it.</summary>
        public static void Post(Action action) => Marshal.BeginInvoke(action);

        public static void WaitFor(Func<bool> condition, string what, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!Run(condition))
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("Waited in vain for " + what);
                }
                Thread.Sleep(100);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        public static object? Field(object owner, string name) => owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(owner);

        /// <summary>
        /// Shows a LoginPage, fills it in and clicks Login without waiting for the click: a lookup that
        /// fails at once shows its message box before the click returns.
        /// </summary>
        public static LoginPage ClickLogin(string userName, string password)
        {
            var page = Run(() =>
            {
                var shown = new LoginPage();
                shown.Show();
                Find<TextBox>(shown, "textBox1").Text = userName;
                Find<TextBox>(shown, "textBox2").Text = password;
                return shown;
            });
            Post(() => Find<Button>(page, "button1").PerformClick());
            return page;
        }

        /// <summary>Logs in through a shown LoginPage and answers the main window that it opens.</summary>
        public static (LoginPage, Form1) LogIn()
        {
            Run(() => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Dispose()));
            var login = ClickLogin("player1", "Secret123!");
            WaitFor(() => Application.OpenForms.OfType<Form1>().Any(), "the main window");
            var main = Run(() => Application.OpenForms.OfType<Form1>().Single());
            WaitFor(() => Find<ListBox>(main, "lstHosters").Items.Count > 0, "the hoster list");
            return (login, main);
        }

        /// <summary>Selects a hoster by its index in the list and waits for its strategies.</summary>
        public static void SelectHoster(Form1 main, int index)
        {
            Run(() => Find<ListBox>(main, "lstHosters").SelectedIndex = index);
            WaitFor(() => Find<ComboBox>(main, "cbEntryStrategy").Items.Count > 0, "the strategies");
        }

        /// <summary>
        /// Answers the text of the next message box once it shows, and closes it. Mono's message box
        /// is a form of the program that keeps its text in msgbox_text.
        /// </summary>
        public static string CloseMessageBox()
        {
            Form? box = null;
            WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) != null, "a message box");
            return Run(() =>
            {
                var text = (string)Field(box!, "msgbox_text")!;
                box!.Close();
                return text;
            });
        }

        /// <summary>
        /// Saves through the next save dialog under the path given. Mono's dialog is a form of the
        /// program with a file name box and a Save button.
        /// </summary>
        public static void SaveFileAs(string path)
        {
            IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(child => All(child).Prepend(child));
            Form? dialog = null;
            WaitFor(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => All(f).Any(c => c is Button && c.Text == "Save"))) != null, "the save dialog");
            Run(() =>
            {
                All(dialog!).OfType<ComboBox>().Single(c => c.Text.EndsWith(".xlsx")).Text = path;
                All(dialog!).OfType<Button>().Single(c => c.Text == "Save").PerformClick();
            });
        }

        /// <summary>A token of the backend stand-in, as LoginPage gets it.</summary>
        public static string Token()
        {
            using var http = new HttpClient();
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["client_id"] = "Aviator_App", ["scope"] = "Aviator",
                ["username"] = "player1", ["password"] = "Secret123!"
            });
            var reply = http.PostAsync(Backend + "/connect/token", form).Result.Content.ReadAsStringAsync().Result;
            return (string)JObject.Parse(reply)["access_token"]!;
        }

        /// <summary>Sends one message to the local TCP server as the bot does, and answers the reply.</summary>
        public static string SendAsBot(int port, string message)
        {
            using var client = new TcpClient("127.0.0.1", port);
            var bytes = Encoding.UTF8.GetBytes(message);
            client.GetStream().Write(bytes, 0, bytes.Length);
            var reply = new MemoryStream();
            client.GetStream().CopyTo(reply);
            return Encoding.UTF8.GetString(reply.ToArray());
        }
    }
}
