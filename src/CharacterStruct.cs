/*
 * Drives one story character slot. Initialize loads the portrait, flips and sizes it, starts or
 * skips its slide-in tween and sets the localized name key, while CharacterDestroy removes the
 * character again. The characterDestroy and nameViewer flags decide whether the name label may be
 * shown. EnableCharacter and DisableCharacter tint and layer the portrait to mark which side is
 * speaking. The caller passes its endevent callback, which runs at once for non-slide appearances
 * and removals; in the slide cases this class starts the tween without running it.
 */
using UnityEngine;
using System.Linq;
using Shield.Story;

public class CharacterStruct : MonoBehaviour 
{
    private const string IMAGEPATH = "Image/Illustration/";
        
    public enum CharacterImageSize
    {
        Big,
        Middle,
        Small
    }

    bool characterDestroy;
    private bool nameViewer = true;
    public UILabel characterName;
    public UITexture characterImage;
    public GameObject EffectObject;

    /// <summary>
    /// Side lengths in pixels that SetSize applies to both width and height, so a Big portrait
    /// becomes a 1024 by 1024 widget.
    /// </summary>
    private int BigSize = 1024;
    private int MiddleSize = 768;
    private int SmallSize = 512;

    public void Initialize(CharacterCraete characterCreate, System.Action endevent)
    {
        characterDestroy = false;
        nameViewer       = true;
        nameViewer       = characterCreate.nameViewer;
        Sprite Image;

        // templateId must be a numeric string, since int.Parse throws otherwise. Ids below 180000
        // take the illustration sprites: "120001" first tries "Image/Illustration/120001/card",
        // then "Image/Illustration/120001". Ids of 180000 and above load a Texture from
        // "StoryImage/".
        if(int.Parse(characterCreate.templateId) < 180000)
        {
            Image = ObjectLoader.Load(IMAGEPATH + characterCreate.templateId + "/card", true) as Sprite;
            if (Image == null)
            {
                Image = ObjectLoader.Load(IMAGEPATH + characterCreate.templateId, false) as Sprite;
            }

            characterImage.mainTexture = Image.texture;
        }
        else
        {
            characterImage.mainTexture = ObjectLoader.Load("StoryImage/" + characterCreate.templateId, false) as Texture;
        }

        if (characterCreate.flip)
        {
            characterImage.flip = UIBasicSprite.Flip.Horizontally;
        }
        else
        {
            characterImage.flip = UIBasicSprite.Flip.Nothing;
        }

        // A slide keeps the name hidden and replays the tween from its start. Any other method
        // jumps the tween to its end with tweenFactor 1, reports completion through endevent
        // straight away and shows the name if allowed.
        if (characterCreate.appearanceMethod.Contains("Slide"))
        {
            characterName.gameObject.SetActive(false);
            characterImage.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
            characterImage.gameObject.GetComponent<TweenPosition>().PlayForward();
        }
        else
        {
            characterImage.gameObject.GetComponent<TweenPosition>().tweenFactor = 1;                
            characterImage.gameObject.GetComponent<TweenPosition>().PlayForward();
            endevent();
            CharacterNameViewer();
        }

        CharacterImageSize value = StringToEnumConverter.Convert<CharacterImageSize>(characterCreate.characterImageSize);
        SetSize(value);

        // The localization key is the template id plus "Name", and OnLocalize is called to apply
        // it immediately.
        characterName.gameObject.GetComponent<RecursiveLocalize>().key = characterCreate.templateId + "Name";
        characterName.gameObject.GetComponent<RecursiveLocalize>().OnLocalize();
    }

    public void SetSize(CharacterImageSize sizeEnum)
    {
        switch (sizeEnum)
        {
            case CharacterImageSize.Big:
                characterImage.SetDimensions(BigSize, BigSize);
                break;
            case CharacterImageSize.Middle:
                characterImage.SetDimensions(MiddleSize, MiddleSize);
                break;
            case CharacterImageSize.Small:
                characterImage.SetDimensions(SmallSize, SmallSize);
                break;
        }
    }

    public void CharacterDestroy(CharacterDestroy characterDestory, System.Action endevent)
    {
        // Setting the flag first stops CharacterNameViewer from showing the name again while the
        // character is leaving.
        characterDestroy = true;
        characterName.gameObject.SetActive(false);
        if (characterDestory.appearanceMethod.Contains("Slide"))
        {
            characterImage.gameObject.GetComponent<TweenPosition>().PlayReverse();
        }
        else
        {
            characterImage.mainTexture = null;
            characterName.name = null;
            endevent();
        }
    }

    public void CharacterNameViewer()
    {
        if (!characterDestroy && nameViewer)
        {
            characterName.gameObject.SetActive(true);
        }
    }

    public void EnableCharacter()
    {
        characterImage.color = Color.white;
        // Depth 31 versus 30 draws the active speaker above the inactive one, together with the
        // white versus gray tint.
        characterImage.depth = 31;
        if (nameViewer) 
        {
            characterName.gameObject.SetActive(true);
        }        
    }

    public void DisableCharacter()
    {
        characterImage.color = Color.gray;
        characterImage.depth = 30;
        if (nameViewer)
        {
            characterName.gameObject.SetActive(false);
        }        
    }

    public void ExcuteEffect()
    {
        EffectObject.SetActive(true);
    }
}
