using UnityEngine;

namespace Shield.InGame.UI
{
    /// <summary>
    /// The battle scene's own objects that GameData reads (the player buttons, the system buttons,
    /// the skill turn marks and the positions); the scene sets them and they register on Awake.
    /// </summary>
    public class BattleSceneParts : MonoBehaviour
    {
        public UIButton[] playerButtons;
        public GameObject[] system_buttons;
        public GameObject[] playerSkillTurnLabel;
        public GameObject[] playerSkillTurnBackground;
        public GameObject[] playerSkillReady;
        public GameObject unitedPosition;
        public GameObject useAreaSkillPosition;

        void Awake()
        {
            GameData data = GameData.Instance;
            data.playerButtons = playerButtons;
            data.system_buttons = system_buttons;
            data.playerSkillTurnLabel = playerSkillTurnLabel;
            data.playerSkillTurnBackground = playerSkillTurnBackground;
            data.playerSkillReady = playerSkillReady;
            data.unitedPosition = unitedPosition;
            data.useAreaSkillPosition = useAreaSkillPosition;
        }
    }
}
