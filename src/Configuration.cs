/*
 * A lazily created singleton that parses a JSON TextAsset on first access. Each absent key falls
 * back to the field's default, or for URLs to another URL. SetCommonConfigs swaps in the server's
 * settings and fills null sub-objects so readers can dereference them. GetUrl joins relative
 * resource paths onto the info server chosen by ServerType.
 */
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// Client settings read once from Resources/settings.json, plus the common configuration the
/// server hands over (common/getConfiguration), the bundle list and the login bonus list.
/// </summary>
public class Configuration
{
    private static Configuration instance;

    public static Configuration Instance
    {
        get
        {
            if (instance == null)
            {
                // Load runs inside the getter, so the first access anywhere reads the file. The
                // instance is stored before Load, so if parsing throws, later accesses return it
                // with only the fields set before the failure.
                instance = new Configuration();
                instance.Load("settings");
            }
            return instance;
        }
    }

    public string version = "1.0.0";
    public bool EnableAssetBundle = false;
    public CServer.SERVER_TYPE ServerType = CServer.SERVER_TYPE.MAIN;
    public int TargetFrameRate = 30;
    public LocaleCode DefaultLocale = LocaleCode.No;
    public LocaleCode[] AvailableLocales = { LocaleCode.en, LocaleCode.jp };

    public string MainServerURL;
    public string MainServerURLSecure;
    public string MainInfoServerURL;
    public string TestInternalServerURL;
    public string TestExternalServerURL;
    public string QaExternalServerURL;
    public string QaExternalServerURLSecure;
    public string QaExternalInfoServerURL;
    public string QaInternalServerURL;
    public string QaInternalServerURLSecure;
    public string QaInternalInfoServerURL;
    public string BulletinPath = "/web/bulletin";

    /// <summary>Filled by common/getConfiguration; defaults until the reply arrives.</summary>
    public CommonConfiguration CommonConfig = new CommonConfiguration();
    /// <summary>Filled by common/getBundleList.</summary>
    public CGetBundleList BundleList;
    /// <summary>Filled on the title screen from attendance/getLoginBonusList.</summary>
    public CGetLoginBonusListResponse[] getloginbonusList;

    void Load(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            // With no file, every field keeps its initializer value.
            Debug.LogError("Configuration: Resources/" + path + " not found");
            return;
        }
        JsonData json = JsonMapper.ToObject(asset.text);
        version = Text(json, "version", version);
        // For a JSON boolean, LitJson's ToString gives "True", which ToLower turns into "true".
        // Any other text leaves the flag false.
        EnableAssetBundle = Text(json, "EnableAssetBundle", "false").ToLower() == "true";
        // Enum names are matched ignoring case. An unknown name throws ArgumentException, and
        // non-numeric frame-rate text makes int.Parse throw FormatException.
        ServerType = (CServer.SERVER_TYPE)Enum.Parse(typeof(CServer.SERVER_TYPE), Text(json, "ServerType", "MAIN"), true);
        TargetFrameRate = int.Parse(Text(json, "TargetFrameRate", "30"));
        DefaultLocale = (LocaleCode)Enum.Parse(typeof(LocaleCode), Text(json, "DefaultLocale", "No"), true);
        // When present, the list replaces the defaults entirely, and each entry must be a JSON
        // string. An empty array leaves no locales.
        if (Has(json, "AvailableLocales"))
        {
            JsonData list = json["AvailableLocales"];
            AvailableLocales = new LocaleCode[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                AvailableLocales[i] = (LocaleCode)Enum.Parse(typeof(LocaleCode), (string)list[i], true);
            }
        }
        // With only MainServerURL set, every other URL field ends up with its value. Without it,
        // all unset URLs are null.
        MainServerURL = Text(json, "MainServerURL", null);
        MainServerURLSecure = Text(json, "MainServerURLSecure", MainServerURL);
        MainInfoServerURL = Text(json, "MainInfoServerURL", MainServerURL);
        TestInternalServerURL = Text(json, "TestInternalServerURL", MainServerURL);
        TestExternalServerURL = Text(json, "TestExternalServerURL", MainServerURL);
        QaExternalServerURL = Text(json, "QaExternalServerURL", MainServerURL);
        // The fallbacks chain. The secure and info QA URLs default to the QA URL, which itself
        // defaulted to MainServerURL.
        QaExternalServerURLSecure = Text(json, "QaExternalServerURLSecure", QaExternalServerURL);
        QaExternalInfoServerURL = Text(json, "QaExternalInfoServerURL", QaExternalServerURL);
        QaInternalServerURL = Text(json, "QaInternalServerURL", MainServerURL);
        QaInternalServerURLSecure = Text(json, "QaInternalServerURLSecure", QaInternalServerURL);
        QaInternalInfoServerURL = Text(json, "QaInternalInfoServerURL", QaInternalServerURL);
        BulletinPath = Text(json, "BulletinPath", BulletinPath);
    }

    static bool Has(JsonData json, string key)
    {
        // True only for an object that holds the key with a non-null value, so a JSON null also
        // counts as absent.
        return json.IsObject && ((System.Collections.IDictionary)json).Contains(key) && json[key] != null;
    }

    static string Text(JsonData json, string key, string fallback)
    {
        // Numbers and booleans come back as their text, so 30 and "30" both work for
        // TargetFrameRate.
        return Has(json, key) ? json[key].ToString() : fallback;
    }

    /// <summary>
    /// System settings applied once at start: the frame rate the loading bar is timed by.
    /// </summary>
    public void InitSystemConfigurations()
    {
        Application.targetFrameRate = TargetFrameRate;
    }

    public void SetCommonConfigs(CommonConfiguration config)
    {
        // A null reply keeps the previous configuration. Null sub-objects are filled in so callers
        // never meet a null gameServerUrl, raidMode or banner list.
        if (config == null)
        {
            return;
        }
        if (config.gameServerUrl == null) config.gameServerUrl = new CommonConfiguration.GameServerUrl();
        if (config.raidMode == null) config.raidMode = new CommonConfiguration.RaidMode();
        if (config.mainLobbyBannerPaths == null) config.mainLobbyBannerPaths = new CommonConfiguration.BannerPath[0];
        CommonConfig = config;
    }

    string InfoServerURL
    {
        get
        {
            // Only the two QA types have their own info server. Every other type, including the
            // test types, uses MainInfoServerURL.
            switch (ServerType)
            {
                case CServer.SERVER_TYPE.QAEXTERNAL: return QaExternalInfoServerURL;
                case CServer.SERVER_TYPE.QAINTERNAL: return QaInternalInfoServerURL;
                default: return MainInfoServerURL;
            }
        }
    }

    /// <summary>
    /// The full URL of a server resource (banner images, pages); absolute URLs pass unchanged.
    /// </summary>
    public string GetUrl(string path)
    {
        // Null, empty and absolute paths are returned unchanged.
        if (string.IsNullOrEmpty(path) || path.StartsWith("http://") || path.StartsWith("https://"))
        {
            return path;
        }
        // Trimming keeps exactly one slash at the join: a base ending in "/" plus "/img/a.png"
        // gives base + "img/a.png". A null info URL throws NullReferenceException here.
        return InfoServerURL.TrimEnd('/') + "/" + path.TrimStart('/');
    }

    /// <summary>The bulletin page; the bulletinId goes along as a query parameter.</summary>
    public string GetBulletinUrl()
    {
        return GetUrl(BulletinPath);
    }

    /// <summary>
    /// Settings that come from the server (common/getConfiguration), mapped by JsonMapper.
    /// </summary>
    public class CommonConfiguration
    {
        public GameServerUrl gameServerUrl = new GameServerUrl();
        public int defaultTimeGachaIntervalInMinutes = 60;
        public int limitCharacterInventoryCount = 300;
        public int limitAccessoryInventoryCount = 300;
        public BannerPath[] mainLobbyBannerPaths = new BannerPath[0];
        public string mainLobbyFloatingNotice = string.Empty;
        public string normalGachaBannerPath;
        public string rareGachaBannerPath;
        public string timeGachaBannerPath;
        public string shopBannerPath;
        public string raidbossImagePath;
        public string raidbossPageBulletinId;
        public RaidMode raidMode = new RaidMode();
        public string privacyPolicyUrl;
        public string termsOfServiceUrl;
        public string gachaCharacterListUrl;
        public string actOnFundSettlementUrl;
        public string actOnSpecifiedCommercialTransactionsUrl;

        public class GameServerUrl
        {
            public string host = string.Empty;
            public bool isSubmission;
        }

        public class BannerPath
        {
            public string imagePath;
            public string bulletinId;
        }

        public class RaidMode
        {
            public DateTime startDate;
            public DateTime endDate;
            public DateTime closeDate;
        }
    }
}
