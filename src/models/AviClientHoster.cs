/*
 * Plain property bag with no JSON attributes, so a serializer maps it by property name. Besides
 * id, name and url it holds thirteen selector strings: a balance entry, an input, bet button and
 * cashout input for each of two numbered slots, two auto entries, a crash entry and three
 * round-statistics entries.
 */
namespace AviatorAutoBet.models
{
    public class AviClientHoster
    {
        public string id { get; set; }
        public string name { get; set; }
        public string url { get; set; }
        public string balanceSelector { get; set; }
        public string input1Selector { get; set; }
        public string betButton1Selector { get; set; }
        public string cashoutInput1Selector { get; set; }
        public string input2Selector { get; set; }
        public string betButton2Selector { get; set; }
        public string cashoutInput2Selector { get; set; }
        public string autoButtonSelector { get; set; }
        public string autoCashoutSelector { get; set; }
        public string crashSelector { get; set; }
        public string totalNumberOfBetsAndCashedOutSelector { get; set; }
        public string totalAmountPaidOutSelector { get; set; }
        public string topBetsListSelector { get; set; }
    }
}
