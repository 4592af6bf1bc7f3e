using System.Text.RegularExpressions;

namespace Shield.Story
{
    /// <summary>
    /// Reads the markup of story and UI texts. A story line may start with control tags,
    /// "{speed:2}" (typing speed, default 1) and "{size:40}" (the label's font size); any text may
    /// hold the player's data as {nickname}, {level} and {userCode}.
    /// </summary>
    public static class TextParsing
    {
        static readonly Regex controlTag = new Regex(@"^\s*\{(speed|size):([0-9.]+)\}");

        /// <summary>
        /// Strips the leading control tags, applies them, and returns the text to type out.
        /// </summary>
        public static string Parsing(string text, UILabel label, out float speed)
        {
            speed = 1f;
            text = text ?? string.Empty;
            Match match;
            while ((match = controlTag.Match(text)).Success)
            {
                float value = float.Parse(match.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
                if (match.Groups[1].Value == "speed")
                {
                    speed = value > 0f ? value : 1f;
                }
                else if (label != null)
                {
                    label.fontSize = (int)value;
                }
                text = text.Substring(match.Length);
            }
            return ReplaceUserInfoParser(text);
        }

        public static string ReplaceUserInfoParser(string text)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('{') < 0)
            {
                return text;
            }
            var account = AccountManager.Instance.Account;
            if (account == null)
            {
                return text;
            }
            return text.Replace("{nickname}", account.nickname)
                       .Replace("{level}", account.level.Value.ToString())
                       .Replace("{userCode}", account.userCode);
        }
    }
}
