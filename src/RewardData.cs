/// <summary>
/// リワードのデータ
/// </summary>
public struct RewardData
{
    public string type;         // リワードの種類
    public string templateId;   // テンプレート
    public string potionSize;   // ポーションのサイズ
    public int amount;          // 個数
    public string enemyId;      // 召喚されるエネミーのID

    /// <summary>
    /// リワードのタイプ
    /// </summary>
    public CommonRewardType rewardType
    {
        get
        {
            // Parsed from the type string on every read; nothing is cached.
            return StringToEnumConverter.Convert<CommonRewardType>(type, true);
        }
    }

    /// <summary>
    /// ポーションのサイズ取得
    /// </summary>
    public Shield.EnumSet.PotionType PotionSize
    {
        get
        {
            return StringToEnumConverter.Convert<Shield.EnumSet.PotionType>(potionSize, true);
        }
    }

    /// <summary>
    /// Backing cache for rank, where UNKNOWN marks it as not yet resolved.
    /// </summary>
    private CharacterData.CardRank Rank;

    /// <summary>
    /// ランクの取得
    /// </summary>
    public CharacterData.CardRank rank
    {
        set
        {
            // Writes only while the rank is still unresolved, so the first set or the first lazy
            // lookup in the getter fixes it and later sets are ignored.
            if(Rank == CharacterData.CardRank.UNKNOWN)
            {
                Rank = value;
            }
        }
        get
        {
            // The first read resolves the rank from the master table that matches the reward type,
            // keyed by templateId, and falls back to N for other types before storing it. Because
            // RewardData is a struct, the stored rank lives only in the copy the getter ran on.
            if (Rank == CharacterData.CardRank.UNKNOWN)
            {
                switch (rewardType)
                {
                    case CommonRewardType.Item:
                        Rank = TableManager.Instance.GetDataByKey<MaterialItemData>(templateId.ToString()).rank;
                        break;
                    case CommonRewardType.Character:
                        Rank = TableManager.Instance.GetDataByKey<CharacterData>(templateId.ToString()).rank;
                        break;
                    case CommonRewardType.Accessory:
                        Rank = TableManager.Instance.GetDataByKey<AccessoryData>(templateId.ToString()).rank;
                        break;
                    default:
                        Rank = CharacterData.CardRank.N;
                        break;
                }
                return Rank;
            }
            else
            {
                return Rank;
            }
        }
    }
}
