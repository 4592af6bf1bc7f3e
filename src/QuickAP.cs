/*
 * Shows the player's AP as a slider and a label, plus a countdown to the next AP point, with one
 * point every 180 seconds. OnEnable builds reactive copies of the account's AP and of its
 * max-AP-expected time. An AP change redraws the bar. A new expected time recomputes the countdown
 * and the expected AP, and writes that AP back to the account so the AP subscription redraws.
 * Update then counts down in unscaled time and adds one AP per elapsed interval.
 */
using UnityEngine;
using UniRx;
using System;

public class QuickAP : MonoBehaviour
{
    private const float AP_RECHARGE_SECONDS = 180;

    [SerializeField]
    private UISlider AP;
    [SerializeField]
    private UILabel currentAPLabel;
    [SerializeField]
    private UILabel APRechargeLeftMinutes;
    [SerializeField]
    private UILabel APRechargeLeftSeconds;

    private ReactiveProperty<int> rxAP;
    private ReactiveProperty<System.DateTime> rxMaxAPExpectedDate;

    private float APRechargeLeftTime;
    private int maxAP;
    private int expectAPCount;
    private bool useTimer;

    void Awake()
    {
        useTimer = false;
        maxAP = AccountManager.Instance.Account.maxAP;
    }

    private void OnEnable()
    {
        rxAP = AccountManager.Instance.Account.AP.ToReactiveProperty();
        rxAP.Subscribe((int AP) => UpdateAP(AP));


        rxMaxAPExpectedDate = AccountManager.Instance.Account.maxAPExpectedDate.ToReactiveProperty();
        rxMaxAPExpectedDate.Subscribe((timeToFull) =>
        {
            TimeSpan recoveryDiff = timeToFull - DateTime.Now;
            if (recoveryDiff.TotalSeconds > 0)
            {
                // The remainder of the time to full is the wait for the next point: 400 seconds to
                // full gives 400 % 180 = 40, while an exact multiple gives 0 and is shown as a
                // full 180.
                var left = (int)(recoveryDiff.TotalSeconds % AP_RECHARGE_SECONDS);
                if (left == 0)
                {
                    APRechargeLeftTime = AP_RECHARGE_SECONDS;
                }
                else
                {
                    APRechargeLeftTime = left;
                }
                // Each started interval is one missing point: with maxAP 50 and 400 seconds left,
                // ceil(400 / 180) = 3, so the expected AP is 47. Values outside 0..maxAP are not
                // written back.
                expectAPCount = maxAP - (int)Math.Ceiling(recoveryDiff.TotalSeconds / AP_RECHARGE_SECONDS);
                if (expectAPCount >= 0 && expectAPCount <= maxAP)
                {
                    AccountManager.Instance.Account.AP.Value = expectAPCount;
                }
            }
            else
            {
                APRechargeLeftTime = 0;
                UpdateAP(AccountManager.Instance.Account.AP.Value);
            }
            DrawTime();
            TurnOnAndOffTimer();
        });
    }

    void OnDisable()
    {
        rxAP.Dispose();
        rxMaxAPExpectedDate.Dispose();
    }

    void Update()
    {
        if (useTimer)
        {
            if (APRechargeLeftTime > 0)
            {
                APRechargeLeftTime -= Time.unscaledDeltaTime;
            }
            else if (AccountManager.Instance.Account.AP.Value < maxAP)
            {
                // A point is added only while the account AP still equals the count this component
                // last derived, so an AP value changed elsewhere in the meantime is not bumped.
                if (expectAPCount == AccountManager.Instance.Account.AP.Value)
                {
                    AccountManager.Instance.Account.AP.Value += 1;
                    expectAPCount = AccountManager.Instance.Account.AP.Value;
                }
                if (AccountManager.Instance.Account.AP.Value < maxAP)
                {
                    APRechargeLeftTime = AP_RECHARGE_SECONDS;
                }
                else
                {
                    APRechargeLeftTime = 0;
                }
            }
            DrawTime();
        }
    }

    void DrawTime()
    {
        // Only the seconds label is checked, but both labels are written; 180 seconds shows 03 and
        // 00.
        if (APRechargeLeftSeconds != null)
        {
            var t = TimeSpan.FromSeconds(APRechargeLeftTime);
            APRechargeLeftMinutes.text = string.Format("{0:00}", t.Minutes);
            APRechargeLeftSeconds.text = string.Format("{0:00}", t.Seconds);
        }
    }

    void UpdateAP(int currentAP)
    {
        AP.value = (float)currentAP / maxAP;
        // AP above the maximum is shown in a red color tag ahead of the maximum.
        if (currentAP > maxAP)
        {
            currentAPLabel.text = "[ff0000]" + currentAP.ToString() + "[-]" + "[00520e]/" + maxAP.ToString() + "[-]";
        }
        else
        {
            currentAPLabel.text = "[00520e]" + currentAP.ToString() + "/" + maxAP.ToString() + "[-]";
        }
    }

    void TurnOnAndOffTimer()
    {
        // The timer runs whenever AP is not exactly maxAP, including above it, where Update only
        // redraws the time.
        if (AccountManager.Instance.Account.AP.Value == maxAP)
        {
            useTimer = false;
        }
        else
        {
            useTimer = true;
        }
    }
}
