/*
 * Builds an NGUI text display with inline icons from a localized string. On Start and on each
 * refresh, it reads the key from the referenced localize component, localizes it and applies
 * user-info substitution. Text without '#' becomes one plain label. Otherwise each '#' plus its
 * three-character code is swapped for a placeholder, line widths are measured, the placeholder
 * becomes blank spaces in a new label, and a sprite or prefab is placed over each gap. Every
 * created object is a child of this object's parent and is kept in uiObject, so RefreshSymbolLabel
 * can destroy it before rebuilding.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class UISymbolLabel : MonoBehaviour
{
    /// <summary>
    /// SetPivot maps each value to the NGUI pivot of the same name.
    /// </summary>
    public enum SymbolLabelPivot
    {
        Top = 0,
        TopLeft = 1,
        Center = 2,
        Left = 3
    }
    /// <summary>
    /// Only its key is read, once in Start and again on each refresh, to look up the localized
    /// text.
    /// </summary>
    [SerializeField]
    private RecursiveLocalize uiLabel;

    /// <summary>
    /// Read only while objects are built: it sets the label pivot and decides how icons are
    /// anchored and offset, so changes need a RefreshSymbolLabel to show.
    /// </summary>
    public UIWidget.Pivot labelPivot = UIWidget.Pivot.Top;

    private string inputString;
    //영어 사용 시 사용되는 폰트
    [SerializeField]
    private Font uifont;
    //영어 사용 시 사용되는 폰트 크기
    [SerializeField]
    private int fontSize = 0;

    [SerializeField]
    private UIAtlas uiAtlas;

    //글자 라인 및 위치 정보 저장 리스트
    private List<Dictionary<int, string >> imagePositionInfo;
    //입력받은 리소스 vs 텍스트 분리
    private string[] splitSign;
    //글자의 개수 카운트 저장용
    private int[] countOfLines;
    //보내진 텍스트의 배열로 인한 텍스트만 저장하는 용도.
    private string allString;
    //스트링 값을 저장하기 위함
    private StringBuilder stringBuilder;

    private int loopCount;
    //atlas가 적용된 이미지 오브젝트 저장
    private List<GameObject> uiObject = new List<GameObject>();

	// Use this for initialization
	void Start ()
    {
        inputString = uiLabel.key;
        stringBuilder = new StringBuilder();

        string inputText = Shield.Story.TextParsing.ReplaceUserInfoParser(Localization.Get(inputString));
        

        // A '#' marks the start of a three-character icon code, so any '#' switches to the symbol
        // path.
        if (inputText.Contains("#"))
            UISymbolLabelMaker(inputText);
        else
            UILabelMaker(inputText);
	}

    public void SetPivot(SymbolLabelPivot pivot = SymbolLabelPivot.Top)
    {
        switch (pivot)
        {
            case SymbolLabelPivot.Top:
                labelPivot = UIWidget.Pivot.Top;
                break;
            case SymbolLabelPivot.TopLeft:
                labelPivot = UIWidget.Pivot.TopLeft;
                break;
            case SymbolLabelPivot.Center:
                labelPivot = UIWidget.Pivot.Center;
                break;
            case SymbolLabelPivot.Left:
                labelPivot = UIWidget.Pivot.Left;
                break;
            default:
                break;
        }
    }

    private void UISymbolLabelMaker(string inputText)
    {
        // Example: "Get #AB1 now" splits into "Get " and "AB1 now", giving splitSign ["AB1"] and
        // segments "Get " and the placeholder followed by " now".
        string [] splitText = inputText.Split('#');
        imagePositionInfo = new List<Dictionary<int, string>>();
        splitSign = new string[splitText.Length - 1];
        for (int i = 1; i < splitText.Length ; ++i)
        {
            // Each '#' must be followed by at least three characters, or Substring throws.
            splitSign[i - 1] = splitText[i].Substring(0, 3);
            splitText[i] = "뷁" + splitText[i].Remove(0, 3);
        }

        // ImageLineFind must run first because it fills allString, countOfLines and
        // imagePositionInfo, which both create methods read.
        ImageLineFind(splitText);
        CreateUILabel();
        CreateUISprite();
    }

    private void CreateUILabel()
    {
        // The label is a sibling of this object, placed at the parent's origin so icon offsets
        // line up with it.
        GameObject uiLabelChild = NGUITools.AddChild(this.transform.parent.gameObject);
        UILabel symbolLariableLabel = uiLabelChild.AddComponent<UILabel>();

        symbolLariableLabel.trueTypeFont = uifont;
        symbolLariableLabel.fontSize = fontSize;
        symbolLariableLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        symbolLariableLabel.pivot = labelPivot;
        symbolLariableLabel.transform.localPosition = Vector3.zero;
        symbolLariableLabel.depth = 60;
        symbolLariableLabel.text = allString;

        uiObject.Add(uiLabelChild);
    }

    private void CreateUISprite()
    {
        int lineCount = 0;
        
        for (int i = 0; i < imagePositionInfo.Count; ++i)
        {
            foreach (int pos in imagePositionInfo[i].Keys)
            {
                GameObject uiImageChild = null;

                // Codes containing "P" name a prefab under Prefabs/UI; any other code is a sprite
                // name in uiAtlas.
                if (imagePositionInfo[i][pos].Contains("P"))
                {
                    uiImageChild = NGUITools.AddChild(this.transform.parent.gameObject, ObjectLoader.Load("Prefabs/UI/" + imagePositionInfo[i][pos], false) as GameObject);
                    uiImageChild.transform.localPosition = Vector3.zero;
                    uiImageChild.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomRight;

                    // Integer division runs before the float conversion. Both branches give pos
                    // minus the centre, so a width of 7 and pos 2 give 2 - 3 = -1.
                    float centerValue_p = countOfLines[lineCount] / 2;
                    float fixValue_p = 0.0f;
                    if (centerValue_p > pos)
                        fixValue_p = -(centerValue_p - pos);
                    else
                        fixValue_p = (pos - centerValue_p);
                    // Horizontal units are half a font size and each line moves down one font
                    // size.
                    uiImageChild.transform.localPosition = Vector3.right * fixValue_p * (fontSize / 2f) + Vector3.down * lineCount * fontSize;

                    uiObject.Add(uiImageChild);
                }
                else
                {
                    uiImageChild = NGUITools.AddChild(this.transform.parent.gameObject);
                    UISprite uiImage = uiImageChild.AddComponent<UISprite>();
                    uiImage.atlas = this.uiAtlas;
                    uiImage.spriteName = imagePositionInfo[i][pos];
                    // Left and Center label pivots anchor icons at their left-middle edge; the
                    // others anchor at the top-left.
                    uiImage.pivot = (labelPivot == UIWidget.Pivot.Left || labelPivot == UIWidget.Pivot.Center) ? UIWidget.Pivot.Left : UIWidget.Pivot.TopLeft;
                    uiImage.transform.localPosition = Vector3.zero;

                    float centerValue = countOfLines[lineCount] / 2;
                    float fixValue = 0.0f;
                    if (centerValue > pos)
                        fixValue = -(centerValue - pos);
                    else
                        fixValue = (pos - centerValue);
                    // Odd widths shift half a unit left. Example: width 7, pos 2 gives -1.5, so x
                    // = -22.5 with fontSize 30.
                    if (countOfLines[lineCount] % 2 != 0)
                        fixValue -= 0.5f;
                    
                    int resultValue_V = lineCount - imagePositionInfo.Count / 2;
                    int additionValue_V = 0;
                    if (imagePositionInfo.Count % 2 == 0)
                        additionValue_V = fontSize / 2;

                    float resultValue_X = fixValue * (fontSize / 2f);
                    float resultValue_Y = resultValue_V * fontSize + additionValue_V;

                    if (labelPivot == UIWidget.Pivot.Left || labelPivot == UIWidget.Pivot.TopLeft)
                    {
                        // For left-aligned labels, offsets count from the line start, and icons on
                        // the first line sit at x 0.
                        fixValue = lineCount == 0 ? 0f : (pos + countOfLines[lineCount] % 2);
                        resultValue_X = fixValue * (fontSize / 2f);
                    }

                    if (labelPivot == UIWidget.Pivot.Top || labelPivot == UIWidget.Pivot.TopLeft)
                    {
                        resultValue_Y = lineCount * fontSize;
                    }

                    uiImage.transform.localPosition = Vector3.right * resultValue_X +
                                                       Vector3.down * resultValue_Y;
                    uiImage.SetDimensions(fontSize, fontSize);
                    uiImage.depth = 60;
                    uiObject.Add(uiImageChild);
                }
            }
            // Stays equal to i, which indexes countOfLines alongside imagePositionInfo.
            lineCount += 1;
        }
    }

    //라인 줄바꿈 서치
    private void ImageLineFind(string[] inputString)
    {
        //이미지 플레이스 홀더를 기준으로 줄바꿈 위치 저장하기 위함

        if (inputString.Length != 0)
        {
            foreach (string str in inputString)
                stringBuilder.Append(str);
        }

        //출력하는 텍스트
        allString = stringBuilder.ToString();
        // Localized text can hold a literal backslash-n, which is turned into a real line break
        // before splitting.
        allString = allString.Replace("\\n", "\n");
        //줄바꿈으로 분리
        string[] splitedLines = allString.Split(new string[] { "\n" }, System.StringSplitOptions.None);
        //잠시 저장용
        countOfLines = new int[splitedLines.Length];


        int listIndex = 0;
        int imageCount = 0;
        for (int i = 0; i < splitedLines.Length; i++)
        {
            // A line without a placeholder still gets an empty dictionary, so list indices match
            // line numbers; its width stays 0.
            if (splitedLines[i].Contains("뷁"))
            {
                imagePositionInfo.Add(new Dictionary<int, string>());
                char[] charArray = splitedLines[i].ToCharArray();

                foreach (char c in charArray)
                {
                    if (c == '뷁')
                    {
                        // The key is the width measured before the placeholder. The width grows
                        // with every character, so keys within a line stay unique, and imageCount
                        // consumes the codes in order.
                        imagePositionInfo[listIndex].Add(countOfLines[listIndex], splitSign[imageCount]);
                        imageCount += 1;
                    }

                    //멀티바이트 글자는 2, 그 외는 1
                    if (System.Text.Encoding.UTF8.GetByteCount(new char[] { c }) > 1)
                        countOfLines[listIndex] += 2;
                    else
                        countOfLines[listIndex]++;
                }
            }
            else
                imagePositionInfo.Add(new Dictionary<int, string>());

            listIndex++;
        }

        // The placeholder becomes blank space that reserves room for the icon: three spaces for
        // that font, two for any other. uifont must be assigned.
        if (String.Compare(uifont.fontNames[0], "DFPKaiSho-SU", true) == 0)
            allString = allString.Replace("뷁", "   ");
        else
            allString = allString.Replace("뷁", "  ");
    }


    private void UILabelMaker(string inputText)
    {
        GameObject uiLabelChild = NGUITools.AddChild(this.gameObject.transform.parent.gameObject);
        UILabel uiLabel = uiLabelChild.AddComponent<UILabel>();

        uiLabel.trueTypeFont = uifont;
        uiLabel.fontSize = fontSize;
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = labelPivot;
        uiLabel.transform.localPosition = Vector3.zero;
        uiLabel.depth = 60;
        uiLabel.text = inputText;
        
        uiObject.Add(uiLabelChild);
    }

    /// <summary>
    /// Can run before Start because the builder is created here when missing.
    /// </summary>
    public void RefreshSymbolLabel()
    {
        

        foreach (GameObject obj in uiObject)
            Destroy(obj);
        uiObject.Clear();

        inputString = uiLabel.key;
        if (null == stringBuilder)
            stringBuilder = new StringBuilder();
        // ImageLineFind appends to the builder, so old text must be cleared or it would repeat.
        stringBuilder.Remove(0, stringBuilder.Length);

        string inputText = Shield.Story.TextParsing.ReplaceUserInfoParser(Localization.Get(inputString));
        if (inputText.Contains("#"))
            UISymbolLabelMaker(inputText);
        else
            UILabelMaker(inputText);
    }
}
