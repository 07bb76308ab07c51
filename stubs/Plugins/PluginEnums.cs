// Stand-in for the ads/billing SDK's enums (Plugin_Ext): the values the game passes and compares.
namespace Plugin_Ext
{
    public enum ADS_EVENTS
    {
        INVOKED_ON_GAME_START
    }

    public enum GOOGLE_ADS_PLACE
    {
        FromOpenState
    }

    public enum AdType
    {
        Interstitial,
        Interstitial_new,
        REWARD_ADS
    }

    public enum SkuType
    {
        INAPP
    }
}
