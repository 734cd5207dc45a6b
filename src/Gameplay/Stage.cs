namespace Gameplay
{
    /// <summary>
    /// One stage of a dungeon: the enemy pools and the three numbers that Version rolls levels,
    /// loot and rewards from.
    /// </summary>
    public class Stage
    {
        // The common enemy pool of the stage's rooms.
        public string[] subTypes;
        // The boss pool (GetEnemyPool(1)).
        public string[] subTypesA;
        // The boss's companions (GetEnemyPool(2)).
        public string[] subTypesB;
        // The base enemy level (RollEnemyLevel).
        public int energyAmount;
        // The loot ratio (RollLootRange, 1..10).
        public int ratio;
        // The reward ratio (GetStageRewardRanges).
        public int extraRatio;

        public Stage(string[] subTypes, string[] subTypesA, string[] subTypesB, int energyAmount, int ratio, int extraRatio)
        {
            this.subTypes = subTypes;
            this.subTypesA = subTypesA;
            this.subTypesB = subTypesB;
            this.energyAmount = energyAmount;
            this.ratio = ratio;
            this.extraRatio = extraRatio;
        }
    }
}
