using System.Collections.Generic;
using Shield.StoryLink.Struct;
using Shield.InGame.Skill;
using Shield.InGame.UI;

/// <summary>
/// The members of GameData for the chosen episode and difficulty, the companion, the leader skill and the
/// battle's parts (wave viewer, united HP bar, enemy turn counter, buttons).
/// </summary>
public partial class GameData
{
    public Episode selectedEpisode = new Episode();
    public Shield.Story.Difficulty selectedDifficulty;
    public FriendListItem companionInfo;
    public LeaderSkill leaderSkill;
    public InGameWaveViewer inGameWaveViewer;
    public ProgressControl unitedHp;
    public EnemyStateTurnCounter enemyStateTurnCounter;
    public List<Button_ObjectStore> Buttons_store = new List<Button_ObjectStore>();

    partial void InitializeBattleParts()
    {
        leaderSkill = null;
        inGameWaveViewer = null;
        enemyStateTurnCounter = new EnemyStateTurnCounter();
    }
}
