/*
 * Mirrors the account's gold, gacha point and stone totals into labels. Each label is optional: a
 * reactive copy of its account value is created and subscribed in OnEnable only when the label is
 * assigned. OnDisable disposes only those copies, using the same null checks, so the label
 * assignments must be the same at disable as at enable.
 */
using UnityEngine;
using System;
using Shield;
using UniRx;

public class QuickGoldPoint : MonoBehaviour
{
    public UILabel gold;
    public UILabel point;
    public UILabel stone;

    ReactiveProperty<long> rxGold;
    ReactiveProperty<int> rxGachaPoint;
    ReactiveProperty<int> rxFreeStone;
    ReactiveProperty<int> rxCashStone;

    void Awake()
    {
    }

    void OnEnable()
    {
        if (gold != null)
        {
            rxGold = AccountManager.Instance.Account.gold.ToReactiveProperty();
            rxGold.Subscribe((long gold) => UpdateGold(gold));
        }
        if (point != null)
        {
            rxGachaPoint = AccountManager.Instance.Account.gachaPoint.ToReactiveProperty();
            rxGachaPoint.Subscribe((int gachaPoint) => UpdatePoint(gachaPoint));
        }
        if (stone != null)
        {
            rxFreeStone = AccountManager.Instance.Account.freeStone.ToReactiveProperty();
            // Stone shows Account.GetStone(), recomputed whenever either the free or the cash
            // stone count changes.
            rxFreeStone.Subscribe(_ => UpdateStone(AccountManager.Instance.Account.GetStone()));
            rxCashStone = AccountManager.Instance.Account.cashStone.ToReactiveProperty();
            rxCashStone.Subscribe(_ => UpdateStone(AccountManager.Instance.Account.GetStone()));
        }
    }

    void OnDisable()
    {
        if (gold != null)
        {
            rxGold.Dispose();
        }
        if (point != null)
        {
            rxGachaPoint.Dispose();
        }
        if (stone != null)
        {
            rxFreeStone.Dispose();
            rxCashStone.Dispose();
        }
    }

    /// <summary>
    /// The public update methods can also be called directly to set a label.
    /// </summary>
    public void UpdateGold(long gold)
    {
        this.gold.text = gold.ToString();
    }

    public void UpdatePoint(int gachaPoint)
    {
        point.text = gachaPoint.ToString();
    }

    public void UpdateStone(int stone)
    {
        this.stone.text = stone.ToString();
    }
}
