/// <summary>
/// Fixed game data keys.
/// </summary>
public class StaticDBManager
{
    /// <summary>
    /// The dress-up parts: keys of GameData.GetDressupData and prefixes of their image names.
    /// </summary>
    public class WEAR_PARTS_TYPE
    {
        public const string body = "body";
        public const string deco = "deco";
        public const string pants = "pants";
        public const string coat = "coat";
        public const string shoes = "shoes";
    }
}
