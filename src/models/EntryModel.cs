/*
 * Carries the same fields as Entry in IncomingMessage.cs apart from cashoutValue and
 * errorResponse, and its id is not nullable.
 */
namespace AviatorAutoBet.models
{
    public class EntryModel
    {
        public string id { get; set; }
        public Strategy? strategy { get; set; }
        public PreviousRound? previousRound { get; set; }
        public bool isValidEntry { get; set; }
        public int entryNumber { get; set; }
    }
}
