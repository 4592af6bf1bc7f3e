/*
 * Carries the label that DialogItemConfirm adopts as the dialog body.
 */
using UnityEngine;

public class DialogItem : MonoBehaviour 
{
    public UILabel label;
}
