/*
 * Contexts a companion reward instance appears in; REWARD is the default.
 */
namespace Astrea
{
    public enum CompanionRewardInstanceType
    {
        REWARD, PREVIEW, NEWCOMPANIONSHOP, COMPANIONUPGRADESHOP
    }
}
