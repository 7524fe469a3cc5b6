namespace AviatorAutoBet
{
    /// <summary>
    /// The start-up settings that newer Windows Forms templates generate, written out for net48.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
