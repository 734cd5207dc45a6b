/*
 * Picks the wall and floor sprites for the current dungeon and hands them to the main camera's
 * s2df_main_cam component. Awake caches that component and Version from the main camera, so
 * ApplyTilesetSprites works only after Awake has run and both components exist.
 */
using UnityEngine;

namespace Gameplay
{
    public class Tileset : MonoBehaviour
    {
        public Sprite[] wallLong;
        public Sprite[] wallLongDoor;
        public Sprite[] wallShort;
        public Sprite[] wallShortDoor;
        public Sprite[] floor;

        public int tileset;
        public int tilesetFloor;

        private s2df_main_cam _script;
        private Version _version;

        private void Awake()
        {
            _script = Camera.main.GetComponent<s2df_main_cam>();
            _version = Camera.main.GetComponent<Version>();
        }

        public void ApplyTilesetSprites()
        {    
            // The dungeon's bxw and bxx choose the wall and floor sets; in PVP mode the PVP values
            // replace them.
            int lvl = _version.GetCurrentDungeonIndex();

            tileset = _version.dungeons[lvl].bxw;
            tilesetFloor = _version.dungeons[lvl].bxx;

            if (_script.modePVP)
            {
                tileset = PVP.tileset;
                tilesetFloor = PVP.tilesetFloor;
            }

            // The wall index is capped by the shortest of the four wall arrays so that all four
            // lookups stay in range: with lengths 4, 3, 5 and 5, a tileset of 7 becomes 2.
            int maxTilesetLength = Mathf.Min(Mathf.Min(wallLong.Length, wallLongDoor.Length), Mathf.Min(wallShort.Length, wallShortDoor.Length));
            if (tileset >= maxTilesetLength) tileset = maxTilesetLength - 1;
            if (tilesetFloor >= floor.Length) tilesetFloor = floor.Length - 1;

            // Slots 0 to 3 hold walls and slot 4 holds the floor; an array shorter than five is
            // replaced with a new five-slot one.
            if (_script.tilesetSprites.Length < 5) _script.tilesetSprites = new Sprite[5];
            _script.tilesetSprites[0] = wallLong[tileset];
            _script.tilesetSprites[1] = wallLongDoor[tileset];
            _script.tilesetSprites[2] = wallShort[tileset];
            _script.tilesetSprites[3] = wallShortDoor[tileset];
            _script.tilesetSprites[4] = floor[tilesetFloor];
        }
    }
}
