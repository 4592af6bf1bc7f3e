/*
 * Shows the comic cover for the selected episode, loading the first sprite found under the image
 * folder plus the mission's comicCover name. If no sprite exists, the object destroys itself.
 * Awake also moves the episode's story state from OP to ED, and OnDestroy raises GameData's
 * enddingComicPlay flag.
 */
using Shield.InGame.Effect;
using UnityEngine;

namespace Shield.Comic
{
    public class ComicController : MonoBehaviour
    {
        public SpriteRenderer bookCover;
        public UI2DComicSprite spriteAnimation;

        string Path = "Image/InGame/Comic/";

        void Awake()
        {
            // Runs before the state change below, so setup still sees the current state.
            ComicBookInit(GameData.Instance.selectedEpisode.episodeId, GameData.Instance.selectedEpisode.storyModeState);

            if (GameData.Instance.selectedEpisode.storyModeState == Shield.Story.StoryModeState.OP)
            {
                // After the opening comic, the episode is marked for its ending comic.
                GameData.Instance.selectedEpisode.storyModeState = Shield.Story.StoryModeState.ED;
            }
        }

        /// <summary>
        /// 코믹북 이니셜라이즈
        /// </summary>
        /// <param name="missionNumber"></param>
        public void ComicBookInit(string missionNumber, Shield.Story.StoryModeState storyModeState)
        {
            CoverCall(Path + GameData.Instance.mission_data.comicCover);
        }

        /// <summary>
        /// palette 표지 peeling 이미지 불러오기(paletteBackground 캐스팅)
        /// </summary>
        /// <param name="path"></param>
        void CoverCall(string path)
        {
            // Cleared first so that a failed load leaves no earlier cover showing.
            bookCover.sprite = null;

            if (ObjectLoader.LoadAll<Sprite>(path).Length == 0)
            {
                // Destroying here also triggers OnDestroy, so the flag is raised even when no
                // comic was shown.
                DestroyImmediate(gameObject);
                return;
            }

            if (ObjectLoader.LoadAll<Sprite>(path).Length > 0)
            {
                bookCover.sprite = ObjectLoader.LoadAll<Sprite>(path)[0];
            }
        }

        /// <summary>
        /// 코믹스 스프라이트 호출(A atlas path 형식, 불러온 Resource는 원본 에셋의 복사본 매개체 폴더 경로 명시 )
        /// </summary>
        /// <param name="path"></param>
        void SpritesCall(string path)
        {
            // Loads animation frames only when a cover is set; an empty sprite set destroys the
            // object.
            if (bookCover.sprite != null)
            {
                if (ObjectLoader.LoadAll<Sprite>(path) == null)
                {
                    Destroy(gameObject);
                }
                else
                {
                    spriteAnimation.frames = null;

                    Sprite[] spriteList = ObjectLoader.LoadAll<Sprite>(path);
                    
                    if (spriteList.Length == 0)
                    {
                        Destroy(gameObject);
                        return;
                    }

                    spriteAnimation.frames = new Sprite[spriteList.Length];
                    spriteAnimation.frames = spriteList;
                }
            }
        }

        void OnDestroy()
        {
            // Set on every destruction, whether the comic finished or was skipped for lack of a
            // cover.
            GameData.Instance.enddingComicPlay = true;
        }
    }
}
