/*
 * Runs a confirm dialog whose body is a supplied widget prefab instead of plain text.
 * SetContentWidget adds a copy of that prefab under itemContentContainer, adopts its DialogItem
 * label as content, and resizes the frame by the widget's height.
 */
using UnityEngine;

public class DialogItemConfirm : DialogConfirm 
{
    /// <summary>
    /// アイテムコンテンツのコンテナ
    /// </summary>
    public GameObject itemContentContainer;

    public void SetContentWidget(GameObject content)
    {
        var contentItem = NGUITools.AddChild(itemContentContainer.gameObject, content);
        contentItem.SetActive(true);

        // From here on, content-based calls such as ResizeDialog() in DialogBase read the embedded
        // item's label.
        this.content = contentItem.GetComponent<DialogItem>().label;

        ResizeDialog(contentItem.GetComponent<UIWidget>().height);
    }

    /// <summary>
    /// ダイアログのサイズを変更する
    /// </summary>
    private void ResizeDialog(int value)
    {
        // For a height of 100, the top moves to y 150 and the bottom to -150. Each sprite changes
        // by value-180 relative to its current height, here shrinking by 80, so repeated calls add
        // up.
        top.transform.localPosition = new Vector3(0, 100, 0) + new Vector3(0, value / 2f, 0);
        bottom.transform.localPosition = new Vector3(0, -100, 0) + new Vector3(0, -value / 2f, 0);

        var comp = side_left.GetComponent<UISprite>();
        comp.SetDimensions(comp.width, comp.height - 180 + value);

        comp = side_right.GetComponent<UISprite>();
        comp.SetDimensions(comp.width, comp.height - 180 + value);

        this.background.SetDimensions(this.background.width, this.background.height - 180 + value);
        this.gradient.SetDimensions(this.gradient.width, this.gradient.height - 180 + value);
    }
}
