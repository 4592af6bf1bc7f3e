/*
 * Localizes a label like UILocalize, passes the text through TextParsing.ReplaceUserInfoParser,
 * then replaces each @key; token with the localized text for that key.
 */
using UnityEngine;
using Shield.Story;

/// <summary>
/// Recursive Localization.
/// </summary>

public class RecursiveLocalize : UILocalize
{
    int endSignAdd = 1;
    int startSignSub = 1;

    public override void OnLocalize()
    {		
	    // With no key set, the label's current text is used as the key.
	    if (string.IsNullOrEmpty(key))
        {
		    UILabel lbl = GetComponent<UILabel>();
		    if (lbl != null) key = lbl.text;
	    }
	    if (!string.IsNullOrEmpty(key)) value = variableStringChanger(TextParsing.ReplaceUserInfoParser(Localization.Get(key)));
    }

    public string variableStringChanger(string getString)
    {
        // For example, "a@x;b" replaces "@x;" with the text for "x". An '@' with no ';' after it
        // is left as it is.
        int startIndex = getString.IndexOf('@');
        string resultString = getString;
        if (startIndex >= 0)
        {
            // This is the offset of the ';' from the '@'. In "a@x;b" the '@' is at 1 and the ';'
            // at 3, so the offset is 2, giving source Substring(1, 3) and key Substring(2, 1).
            int endIndex = getString.IndexOf(';', startIndex) - startIndex;
            if (endIndex < 0) return getString;

            string source = getString.Substring(startIndex, endIndex + endSignAdd);
            resultString = getString.Replace(source, Localization.Get(getString.Substring(startIndex + startSignSub, endIndex - endSignAdd)));
        }

        // Recurses while any '@' remains; Replace has already swapped every copy of the same
        // token.
        if (resultString.Contains("@"))
        {
            return variableStringChanger(resultString);
        }
        else
        {
            return resultString;
        }
    }
}
