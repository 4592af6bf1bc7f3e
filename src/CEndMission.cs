/*
 * Carries a mission-end result: the mission id, an appearance flag, a Raidboss, and a User block.
 * The User block holds experience, currencies, points, clear state, obtained characters,
 * accessories and items, unlocked quests and gifts. Quest places each unlocked quest by id, part,
 * chapter and stage.
 */
using Shield;
using Shield.Network;



public class CEndMission : CResponse
{
    public struct Quest
    {
        public string questId;
        public int part;
        public int chapter;
        public int stage;
    }

    public struct User
    {
        public long EXP;
        public long gold;
		public int gachaPoint;
        public int freeStone;
        public CharacterInventoryItem[] characters;
        public AccessoryInventoryItem[] accessories;
        public MaterialInventoryItem[] items;
        public Quest[] unlockedQuests;
        public Gift[] gifts;
        public int updatedClearState;
        public int eventPoint;
        public Gift[] collectReward;
    }

    public string missionId;
    public bool appearance;
    public Raidboss raidboss;
    public User user;
}
