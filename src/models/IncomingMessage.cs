/*
 * Message shapes with no JSON attributes, so snake_case and camelCase keys map by property name. A
 * message has a type, an optional crash point and balance, and a Data block that holds one round
 * result with its Entry, which adds a cashout value and an error text.
 */
namespace AviatorAutoBet.models
{
    public class IncomingMessage
    {
        public string? type { get; set; }
        public double? crash_point { get; set; }
        public double? current_balance { get; set; }
        public Data? data { get; set; }
    }

    public class Data
    {
        public string? id { get; set; }
        public string? aviClientHosterId { get; set; }
        public double roundResult { get; set; }
        public DateTime time { get; set; }
        public Entry? entry { get; set; }
    }

    public class Entry
    {
        public string? id { get; set; }
        public Strategy? strategy { get; set; }
        public PreviousRound? previousRound { get; set; }
        public bool isValidEntry { get; set; }
        public int entryNumber { get; set; }
        public double cashoutValue { get; set; }
        public string? errorResponse { get; set; }
    }
}
