/*
 * Writes a buy rule's count label as "have/need". The "have" part is colored when the inventory
 * holds less than the rounded-up need, and the "need" part is colored when it exceeds a positive
 * inventory cap. Example: have 3.7 and need 4.2 rounds to need 5, so the not-enough format shows
 * "3/5".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LegacyModificationBuyRuleSetter : ModificationBuyRuleSetter
{
    protected virtual string _countNotEnoughLabelFormat
    {
        get { return "<color=#9FBCD7FF>{0}</color>/"; }
    }

    protected virtual string _countMaxNotEnoughLabelFormat
    {
        get { return "<color=#FF0000FF>{1}</color>"; }
    }

    protected override void SetCount()
    {
        float res = CharpSingleton<InventoryBridge>.Instance.GetCountOf(_rule.ResourceId);
        float currAmount = res;
        float needed = Mathf.Abs(_rule.Amount);

        // _fakeFulness makes the rule look satisfied by using a count just above the need.
        if (_fakeFulness)
        {
            currAmount = needed + 0.00001f;
        }

        // The need is rounded up, so 4.2 becomes 5.
        float needAmount = (float) Math.Ceiling(needed);
        string labelTextFormat = string.Empty;
        labelTextFormat = (currAmount < needAmount)
            ? _countNotEnoughLabelFormat
            : _countLabelFormat;

        float maxAmount = CharpSingleton<InventoryBridge>.Instance.GetMaxCountOf(_rule.ResourceId);
        // A cap of 0 or less counts as no cap, so the plain max format is used.
        if (needAmount > maxAmount && maxAmount > 0.0f)
        {
            labelTextFormat += _countMaxNotEnoughLabelFormat;
        }
        else
        {
            labelTextFormat += _countMaxlabelFormat;
        }

        // "Have" is clamped to the need and then truncated, so have 12.9 with need 10 shows
        // "10/10".
        if (needAmount < currAmount)
        {
            currAmount = needAmount;
        }

        currAmount = (float) Math.Truncate(currAmount);
        CountLabel.text =
            string.Format(labelTextFormat,
                CharpSingleton<LocalizationKeeper>.Instance.LocalizeNumber(currAmount),
                CharpSingleton<LocalizationKeeper>.Instance.LocalizeNumber(needAmount));
    }
}
