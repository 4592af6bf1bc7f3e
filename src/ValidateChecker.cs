using System.Globalization;

/// <summary>
/// Checks what a player types as a nickname: the forbidden characters and words are kept here.
/// </summary>
public static class ValidateChecker
{
    public const int MAX_NICKNAME_LENGTH = 10;

    // Markup of the labels ([ ] for NGUI colours), quoting and escapes of the server's JSON / form.
    const string FORBIDDEN_CHARACTERS = "[]<>&\"'\\/%+=;{}|`";

    static readonly string[] forbiddenWords = { "admin", "運営", "GM" };

    public static bool ValidateNickname(string nickname)
    {
        if (string.IsNullOrEmpty(nickname) || nickname.Trim().Length == 0)
        {
            return false;
        }
        if (new StringInfo(nickname).LengthInTextElements > MAX_NICKNAME_LENGTH)
        {
            return false;
        }
        foreach (char c in nickname)
        {
            // Control characters, line breaks and emoji (surrogate pairs) can't be shown by the fonts.
            if (char.IsControl(c) || char.IsSurrogate(c) || FORBIDDEN_CHARACTERS.IndexOf(c) >= 0)
            {
                return false;
            }
        }
        string lower = nickname.ToLowerInvariant();
        foreach (string word in forbiddenWords)
        {
            if (lower.Contains(word.ToLowerInvariant()))
            {
                return false;
            }
        }
        return true;
    }
}
