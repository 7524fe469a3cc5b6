namespace AviatorAutoBet.Properties
{
    /// <summary>
    /// The program's images, embedded from Properties/*.png. Both are blank placeholders: a green
    /// square for a round of 2x and over, a red one for a round below 2x.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap CheckImg => Load("CheckImg");

        internal static Bitmap WrongPNGImage => Load("WrongPNGImage");

        private static Bitmap Load(string name) => new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(name)!);
    }
}
