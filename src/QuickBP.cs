/*
 * Shows the player's BP as a row of icon clones under a grid, plus a countdown to the next BP
 * point, with one point every 1800 seconds. OnEnable builds reactive copies of the account's BP
 * and of its max-BP-expected time. A BP change rebuilds the icons, and a new expected time
 * recomputes the countdown and the expected BP, which is written to the account with a forced
 * notification. Update counts down in unscaled time and adds one BP per elapsed interval. The
 * icons live in stackBP, which Awake creates and only AddBP and RemoveBP change.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using System;

public class QuickBP : MonoBehaviour
{
    private const float BP_RECHARGE_SECONDS = 1800;

    [SerializeField]
    private UnityEngine.GameObject BPGrid;
    [SerializeField]
    private UnityEngine.GameObject BP;
    [SerializeField]
    private UILabel BPRechargeLeftMinutes;
    [SerializeField]
    private UILabel BPRechargeLeftSeconds;

    private ReactiveProperty<int> rxBP;
    private ReactiveProperty<System.DateTime> rxMaxBPExpectedDate;

    private Stack<GameObject> stackBP;
    private float BPRechargeLeftTime;

    private int maxBP;
    private int expectBPCount;
    private bool useTimer;

    void Awake()
    {
        stackBP = new Stack<GameObject>();
        useTimer = false;
        maxBP = AccountManager.Instance.Account.maxBP;
    }

    private void OnEnable()
    {
        rxBP = AccountManager.Instance.Account.BP.ToReactiveProperty();
        rxBP.Subscribe((int BP) => UpdateBP(BP));

        rxMaxBPExpectedDate = AccountManager.Instance.Account.maxBPExpectedDate.ToReactiveProperty();
        rxMaxBPExpectedDate.Subscribe((timeToFull) =>
        {
            TimeSpan recoveryDiff = timeToFull - DateTime.Now;
            if (recoveryDiff.TotalSeconds > 0)
            {
                // With maxBP 5 and 2500 seconds to full, 2500 % 1800 = 700 seconds remain until
                // the next point. ceil(2500 / 1800) = 2 points are missing, so 3 BP are expected.
                var left = (int)(recoveryDiff.TotalSeconds % BP_RECHARGE_SECONDS);
                if (left == 0)
                {
                    BPRechargeLeftTime = BP_RECHARGE_SECONDS;
                }
                else
                {
                    BPRechargeLeftTime = left;
                }

                expectBPCount = maxBP - (int)Math.Ceiling(recoveryDiff.TotalSeconds / BP_RECHARGE_SECONDS);
                if (expectBPCount >= 0 && expectBPCount <= maxBP)
                {
                    // The forced notification makes the BP subscription redraw the icons even when
                    // the value is unchanged.
                    AccountManager.Instance.Account.BP.SetValueAndForceNotify(expectBPCount);
                }
            }
            else
            {
                BPRechargeLeftTime = 0;
                // The time to full has passed, so a full row of maxBP icons is drawn, whatever the
                // account value is.
                UpdateBP(maxBP);
            }
            DrawTime();
            TurnOnAndOffTimer();
        });
    }

    void OnDisable()
    {
        rxBP.Dispose();
        rxMaxBPExpectedDate.Dispose();
    }

    void Update()
    {
        if (useTimer)
        {
            if (BPRechargeLeftTime > 0)
            {
                BPRechargeLeftTime -= Time.unscaledDeltaTime;
            }
            else if (AccountManager.Instance.Account.BP.Value < maxBP)
            {
                if (expectBPCount == AccountManager.Instance.Account.BP.Value)
                {
                    // As on the reload path, BP is bumped only while it still equals the last
                    // derived count.
                    AccountManager.Instance.Account.BP.SetValueAndForceNotify(AccountManager.Instance.Account.BP.Value + 1);
                    expectBPCount = AccountManager.Instance.Account.BP.Value;
                }
                if (AccountManager.Instance.Account.BP.Value < maxBP)
                {
                    BPRechargeLeftTime = BP_RECHARGE_SECONDS;
                }
                else
                {
                    BPRechargeLeftTime = 0;
                }
            }
            DrawTime();
        }
    }

    void DrawTime()
    {
        if (BPRechargeLeftSeconds != null)
        {
            var t = TimeSpan.FromSeconds(BPRechargeLeftTime);
            BPRechargeLeftMinutes.text = string.Format("{0:00}", t.Minutes);
            BPRechargeLeftSeconds.text = string.Format("{0:00}", t.Seconds);
        }
    }

    void UpdateBP(int currentBP)
    {
        // The value is clamped to 0..maxBP, then icons are added or removed one at a time until
        // the stack matches. With 3 icons, a value of 5 adds two and a value of 1 removes two.
        if (currentBP > maxBP)
        {
            currentBP = maxBP;
        }
        else if (currentBP < 0)
        {
            currentBP = 0;
        }
        while (currentBP != stackBP.Count)
        {
            if (stackBP.Count == maxBP && stackBP.Count < currentBP)
                break;

            if (stackBP.Count < currentBP)
            {
                AddBP();
            }
            else if (stackBP.Count > currentBP)
            {
                RemoveBP();
            }
        }
        // Tells the grid to lay out its changed children again.
        BPGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    void TurnOnAndOffTimer()
    {
        if (AccountManager.Instance.Account.BP.Value == maxBP)
        {
            useTimer = false;
        }
        else
        {
            useTimer = true;
        }
    }

    void AddBP()
    {
        if (stackBP.Count < maxBP)
        {
            GameObject go = NGUITools.AddChild(this.BPGrid, BP);
            // Clones are activated so they show whatever the template's own active state is.
            go.SetActive(true);
            stackBP.Push(go);
        }
    }

    void RemoveBP()
    {
        if (stackBP.Count > 0)
        {
            GameObject go = stackBP.Pop();
            GameObject.Destroy(go);
        }
    }
}
