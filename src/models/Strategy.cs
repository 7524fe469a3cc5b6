/*
 * Strategy record; ToString returns name, so string concatenation of a Strategy shows its name, or
 * empty text when name is null.
 */
namespace AviatorAutoBet.models
{
    public class Strategy
    {
        public string id { get; set; }
        public string ownerId { get; set; }
        public string name { get; set; }
        public string queryStr { get; set; }
        public override string ToString()
        {
            return name;
        }
    }
}
