/*
 * Shows the character and starting tab chosen on the SceneManager singleton in the detail prefab,
 * and runs the base scene Start only when the prefab reports that loading is complete.
 */
using UnityEngine;

public class CharacterDetailScene : BaseScene
{
    #region IO variables

    [SerializeField] private CharacterDetailPrefab characterDetail;
    #endregion

    public override void Start()
    {
        characterDetail.ShowCharacterDetail(SceneManager.Instance.detailedCharacter, false,SceneManager.Instance.characterDetailInitialTab);
        characterDetail.loadCompleteDelegate = base.Start;
    }
}
