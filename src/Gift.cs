using System;

/// <summary>
/// A gift waiting in the gift box until it is received or expires.
/// </summary>
public class Gift : BaseGift
{
    public DateTime creationDate;
    public DateTime expirationDate;
}
