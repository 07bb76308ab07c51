/*
 * Holds the StreamingAssets folder path with a trailing slash.
 */
using UnityEngine;

public class FileUtil
{
    public static string streamingAssetPath = Application.streamingAssetsPath+ "/";
}
