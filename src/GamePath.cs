/// <summary>
/// Folders of the game's images under StreamingAssets.
/// </summary>
public class GamePath
{
    /// <summary>
    /// The dress-up images: body, legs, shoes, coat pieces and decorations.
    /// </summary>
    public static string COLORED_DECOR_PATH = "game/Stage2/";
}
