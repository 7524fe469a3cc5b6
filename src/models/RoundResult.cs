/*
 * Round record that uses decimal for the result and the amount paid out, where PreviousRound and
 * Data use double, plus bet and cash-out counts and three optional top-entry strings.
 */
namespace AviatorAutoBet.models
{
    public class RoundResult
    {
        public string id { get; set; }
        public string aviClientHosterId { get; set; }
        public decimal roundResult { get; set; }
        public int totalBets { get; set; }
        public int totalCashedOut { get; set; }
        public decimal totalAmountPaidOut { get; set; }
        public string? topTotalBet { get; set; }
        public string? topTotalPayout { get; set; }
        public string? topCollected { get; set; }
        public DateTime time { get; set; }
    }
}
