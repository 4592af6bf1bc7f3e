/*
 * Fills one thumbnail from a story Part, Chapter or Episode. Each Init overload loads an image
 * from a resource path built from the item's image path, sets the description's localization key
 * and re-localizes it at once. Only the Part overload shows the title group, with number and title
 * sprites named from partIndex. TurnOn and TurnOff fade the whole object over 0.3 seconds.
 */
using UnityEngine;
using Shield;
using Shield.StoryLink.Struct;

public class ChapterThumbnail : MonoBehaviour {
    [SerializeField] UI2DSprite chapterImage;
    [SerializeField] GameObject chapterTitleParent;
    [SerializeField] UISprite partNumberSprite;
    [SerializeField] UISprite partTitleSprite;
    [SerializeField] UILabel chapterDescription;

    public void Init(Part part){
        // The path is built from the part's folder; a backgroundImagePath of "a" loads
        // "Image/SelectMission/a/story".
        chapterImage.sprite2D = ObjectLoader.Load("Image/SelectMission/" + part.backgroundImagePath + "/story", true) as Sprite;
        // The number sprite is named by the bare index, while the title sprite gets a "story"
        // prefix, so part 2 uses sprites "2" and "story2".
        partNumberSprite.spriteName = part.partIndex.ToString();
        DimensionsTool.MakeDimensionsOnHeight(partNumberSprite);
        chapterTitleParent.SetActive(true);
        partTitleSprite.spriteName = "story" + part.partIndex.ToString();
        DimensionsTool.MakeDimensionsOnHeight(partTitleSprite);
        // Setting the key alone does not change the text; OnLocalize is called right after so the
        // label shows the new description now.
        chapterDescription.GetComponent<RecursiveLocalize>().key = part.description;
        chapterDescription.GetComponent<RecursiveLocalize>().OnLocalize();
    }

    public void Init(Chapter chapter){
        chapterImage.sprite2D = ObjectLoader.Load("Image/Illustration/" + chapter.mainImagePath + "/chapter", true) as Sprite;
        // Chapters and episodes hide the title group, so it does not show the part title left by
        // an earlier Part call.
        chapterTitleParent.SetActive(false);
        chapterDescription.GetComponent<RecursiveLocalize>().key = chapter.description;
        chapterDescription.GetComponent<RecursiveLocalize>().OnLocalize();
    }

    public Sprite GetCurrentThumbnailImage(){
        return chapterImage.sprite2D;
    }

    public void Init(Episode episode){
        chapterImage.sprite2D = ObjectLoader.Load("Image/Illustration/" + episode.mainImagePath + "/episode", true) as Sprite;
        chapterTitleParent.SetActive(false);
        chapterDescription.GetComponent<RecursiveLocalize>().key = episode.description;
        chapterDescription.GetComponent<RecursiveLocalize>().OnLocalize();
    }

    void SetTitle(string titleKey){
        // Every RecursiveLocalize under the title group gets the same key and is refreshed.
        foreach(RecursiveLocalize label in chapterTitleParent.GetComponentsInChildren<RecursiveLocalize>()){
            label.key = titleKey;
            label.OnLocalize();
        }
    }

    public void TurnOn(){
        TweenAlpha.Begin(gameObject, 0.3f, 1f);
    }

    public void TurnOff(){
        TweenAlpha.Begin(gameObject, 0.3f, 0f);
    }
}
