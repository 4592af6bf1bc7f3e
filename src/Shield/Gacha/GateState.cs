namespace Shield.Gacha
{
    /// <summary>
    /// Step of a draw gate's animation; Card means the drawn card is on screen.
    /// </summary>
    public enum GateState
    {
        Idle,
        Smoke,
        OpenDoor,
        Card,
    }
}
