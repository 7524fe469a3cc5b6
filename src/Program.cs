namespace AviatorAutoBet
{
    internal static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Exceptions escaping startup or the message loop end the process without any message.
            try
            {
                ApplicationConfiguration.Initialize();
                Application.Run(new LoginPage());
            }
            catch (Exception ex)
            {
            }

        }
    }
}
