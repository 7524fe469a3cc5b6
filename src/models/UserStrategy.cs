/*
 * Links a user, a strategy and a site through their string ids; with no JSON attributes, keys map
 * by property name.
 */
namespace AviatorAutoBet.models
{
    public class UserStrategy
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string StrategyId { get; set; }
        public string AviClientHosterId { get; set; }
    }
}
