using System;

/// <summary>
/// A gift already received, as listed in the gift history.
/// </summary>
public class ReceivedGift : BaseGift
{
    public DateTime receivedDate;

    public ReceivedGift()
    {
    }

    /// <summary>
    /// The history entry of a gift received now.
    /// </summary>
    public ReceivedGift(Gift gift)
    {
        giftId = gift.giftId;
        type = gift.type;
        templateId = gift.templateId;
        potionSize = gift.potionSize;
        amount = gift.amount;
        message = gift.message;
        receivedDate = DateTime.Now;
    }
}
