using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// One entry of Version.dungeons: its name and description, its stages, its three colours,
    /// its enemy levels, its tilesets and its light.
    /// </summary>
    public class Dungeon
    {
        // The name shown in the dungeon list.
        public string bxo;
        // The description shown beside the list.
        public string bxp;
        public Stage[] Level;
        public Color colorA;
        public Color colorB;
        public Color colorC;
        // The enemy level of the first stage.
        public int bxu;
        // How many levels the enemies rise with each further stage.
        public int bxv;
        // The wall tileset (Tileset.tileset).
        public int bxw;
        // The floor tileset (Tileset.tilesetFloor).
        public int bxx;
        public float lightRange;
        public float lightIntensity;
        public int music;

        public Dungeon(string name, string description, Stage[] level, Color colorA, Color colorB, Color colorC,
            int minLevel, int levelStep, int tileset, int tilesetFloor, float lightRange, float lightIntensity, int music)
        {
            this.bxo = name;
            this.bxp = description;
            this.Level = level;
            this.colorA = colorA;
            this.colorB = colorB;
            this.colorC = colorC;
            this.bxu = minLevel;
            this.bxv = levelStep;
            this.bxw = tileset;
            this.bxx = tilesetFloor;
            this.lightRange = lightRange;
            this.lightIntensity = lightIntensity;
            this.music = music;
        }
    }
}
