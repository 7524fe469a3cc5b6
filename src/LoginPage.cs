/*
 * Login window that resolves the backend address, trades a username and password for an access
 * token and then opens the main form. The click handler first fills Form1.BackendUrl, from the URL
 * box or, when that is empty, from a client-domain lookup whose base address comes from an
 * environment variable. GetTokensFromApi then makes a password-grant request against that address.
 * The token goes into Form1.AuthToken, which other API clients read, so it is stored before Form1
 * is built; the button stays disabled during a login and is re-enabled on each failure path.
 */
using AviatorAutoBet.models;
using IdentityModel.Client;
using Newtonsoft.Json;
using RestSharp;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;

namespace AviatorAutoBet
{
    public partial class LoginPage : Form
    {
        protected RestClient? _restSharp;

        public LoginPage()
        {
            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {

            button1.Enabled = true;
            base.OnShown(e);
        }

        private async void button1_Click(object sender, EventArgs e)
        {
            try
            {
                button1.Enabled = false;
                // An empty box leaves BackendUrl empty, which sends control into the domain lookup
                // below.
                Form1.BackendUrl = textBox3.Text ?? Form1.BackendUrl;
                if (string.IsNullOrEmpty(Form1.BackendUrl))
                {
                    _restSharp = new RestClient((Environment.GetEnvironmentVariable("AVIATOR_CLIENT_DOMAIN_URL") ?? "http://203.0.113.10:803") + "/api/services/app/ClientDomain/GetClientByDomainName?domainName=@aviaviv2");
                    var restrequest = new RestRequest();
                    var response = await _restSharp.GetAsync<ApiResponse<AviatorAutoBet.models.Client>>(restrequest);
                    if (response.Success)
                    {
                        // Trailing slashes are removed because paths such as /connect/token are
                        // appended with a leading slash, so a stored value ending in a slash would
                        // produce a double slash.
                        Form1.BackendUrl = response.Result.BackendUrl.Trim('/');
                    }
                    else
                    {
                        MessageBox.Show(response.Error.Message);
                        button1.Enabled = true;
                        return;
                    }
                }
                var (userName, userPassword, rememberMe) = (textBox1.Text, textBox2.Text, false);
                try
                {
                    var tokens = await GetTokensFromApi(userName, userPassword);
                    if (tokens != null && tokens.AccessToken != null)
                    {
                        Form1.AuthToken = tokens.AccessToken;
                        button1.Enabled = false;

                        // This form is passed to Form1 and only hidden, not closed, because
                        // Program runs the message loop on it and closing it would end the
                        // application.
                        new Form1(this).Show();
                        Hide();
                    }
                    else
                        button1.Enabled = true;
                }
                catch (Exception oops)
                {
                    MessageBox.Show(oops.Message);
                    button1.Enabled = true;
                }



            }
            catch (Exception ex)
            {
                MessageBox.Show("Login failed : " + ex.Message);
                button1.Enabled = true;
            }

        }


        private async Task<TokenResponse> GetTokensFromApi(string userName, string userPassword)
        {
            var disco = new DiscoveryCache(Form1.BackendUrl ?? "");
            await disco.GetAsync();
            var httpClient = new HttpClient(GetHttpClientHandler());
            var response = await httpClient.RequestPasswordTokenAsync(new PasswordTokenRequest
            {
                Address = Form1.BackendUrl + "/connect/token",
                ClientId = "Aviator_App",
                UserName = userName ?? "",
                Password = userPassword ?? "",
                Scope = "Aviator"
            });
            // Turning an error response into an exception lets the inner catch in button1_Click
            // show the message and re-enable the button.
            if (response.IsError)
            {
                throw response.Exception ?? new Exception(response.ErrorDescription ?? response.Error);
            }
            return response;
        }

        private static HttpClientHandler GetHttpClientHandler()
        {
            return new HttpClientHandler();
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void LoginPage_Load(object sender, EventArgs e)
        {
            // Hiding the URL box leaves its text empty, so each login takes the domain lookup
            // path.
            textBox3.Visible = false;
        }
    }
}
