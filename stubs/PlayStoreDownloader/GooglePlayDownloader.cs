// Stand-in for GooglePlayDownloader (Google Play OBB downloader plugin, global namespace); looks for the expansion files on disk, starts no download.
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
    public static bool RunningOnAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    // The obb folder of the external storage; null when there is no Android storage to ask.
    public static string GetExpansionFilePath()
    {
        if (!RunningOnAndroid())
            return null;
        return Path.Combine(Application.persistentDataPath, "obb");
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        return FindOBB(expansionFilePath, "main.");
    }

    public static string GetPatchOBBPath(string expansionFilePath)
    {
        return FindOBB(expansionFilePath, "patch.");
    }

    // The plugin hands this to the Play Store's download service, which does not exist here.
    public static void FetchOBB()
    {
        Debug.Log("GooglePlayDownloader: no Play Store download service here");
    }

    private static string FindOBB(string expansionFilePath, string prefix)
    {
        if (expansionFilePath == null || !Directory.Exists(expansionFilePath))
            return null;
        foreach (var file in Directory.GetFiles(expansionFilePath, prefix + "*.obb"))
            return file;
        return null;
    }
}
