/*
 * Holds the server's bundle list and compares it with bundle versions stored on the device in
 * Unity PlayerPrefs. Each BundleData pairs a version string with a size string.
 * BundleVersionCompare reads the PlayerPrefs entry whose key equals the bundle's field name and
 * reports whether it contains the server version. AllBundleVersionCompare requires that match for
 * eight of the bundles.
 */
using System;
using System.Linq;
using System.Text;

public class BundleData
{
    public string version;
    public string size;
}
public class CGetBundleList : CResponse
{
    public string Platform;
    public DateTime clientVersion;
    public BundleData RaidFile;
    public BundleData DataFile;
    public BundleData ImageFile;
    public BundleData StoryImageFile;
    public BundleData SoundData;
    public BundleData ResourceData;
    public BundleData CharacterData;
    public BundleData SceneBundle;
    public BundleData VoiceSoundData;
    public BundleData PatchResourceData;

    /// <summary>
    /// Returns true only when a PlayerPrefs value exists under bundlename and contains this
    /// response's version for that bundle as a substring; for example, a stored "v1.4" with a
    /// server version "1.4" gives true. Names other than the eight handled here, including
    /// CharacterData and PatchResourceData, give false. Once a stored value exists, the matching
    /// field and its version must be non-null, or the Contains call throws.
    /// </summary>
    public bool BundleVersionCompare(string bundlename)
    {
        bool ret = false;
        string bundleVersion = null;

        if (bundlename == "RaidFile")
        {
            // GetString returns the null default when the key was never saved, and the null check
            // below turns that into false.
            bundleVersion = UnityEngine.PlayerPrefs.GetString(bundlename, null);
            if (bundleVersion != null && bundleVersion.Contains(RaidFile.version))
            {
                ret = true;
            }
        }
        else if (bundlename == "DataFile")
        {
            bundleVersion = UnityEngine.PlayerPrefs.GetString(bundlename, null);
            if (bundleVersion != null && bundleVersion.Contains(DataFile.version))
            {
                ret = true;
            }
        }
        else if (bundlename == "SoundData")
        {
            bundleVersion = UnityEngine.PlayerPrefs.GetString(bundlename, null);
            if (bundleVersion != null && bundleVersion.Contains(SoundData.version))
            {
                ret = true;
            }
        }
        else if (bundlename == "VoiceSoundData")
        {
            bundleVersion = UnityEngine.PlayerPrefs.GetString(bundlename, null);
            if (bundleVersion != null && bundleVersion.Contains(VoiceSoundData.version))
            {
                ret = true;
            }
        }
        else if (bundlename == "ResourceData")
        {
            bundleVersion = UnityEngine.PlayerPrefs.GetString(bundlename, null);
            if (bundleVersion != null && bundleVersion.Contains(ResourceData.version))
            {
                ret = true;
            }
        }
        else if (bundlename == "SceneBundle")
        {
            bundleVersion = UnityEngine.PlayerPrefs.GetString(bundlename, null);
            if (bundleVersion != null && bundleVersion.Contains(SceneBundle.version))
            {
                ret = true;
            }
        }
        else if (bundlename == "ImageFile")
        {
            bundleVersion = UnityEngine.PlayerPrefs.GetString(bundlename, null);
            if (bundleVersion != null && bundleVersion.Contains(ImageFile.version))
            {
                ret = true;
            }
        }
        else if (bundlename == "StoryImageFile")
        {
            bundleVersion = UnityEngine.PlayerPrefs.GetString(bundlename, null);
            if (bundleVersion != null && bundleVersion.Contains(StoryImageFile.version))
            {
                ret = true;
            }
        }
        
        return ret;
    }

    /// <summary>
    /// The checks are chained with &amp;&amp;, so evaluation stops at the first bundle whose stored
    /// version does not match and returns false. CharacterData and PatchResourceData are not part
    /// of this check.
    /// </summary>
    public bool AllBundleVersionCompare()
    {
        if (BundleVersionCompare("RaidFile") && BundleVersionCompare("DataFile") && BundleVersionCompare("ImageFile")
            && BundleVersionCompare("StoryImageFile") && BundleVersionCompare("SoundData")
            && BundleVersionCompare("VoiceSoundData") && BundleVersionCompare("ResourceData") && BundleVersionCompare("SceneBundle"))
        {
            return true;
        }
        return false;
    }
}
