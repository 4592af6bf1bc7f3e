/// <summary>
/// Holds one raid participant's user code, nickname, damage and count.
/// </summary>
public class Participant {
    public string userCode;
    public string nickname;
    public int damage;
    public int count;
}
