/*
 * Holds the same four fields as the round part of Data, but with non-nullable strings.
 */
namespace AviatorAutoBet.models
{
    public class PreviousRound
    {
        public string id { get; set; }
        public string aviClientHosterId { get; set; }
        public double roundResult { get; set; }
        public DateTime time { get; set; }
    }
}
