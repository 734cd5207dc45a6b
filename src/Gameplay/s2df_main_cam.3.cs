/*
 * Builds a stage's rooms on a 5 by 5 grid and moves the party between them. bbh lays out the room
 * map (a random walk, the fixed tutorial path or a single versus arena), spawns each room's walls,
 * doors and minimap cell, and then builds every room before play starts. Building either happens
 * by hand in GenerateRoomContent or, in ExploreRoom, as a code per tile in the room's map_tiles
 * row, which the Place methods fill and SpawnRoomTiles turns into pooled objects. RoomStates holds
 * each cell's kind (0 none, 1 and 6 enemy rooms, 2 start, 3 boss, 4 treasure, 5 statue) and gains
 * 10 once the room is built, so later tests accept both 3 and 13. MoveThroughDoor and EnterRoom
 * move the current room, camera, minimap and heroes, and ProcessRoomEntry acts on arrival in the
 * current room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public partial class s2df_main_cam : MonoBehaviour
    {
        /// <summary>
        /// Acts on the room in CurrentRoom, so that must already be set: it activates the room's
        /// doors, turns a boss room into the stage's closing phase, gives each active hero its room
        /// callback and ApplyLakHeal, removes summons, and finally reassigns every active hero's
        /// slot.
        /// </summary>
        void ProcessRoomEntry()
        {
            // Doors are activated here whatever the room kind; EnterRoom on its own activates them
            // only for start and treasure rooms (2, 4, 12, 14).
            ActivateCurrentRoomDoors();

            bool isBossRoom = false;

            // CurrentRoom holds floats and is cast to ints; a cell off the map gives -1, fails the
            // range check, and nothing boss-related runs.
            int roomIndex = GetRoomIndex((int)CurrentRoom.x, (int)CurrentRoom.y);
            if (roomIndex >= 0 && roomIndex < RoomStates.Length)
            {
                // Both 3 and 13 match because ExploreRoom adds 10 once a room is built; bbh builds
                // every room up front, so after it has run a boss room reads 13.
                if (RoomStates[roomIndex] == 3 || RoomStates[roomIndex] == 13)
                {
                    isBossRoom = true;

                    // SetupBossRoom chooses roomPhase 5 or 4 from isLastStage and PrepareBossRoom
                    // switches the music; neither reads what the other writes, so their order does
                    // not matter.
                    bool isLastStage = progress.IsLastStage();
                    SetupBossRoom(isLastStage);

                    PrepareBossRoom();

                    StartCoroutine(RunRoomEntry());
                }
            }

            // player_heroes is indexed by the same slot numbers as player_active, so it must have
            // an entry for every slot that is active.
            for (int i = 0; i < player_active.Length; i++)
            {
                if (GetPlayerIsActive(i))
                {
                    obj_player temp = player_heroes[i].GetComponent<obj_player>();
                    // Unity's bool test on a component is false when the hero has no obj_player,
                    // and that hero then gets neither the room callback nor ApplyLakHeal.
                    if (temp)
                    {
                        if (isBossRoom)
                        {
                            temp.OnBossRoomEntered();
                        }
                        else
                        {
                            temp.OnRoomEntered();
                        }
                        // The heal follows the room callback for each active hero, in boss rooms
                        // and ordinary rooms alike.
                        ApplyLakHeal(i);
                    }
                }
            }

            if (Summons.Count > 0)
            {
                // The loop runs from the last entry down, so if KillUnit takes an entry out of
                // Summons, the entries still to visit keep their indexes.
                for (int i = Summons.Count - 1; i >= 0; i--)
                {
                    if (Summons[i] != null)
                    {
                        // Only objects tagged summon are touched; null entries and other tags are
                        // left in the list as they are.
                        if (Summons[i].tag == "summon")
                        {
                            // Outside versus mode a summon whose ActorBase has a force other than
                            // 2 survives the room change, while one of force 2, or one with no
                            // ActorBase, is killed; in versus mode every tagged summon is killed.
                            if (!modePVP)
                            {
                                ActorBase temp = Summons[i].GetComponent<ActorBase>();
                                if (temp && temp.force != 2)
                                {
                                    continue;
                                }
                            }
                            KillUnit(Summons[i]);
                        }
                    }
                }
            }

            // Slots are reassigned only after the summon cleanup, for every active player.
            for (int j = 0; j < player_active.Length; j++)
            {
                if (GetPlayerIsActive(j))
                {
                    AssignHeroToSlot(j);
                }
            }

        }

        /// <summary>
        /// Waits a single frame and ends without doing anything else; ProcessRoomEntry starts it
        /// for boss rooms.
        /// </summary>
        IEnumerator RunRoomEntry()
        {
            yield return null;
        }


        /// <summary>
        /// Calls Activate on the RoomDoor of each direct child of the cell's room object that is
        /// tagged room_changer; deeper children are not searched, and an off-map cell does nothing.
        /// Each child with that tag is expected to carry a RoomDoor.
        /// </summary>
        void ActivateRoomDoors(float x, float y)
        {
            int roomIndex = GetRoomIndex((int)x, (int)y);
            if (roomIndex < 0 || roomIndex >= RoomStates.Length)
            {
                return;
            }

            foreach (Transform child in EnemyObjects[roomIndex].transform)
            {
                GameObject childObject = child.gameObject;
                if (childObject.tag == "room_changer")
                {
                    RoomDoor roomDoor = childObject.GetComponent<RoomDoor>();
                    roomDoor.Activate();
                }
            }

        }

        /// <summary>
        /// ProcessRoomEntry and EnterRoom both use this for the room in CurrentRoom.
        /// </summary>
        public void ActivateCurrentRoomDoors()
        {
            ActivateRoomDoors(CurrentRoom.x, CurrentRoom.y);
        }

        /// <summary>
        /// Moves the party one grid cell through doorObject. The RoomDoor's move_to uses the
        /// direction numbers of GetNeighbours; any value other than 0, 1 or 2 is taken as north (y
        /// + 1).
        /// </summary>
        public void MoveThroughDoor(GameObject doorObject)
        {
            // CanMove is cleared while EnterRoom runs and set again afterwards, so a call that
            // arrives while a move is still being processed returns here.
            if (!CanMove)
                return;

            // An object without a RoomDoor is not treated as a door, and no state has changed yet
            // when this returns.
            if (doorObject.GetComponent<RoomDoor>() == null)
                return;

            CanMove = false;

            int door_exit = doorObject.GetComponent<RoomDoor>().move_to;
            float targetX = CurrentRoom.x;
            float targetY = CurrentRoom.y;

            // Entry points are in room-local units from the room's corner, the room being 18 by 8:
            // the party always appears on the side opposite the door it used, for example (1, 4),
            // which is tile column 0, row 3 once the one-unit wall is counted.
            Vector2 entryPoint = new Vector2(0f, 0f);

            // Example: from room (2, 2), move_to 0 targets room (3, 2), and EnterRoom places a
            // single hero at (1 + 3 * 18, 4 + 2 * 8) = (55, 20).
            if (door_exit == 0)
            {
                targetX += 1f;
                entryPoint = new Vector2(1f, 4f);
            }
            else if (door_exit == 2)
            {
                targetX -= 1f;
                entryPoint = new Vector2(17f, 4f);
            }
            else if (door_exit == 1)
            {
                // Going south lowers y, as row 0 of the map is its bottom, so the party enters at
                // the top of the new room, (9, 7).
                targetY -= 1f;
                entryPoint = new Vector2(9f, 7f);
            }
            else
            {
                targetY += 1f;
                entryPoint = new Vector2(9f, 1f);
            }

            // The target cell is not checked here; bbh destroys the door on every side without a
            // neighbour, so a door that still exists leads to a room.
            EnterRoom(targetX, targetY, entryPoint);

            CanMove = true;
        }

        /// <summary>
        /// Makes (x, y) the current room. A non-negative entryPoint is a move: the room left
        /// behind, its floor marker and the shift timings are recorded, and the heroes are placed
        /// at entryPoint. A negative one, as bbh passes with (-1, -1), snaps the camera and minimap
        /// straight to the room and leaves the heroes where they are.
        /// </summary>
        void EnterRoom(float x, float y, Vector2 entryPoint)
        {
            // Every skill shield flag is reset on each room entry, before anything else changes.
            ResetShields();

            if (entryPoint.x >= 0f && entryPoint.y >= 0f)
            {
                // The index comes from CurrentRoom before it is overwritten below; PreviousRoom
                // and the shift copies are only set when that old cell lies on the map.
                int previousIndex = GetRoomIndex((int)CurrentRoom.x, (int)CurrentRoom.y);
                if (previousIndex >= 0 && previousIndex < RoomStates.Length)
                {
                    PreviousRoom = EnemyObjects[previousIndex];

                    // The shift timings in force when the room is left are kept as PrevShiftY and
                    // PrevShiftX.
                    PrevShiftY = ShiftY;
                    PrevShiftX = ShiftX;
                }

                // floor_last goes to the centre of the room being left, keeping its z: for room
                // (2, 2) that is (floor(2.5 * 18), floor(2.5 * 8)) = (45, 20).
                Vector2 lastFloorPos = new Vector2(Mathf.Floor((CurrentRoom.x + 0.5f) * RoomStepX), Mathf.Floor((CurrentRoom.y + 0.5f) * RoomStepY));
                floor_last.transform.position = new Vector3(lastFloorPos.x, lastFloorPos.y, floor_last.transform.position.z);
            }

            CurrentRoom = new Vector2(x, y);

            // The camera target is CameraOrigin moved by whole room steps, keeping the camera's
            // own z; for room (3, 2) it is CameraOrigin plus (54, 16).
            CameraTarget = new Vector3(CameraOrigin.x + x * RoomStepX, CameraOrigin.y + y * RoomStepY, transform.position.z);
            // The minimap target follows the camera's room step plus the minimap cell spacing
            // (0.3791 by 0.2167, the spacing bbh uses to place MinimapCells), from a base of
            // (-0.231, 8.7).
            MinimapTarget = new Vector3(-0.231f + x * 0.3791f + x * RoomStepX, 8.7f + y * 0.2167f + y * RoomStepY, Minimap_at_room.transform.position.z);
            // Only the x test decides the snap; during a move the camera and minimap stay where
            // they are, and only their targets change here.
            if (entryPoint.x < 0f)
            {
                transform.position = CameraTarget;

                Minimap_at_room.transform.position = MinimapTarget;
            }

            // floor_current marks the new room's centre by the same formula as floor_last.
            Vector2 currentFloorPos = new Vector2(Mathf.Floor((x + 0.5f) * RoomStepX), Mathf.Floor((y + 0.5f) * RoomStepY));
            floor_current.transform.position = new Vector3(currentFloorPos.x, currentFloorPos.y, floor_current.transform.position.z);

            // Neighbouring minimap cells are revealed before the index check below; RevealRoom
            // checks bounds itself.
            RevealNeighbours((int)x, (int)y);

            int roomIndex = GetRoomIndex((int)x, (int)y);
            // An off-map room stops here, after the camera targets and floor markers have already
            // moved.
            if (roomIndex < 0 || roomIndex >= RoomStates.Length)
                return;

            // Boss music starts on each entry into a boss room, built (13) or not (3), when
            // AudioEnabled is set; dungeons 6, 13 and 20 pass true as isFinalDungeon.
            if (RoomStates[roomIndex] == 3 || RoomStates[roomIndex] == 13)
            {
                bool isFinalDungeon = atDungeon == 6 || atDungeon == 13 || atDungeon == 20;
                if (AudioEnabled)
                    audioManager.PlayBossMusic(isFinalDungeon);
            }

            // bbh deactivates every room after building it, so this SetActive is what brings the
            // entered room and its children back.
            CurrentRoomObject = EnemyObjects[roomIndex];
            CurrentRoomObject.SetActive(true);

            // Start and treasure rooms, built or not, get their doors activated on entry; other
            // kinds do not from here.
            if (RoomStates[roomIndex] == 2 || RoomStates[roomIndex] == 12 || RoomStates[roomIndex] == 4 || RoomStates[roomIndex] == 14)
            {
                ActivateCurrentRoomDoors();
            }

            // The current cell is painted ActiveColor, and UpdateMinimap then returns every other
            // cell to ClearedColor, so the room left behind loses its highlight.
            MinimapCells[roomIndex].GetComponent<SpriteRenderer>().color = ActiveColor;
            UpdateMinimap();

            if (entryPoint.x >= 0f && entryPoint.y >= 0f)
            {
                // The spawn point is entryPoint plus the new room's world corner, at z -1. With
                // exactly one active player every object in players is moved there, active or not.
                Vector3 spawnPos = new Vector3(entryPoint.x + CurrentRoom.x * RoomStepX, entryPoint.y + CurrentRoom.y * RoomStepY, -1f);

                if (CountActivePlayers() == 1)
                {
                    foreach (GameObject player in players)
                    {
                        player.transform.position = spawnPos;
                    }
                }
                else
                {
                    // With two or more active players each active hero takes a corner 0.25 units
                    // from spawnPos: player 0 up-right, 1 down-right, 2 up-left, any other number
                    // down-left. Example: spawnPos (55, 20) puts player 1 at (55.25, 19.75). With
                    // no active player this branch runs too but moves no one.
                    float offset = 0.25f;
                    foreach (GameObject player in players)
                    {
                        // The component is used without a null test, so every object in players is
                        // expected to carry an obj_player.
                        var comp = player.GetComponent<obj_player>();
                        // The range check stops GetPlayerIsActive from being called with a
                        // PLAYER_number that lies outside player_active.
                        if (comp.PLAYER_number >= 0 && comp.PLAYER_number < player_active.Length)
                        {
                            if (GetPlayerIsActive(comp.PLAYER_number))
                            {
                                Vector3 targetPos = new Vector3(spawnPos.x, spawnPos.y, -1f);
                                switch (comp.PLAYER_number)
                                {
                                    case 0:
                                        targetPos.x += offset;
                                        targetPos.y += offset;
                                        break;
                                    case 1:
                                        targetPos.x += offset;
                                        targetPos.y -= offset;
                                        break;
                                    case 2:
                                        targetPos.x -= offset;
                                        targetPos.y += offset;
                                        break;
                                    default:
                                        targetPos.x -= offset;
                                        targetPos.y -= offset;
                                        break;
                                }
                                player.transform.position = targetPos;
                            }
                        }
                    }
                }
            }

            // TickAllAi runs last, once the room is active and the heroes are in place.
            TickAllAi();
        }

        /// <summary>
        /// Sets every entry of roomSkillShield to true; an empty array is left as it is.
        /// </summary>
        public void ResetShields()
        {
            for (int i = 0; i < roomSkillShield.Length; i++)
            {
                roomSkillShield[i] = true;
            }
        }

        /// <summary>
        /// Shows the minimap cell of each neighbouring room, using the direction order of
        /// GetNeighbours. Example: at (2, 2) with rooms to the east and north, cells (3, 2) and (2,
        /// 3) are shown.
        /// </summary>
        void RevealNeighbours(int x, int y)
        {
            bool[] neighbours = GetNeighbours(x, y);

            for (int i = 0; i <= 3; i++)
            {
                if (neighbours[i])
                {
                    int nx = x;
                    int ny = y;

                    if (i == 0)
                    {
                        nx++;
                    }
                    else if (i == 1)
                    {
                        ny--;
                    }
                    else if (i == 2)
                    {
                        nx--;
                    }
                    else
                    {
                        ny++;
                    }

                    RevealRoom(nx, ny);
                }
            }
        }

        /// <summary>
        /// Builds one room's content once. Off-map cells, empty cells and built cells return at
        /// once; otherwise the minimap cell is styled, GenerateRoomContent gets the first chance to
        /// build the room, and if it declines the tile codes are laid out, filled by the Place
        /// methods and turned into objects by SpawnRoomTiles. Either way the state gains 10, so a
        /// second call does nothing.
        /// </summary>
        void ExploreRoom(int x, int y)
        {
            if (x < 0 || y < 0 || x >= MapWidth || y >= MapHeight)
                return;

            int roomIndex = GetRoomIndex(x, y);

            if (roomIndex < 0 || roomIndex >= RoomStates.Length)
                return;

            if (RoomStates[roomIndex] == 0)
                return;

            // The 10 added at the end is the built mark, and testing for 10 or more makes every
            // built kind return here.
            if (RoomStates[roomIndex] >= 10)
                return;

            // The colour is always set, but sprites and visibility are only set when minimapImg
            // has at least three entries, because index 2 is used.
            MinimapCells[roomIndex].GetComponent<SpriteRenderer>().color = ClearedColor;
            if (minimapImg.Length > 2)
            {
                // Boss rooms use sprite 2, treasure rooms sprite 1, and every other kind sprite 0.
                if (RoomStates[roomIndex] == 3)
                {
                    MinimapCells[roomIndex].GetComponent<SpriteRenderer>().sprite = minimapImg[2];
                }
                else if (RoomStates[roomIndex] == 4)
                {
                    MinimapCells[roomIndex].GetComponent<SpriteRenderer>().sprite = minimapImg[1];
                }
                else
                {
                    MinimapCells[roomIndex].GetComponent<SpriteRenderer>().sprite = minimapImg[0];
                }

                // The start room's cell is shown from the outset and a boss cell only when
                // HasTricksterBonusOne is true; other cells stay hidden until RevealRoom reaches
                // them.
                if (RoomStates[roomIndex] == 2)
                {
                    MinimapCells[roomIndex].SetActive(true);
                }

                if (RoomStates[roomIndex] == 3)
                {
                    if (HasTricksterBonusOne())
                        MinimapCells[roomIndex].SetActive(true);
                }
            }

            // Arrays are reference types, so tiles is the room's map_tiles row itself (the row bbh
            // zeroed) and every write by the Place methods lands there; passing it by ref also
            // lets a callee hand back a different array.
            int[] tiles = map_tiles[roomIndex];

            // true means the room was built by hand: a boss room whose stage tiles were built, or
            // a tutorial room. None of the generation below then runs, but the state still gains
            // 10.
            bool handled = GenerateRoomContent(ref tiles, x, y, roomIndex, RoomStates[roomIndex]);
            if (handled)
            {
                RoomStates[roomIndex] += 10;
                return;
            }

            // Versus rooms get cross floor (1) along either rows 0 and 6 or a single row from 2 to
            // 4, and always along columns 0 and 16.
            if (modePVP)
            {
                int column = 0;
                // Random.Range with ints excludes its upper bound, so 1 to 100 against 50 gives an
                // even chance.
                if (Random.Range(1, 101) <= 50)
                {
                    int row = 0;

                    for (int i = 0; i < tiles_width; i++)
                    {
                        tiles[row * tiles_width + i] = 1;
                    }

                    row = 6;

                    for (int i = 0; i < tiles_width; i++)
                    {
                        tiles[row * tiles_width + i] = 1;
                    }
                }
                else
                {
                    // Row 2, 3 or 4, the bound 5 being excluded.
                    int row = Random.Range(2, 5);

                    for (int i = 0; i < tiles_width; i++)
                    {
                        tiles[row * tiles_width + i] = 1;
                    }
                }

                column = 0;
                for (int i = 0; i < tiles_height; i++)
                {
                    tiles[i * tiles_width + column] = 1;
                }

                column = 16;
                for (int i = 0; i < tiles_height; i++)
                {
                    tiles[i * tiles_width + column] = 1;
                }


                // The four 2 by 2 corners (rows 0-1 and 5-6, columns 0-1 and 15-16) are set to 2
                // last, overwriting any cross floor there, so none of the Place methods puts
                // anything in them.
                for (int i = 0; i <= 6; i++)
                {
                    if (i < 2 || i > 4)
                    {
                        for (int j = 0; j <= 16; j++)
                        {
                            if (j < 2 || j > 14)
                            {
                                tiles[i * tiles_width + j] = 2;
                            }
                        }
                    }
                }
            }
            else
            {
                // Ordinary rooms get a cross of floor 1: one full row from 1 to 5 and one full
                // column from 6 to 10. Example: row 3 and column 8 mark indices 51 to 67 and every
                // 17th index from 8 to 110.
                int row = Random.Range(1, 6);
                int column = Random.Range(6, 11);

                for (int col = 0; col < tiles_width; col++)
                {
                    tiles[row * tiles_width + col] = 1;
                }

                for (int r = 0; r < tiles_height; r++)
                {
                    tiles[r * tiles_width + column] = 1;
                }

                bool[] neighbours = GetNeighbours(x, y);

                // Start, boss and treasure rooms keep the centre block, rows 2-4 by columns 6-10,
                // clear (2).
                if (RoomStates[roomIndex] == 2 || RoomStates[roomIndex] == 3 || RoomStates[roomIndex] == 4)
                {
                    for (int i = 2; i <= 4; i++)
                    {
                        for (int j = 6; j <= 10; j++)
                        {
                            tiles[i * tiles_width + j] = 2;
                        }
                    }
                }

                // Each side with a neighbour keeps its doorway clear: north rows 5-6 and south
                // rows 0-1 over columns 7-9, east columns 15-16 and west columns 0-1 over rows
                // 2-4. Row 0 is the room's bottom, matching the south door at y - 1.
                if (neighbours[3])
                {
                    for (int i = 5; i <= 6; i++)
                    {
                        for (int j = 7; j <= 9; j++)
                        {
                            tiles[i * tiles_width + j] = 2;
                        }
                    }
                }

                if (neighbours[1])
                {
                    for (int i = 0; i <= 1; i++)
                    {
                        for (int j = 7; j <= 9; j++)
                        {
                            tiles[i * tiles_width + j] = 2;
                        }
                    }
                }

                if (neighbours[0])
                {
                    for (int i = 2; i <= 4; i++)
                    {
                        for (int j = 15; j <= 16; j++)
                        {
                            tiles[i * tiles_width + j] = 2;
                        }
                    }
                }

                if (neighbours[2])
                {
                    for (int i = 2; i <= 4; i++)
                    {
                        for (int j = 0; j <= 1; j++)
                        {
                            tiles[i * tiles_width + j] = 2;
                        }
                    }
                }
            }

            // enemyCount is shared by all PlaceEnemies passes and then tells PlaceItems whether to
            // add an extra pot or crate.
            int enemyCount = 0;

            // Only kinds 1, 3, 5 and 6 get obstacles and enemies; start and treasure rooms go
            // straight to items. Obstacles come first and only take free floor (0), so enemies can
            // still land on the cross but never on an obstacle.
            if (RoomStates[roomIndex] == 1 || RoomStates[roomIndex] == 3 || RoomStates[roomIndex] == 5 || RoomStates[roomIndex] == 6)
            {
                PlaceObstacles(ref tiles, RoomStates[roomIndex]);

                PlaceEnemies(ref tiles, RoomStates[roomIndex], ref enemyCount);

                // A first pass that places two enemies earns three more passes, up to eight
                // enemies in all; after one or none there are no more passes.
                if (enemyCount > 1)
                {
                    PlaceEnemies(ref tiles, RoomStates[roomIndex], ref enemyCount);
                    PlaceEnemies(ref tiles, RoomStates[roomIndex], ref enemyCount);
                    PlaceEnemies(ref tiles, RoomStates[roomIndex], ref enemyCount);
                }
            }

            // PlaceItems runs for every kind that gets this far, which is where treasure and
            // statue rooms get their centre piece.
            PlaceItems(ref tiles, RoomStates[roomIndex], enemyCount);

            // The chest comes after the items, so it competes with pots and crates for the
            // remaining free floor.
            if (RoomStates[roomIndex] == 1 || RoomStates[roomIndex] == 6)
            {
                PlaceChest(ref tiles, RoomStates[roomIndex]);
            }

            // SpawnRoomTiles reads the finished codes, so a code written after this call would
            // never become an object.
            SpawnRoomTiles(ref tiles, x, y, roomIndex, RoomStates[roomIndex]);

            RoomStates[roomIndex] += 10;
        }

        /// <summary>
        /// Shows the minimap cell of (x, y) when it lies on the map and holds a room; showing an
        /// already visible cell changes nothing.
        /// </summary>
        void RevealRoom(int x, int y)
        {
            if (x < 0 || y < 0 || x >= MapWidth || y >= MapHeight)
                return;

            int roomIndex = GetRoomIndex(x, y);

            if (roomIndex < 0 || roomIndex >= RoomStates.Length)
                return;

            if (RoomStates[roomIndex] == 0)
                return;

            MinimapCells[roomIndex].SetActive(true);
        }

        /// <summary>
        /// Builds boss rooms and tutorial rooms by hand and reports whether it did; false makes
        /// ExploreRoom generate the room from tile codes. origin is the world position of tile (0,
        /// 0), one unit inside the room's corner, and every object here stands at origin plus a
        /// tile column and row.
        /// </summary>
        bool GenerateRoomContent(ref int[] tiles, int x, int y, int roomIndex, int roomType)
        {
            GameObject room = EnemyObjects[roomIndex];
            Vector2 origin = new Vector2(x * RoomStepX + 1f, y * RoomStepY + 1f);

            int playerCount = CountActivePlayers();

            // For a boss room the result is whatever BuildStageTiles returns; only when it built
            // the room does floor_boss go down under fix_objs at the centre tile (17 / 2, 7 / 2) =
            // (8, 3), recorded in PickupObjects.
            if (roomType == 3 || roomType == 13)
            {
                bool built = BuildStageTiles(ref tiles, x, y, roomIndex, room, origin, playerCount);

                if (built)
                {
                    GameObject floor = GameHelpers.SpawnPooled(fix_objs, "floor_boss", origin.x + tiles_width / 2, origin.y + tiles_height / 2);
                    PickupObjects.Add(floor);

                    UpdateAbyssTiles(room, roomIndex);
                }

                return built;
            }
            else
            {
                // In the tutorial, layouts 6, 8 and 9 are generated like ordinary rooms, layout 0,
                // the start, gets no content, and the other layouts that reach here are built
                // below. None of them writes into tiles; they spawn objects directly.
                if (IsTutorialStage())
                {
                    if (RoomLayouts[roomIndex] == 6 || RoomLayouts[roomIndex] == 8 || RoomLayouts[roomIndex] == 9)
                        return false;

                    // Layout 1: a hint at tile (14, 3) and torches at (7, 6), (9, 6) and (2, 3),
                    // given as column and row; the loops only visit rows 3 to 6.
                    if (RoomLayouts[roomIndex] == 1)
                    {
                        GameObject hint = GameHelpers.SpawnPooled(room, "Tutorial/qm0", origin.x + 14f, origin.y + 3f);
                        BuffedObjects.Add(hint);

                        for (int i = 3; i <= 6; i++)
                        {
                            for (int j = 0; j < tiles_width; j++)
                            {
                                float rowPos = i;
                                float colPos = j;

                                if (i == 6)
                                {
                                    switch (j)
                                    {
                                        case 7:
                                        case 9:
                                            GameObject torch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + colPos, origin.y + rowPos);
                                            BuffedObjects.Add(torch);
                                            break;
                                    }
                                }
                                if (i == 3)
                                {
                                    if (j == 2)
                                    {
                                        GameObject torch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + colPos, origin.y + rowPos);
                                        BuffedObjects.Add(torch);
                                    }
                                }

                            }
                        }
                    }
                    else if (RoomLayouts[roomIndex] == 2)
                    {
                        // Layout 2: a hint at (2, 1), a Ghost0 at (2, 4) and a HeadlessTutNoShield
                        // at (14, 4), with torches at (2, 5), (14, 5) and (14, 1). Enemy positions
                        // are passed as column and row, as SpawnRoomTiles does.
                        GameObject hint = GameHelpers.SpawnPooled(room, "Tutorial/qm1", origin.x + 2f, origin.y + 1f);
                        BuffedObjects.Add(hint);


                        string[] enemyNames = { "Ghost0" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 2f, 4f, playerCount, enemyNames);
                        enemyNames = new string[] { "HeadlessTutNoShield" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 14f, 4f, playerCount, enemyNames);

                        for (int i = 0; i <= 6; i++)
                        {
                            for (int j = 0; j < tiles_width; j++)
                            {
                                float rowPos = i;
                                float colPos = j;


                                // Low destructibles fill column 11 on every row, column 5 on rows
                                // 2-6, and columns 4 and 12 on rows 2-3.
                                if ((j == 4 && i >= 2 && i <= 3) || (j == 5 && i >= 2 && i <= 6) || (j == 11 && i >= 0 && i <= 6) || (j == 12 && i >= 2 && i <= 3))
                                {
                                    // Random.Range(0, 6) picks one of the six low destructibles,
                                    // 0_low_0 to 0_low_5.
                                    GameObject block = GameHelpers.SpawnPooled(room, "Destrs/0_low_" + UnityEngine.Random.Range(0, 6), origin.x + colPos, origin.y + rowPos);
                                    BuffedObjects.Add(block);
                                }

                                if (i == 5)
                                {
                                    switch (j)
                                    {
                                        case 2:
                                        case 14:
                                            GameObject torch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + colPos, origin.y + rowPos);
                                            BuffedObjects.Add(torch);
                                            break;
                                    }
                                }
                                if (i == 1)
                                {
                                    if (j == 14)
                                    {
                                        GameObject torch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + colPos, origin.y + rowPos);
                                        BuffedObjects.Add(torch);
                                    }
                                }
                            }
                        }
                    }
                    else if (RoomLayouts[roomIndex] == 3)
                    {
                        // Layout 3: a hint at (3, 5), a HeadlessTutShieldX at (13, 5) and a
                        // HeadlessTutShieldA at (13, 1).
                        GameObject hint = GameHelpers.SpawnPooled(room, "Tutorial/qm2", origin.x + 3f, origin.y + 5f);
                        BuffedObjects.Add(hint);

                        string[] enemyNames = { "HeadlessTutShieldX" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 13f, 5f, playerCount, enemyNames);
                        enemyNames = new string[] { "HeadlessTutShieldA" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 13f, 1f, playerCount, enemyNames);

                        for (int i = 0; i <= 6; i++)
                        {
                            for (int j = 0; j < tiles_width; j++)
                            {
                                float rowPos = i;
                                float colPos = j;

                                // Pits fill each corner in steps: three tiles on rows 0 and 6, two
                                // on rows 1 and 5 and one on rows 2 and 4, leaving row 3 open from
                                // wall to wall.
                                if (((i == 0 || i == 6) && (j <= 2 || j >= 14)) || ((i == 1 || i == 5) && (j <= 1 || j >= 15)) || ((i == 2 || i == 4) && (j == 0 || j == 16)))
                                {
                                    GameObject abyss = GameHelpers.SpawnPooled(room, "Room/abyss", origin.x + colPos, origin.y + rowPos);
                                    Abysses.Add(abyss);
                                }

                                // Columns 7-9 hold low destructibles on every row, so the room is
                                // split in two.
                                if (j >= 7 && j <= 9)
                                {
                                    GameObject block = GameHelpers.SpawnPooled(room, "Destrs/0_low_" + UnityEngine.Random.Range(0, 6), origin.x + colPos, origin.y + rowPos);
                                    BuffedObjects.Add(block);
                                }
                                if (i == 1)
                                {
                                    if (j == 3)
                                    {
                                        GameObject torch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + colPos, origin.y + rowPos);
                                        BuffedObjects.Add(torch);
                                    }
                                }
                            }
                        }
                    }
                    else if (RoomLayouts[roomIndex] == 10)
                    {
                        // Layout 10: a hint at (8, 1), a HeadlessTutShieldB at (5, 5) and a
                        // HeadlessTutShieldY at (11, 5).
                        GameObject hint = GameHelpers.SpawnPooled(room, "Tutorial/qm3", origin.x + 8f, origin.y + 1f);
                        BuffedObjects.Add(hint);

                        string[] enemyNames = { "HeadlessTutShieldB" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 5f, 5f, playerCount, enemyNames);
                        enemyNames = new string[] { "HeadlessTutShieldY" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 11f, 5f, playerCount, enemyNames);

                        for (int i = 0; i <= 6; i++)
                        {
                            for (int j = 0; j < tiles_width; j++)
                            {
                                float rowPos = i;
                                float colPos = j;

                                // Pits cover columns 0-2 and 14-16 on rows 0-1 and 4-6, leaving
                                // rows 2 and 3 open along both side walls, where the torches
                                // stand.
                                if ((i <= 1 || i >= 4) && (j <= 2 || j >= 14))
                                {
                                    GameObject abyss = GameHelpers.SpawnPooled(room, "Room/abyss", origin.x + colPos, origin.y + rowPos);
                                    Abysses.Add(abyss);
                                }

                                // Row 4, columns 3 to 13, becomes a line of low destructibles
                                // between the pits.
                                if (i == 4)
                                {
                                    if (j >= 3 && j <= 13)
                                    {
                                        GameObject block = GameHelpers.SpawnPooled(room, "Destrs/0_low_" + UnityEngine.Random.Range(0, 6), origin.x + colPos, origin.y + rowPos);
                                        BuffedObjects.Add(block);
                                    }
                                }
                                if (i == 2)
                                {
                                    if (j == 1 || j == 15)
                                    {
                                        GameObject torch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + colPos, origin.y + rowPos);
                                        BuffedObjects.Add(torch);
                                    }
                                }
                            }
                        }
                    }
                    else if (RoomLayouts[roomIndex] == 4)
                    {
                        // Layout 4: a hint at (8, 1), a HeadlessTutShieldB at (14, 3), a Skeleton0
                        // at (8, 3) and a HeadlessTutShieldA at (8, 6).
                        GameObject hint = GameHelpers.SpawnPooled(room, "Tutorial/qm4", origin.x + 8f, origin.y + 1f);
                        BuffedObjects.Add(hint);

                        string[] enemyNames = { "HeadlessTutShieldB" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 14f, 3f, playerCount, enemyNames);
                        enemyNames = new string[] { "Skeleton0" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 8f, 3f, playerCount, enemyNames);
                        enemyNames = new string[] { "HeadlessTutShieldA" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 8f, 6f, playerCount, enemyNames);

                        for (int i = 0; i <= 6; i++)
                        {
                            for (int j = 0; j < tiles_width; j++)
                            {
                                float rowPos = i;
                                float colPos = j;

                                // Pits fill row 2 from column 5 to 11, columns 7-9 on rows 4 and
                                // 5, and columns 5 and 11 on row 1.
                                if (((i == 2 || i == 4 || i == 5) && (j >= 7 && j <= 9)) || (i == 1 && (j == 5 || j == 11)) || (i == 2 && (j == 5 || j == 6 || j == 10 || j == 11)))
                                {
                                    GameObject abyss = GameHelpers.SpawnPooled(room, "Room/abyss", origin.x + colPos, origin.y + rowPos);
                                    Abysses.Add(abyss);
                                }

                                // Rows 5-6 in columns 0-4 and 12-16 are filled with props: torches
                                // at (4, 5) and (12, 5), low destructibles elsewhere.
                                if (i == 5 || i == 6)
                                {
                                    if (j <= 4 || j >= 12)
                                    {
                                        GameObject prop;
                                        if ((i == 5 && j == 4) || (i == 5 && j == 12))
                                        {
                                            prop = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + colPos, origin.y + rowPos);
                                        }
                                        else
                                        {
                                            prop = GameHelpers.SpawnPooled(room, "Destrs/0_low_" + UnityEngine.Random.Range(0, 6), origin.x + colPos, origin.y + rowPos);
                                        }
                                        BuffedObjects.Add(prop);
                                    }
                                }
                            }
                        }

                        // Two tall destructibles, 0_high_0 at (2, 1) and 0_high_1 at (14, 1), come
                        // after the loops.
                        GameObject leftPillar = GameHelpers.SpawnPooled(room, "Destrs/0_high_0", origin.x + 2f, origin.y + 1f);
                        BuffedObjects.Add(leftPillar);

                        GameObject rightPillar = GameHelpers.SpawnPooled(room, "Destrs/0_high_1", origin.x + 14f, origin.y + 1f);
                        BuffedObjects.Add(rightPillar);
                    }
                    else if (RoomLayouts[roomIndex] == 5)
                    {
                        // Layout 5: a hint at (11, 1), a Spider1 at (12, 5) and a Skeleton0 at
                        // both (6, 1) and (12, 3).
                        GameObject hint = GameHelpers.SpawnPooled(room, "Tutorial/qm5", origin.x + 11f, origin.y + 1f);
                        BuffedObjects.Add(hint);

                        string[] enemyNames = { "Spider1" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 12f, 5f, playerCount, enemyNames);
                        enemyNames = new string[] { "Skeleton0" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 6f, 1f, playerCount, enemyNames);
                        enemyNames = new string[] { "Skeleton0" };
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, 12f, 3f, playerCount, enemyNames);
                        

                        for (int i = 0; i <= 6; i++)
                        {
                            for (int j = 0; j < tiles_width; j++)
                            {
                                float rowPos = i;
                                float colPos = j;

                                // Pits cover columns 15-16 on rows 3-5 plus tile (14, 4), and
                                // columns 0-3 on rows 0-1.
                                if ((i>=3 && i<=5 && j>=15) || (i==4 && j==14) || (i<=1 && j<=3))
                                {
                                    GameObject abyss = GameHelpers.SpawnPooled(room, "Room/abyss", origin.x + colPos, origin.y + rowPos);
                                    Abysses.Add(abyss);
                                }
                                
                                // Props fill columns 0-3 on rows 5-6, columns 7-9 on rows 3-5 and
                                // columns 13-16 on rows 0-1; the corner tiles (0, 6) and (16, 0)
                                // get the tall 0_high_0 and 0_high_1, every other one a low
                                // destructible.
                                if((i==5 || i==6) && j<=3 || ((i>=3 && i<=5) && (j>=7 && j<=9)) || (i<=1 && j>=13))
                                {
                                    if (i == 6 && j == 0)
                                    {
                                        GameObject prop = GameHelpers.SpawnPooled(room, "Destrs/0_high_0", origin.x + colPos, origin.y + rowPos);
                                        BuffedObjects.Add(prop);
                                    }
                                    else if (i == 0 && j == 16)
                                    {
                                        GameObject prop = GameHelpers.SpawnPooled(room, "Destrs/0_high_1", origin.x + colPos, origin.y + rowPos);
                                        BuffedObjects.Add(prop);
                                    }
                                    else
                                    {
                                        GameObject prop = GameHelpers.SpawnPooled(room, "Destrs/0_low_" + UnityEngine.Random.Range(0, 6), origin.x + colPos, origin.y + rowPos);
                                        BuffedObjects.Add(prop);
                                    }
                                }
                            }
                        }

                        // Two torches stand at (2, 4) and (2, 2), just above the pits in the
                        // lower-left corner.
                        GameObject upperTorch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + 2f, origin.y + 4f);
                        BuffedObjects.Add(upperTorch);

                        GameObject lowerTorch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + 2f, origin.y + 2f);
                        BuffedObjects.Add(lowerTorch);
                    }
                    else if (RoomLayouts[roomIndex] == 7)
                    {
                        // Layout 7, the treasure room of the tutorial path: a hint at (2, 5) and
                        // tall 0_high_1 props at columns 14-15 on rows 1 and 5.
                        GameObject hint = GameHelpers.SpawnPooled(room, "Tutorial/qm6", origin.x + 2f, origin.y + 5f);
                        BuffedObjects.Add(hint);

                        for (int i = 1; i <= 6; i++)
                        {
                            for (int j = 0; j < tiles_width; j++)
                            {
                                float rowPos = i;
                                float colPos = j;

                                if((i==1 || i==5) && (j==14 || j==15))
                                {
                                    GameObject prop = GameHelpers.SpawnPooled(room, "Destrs/0_high_1", origin.x + colPos, origin.y + rowPos);
                                    BuffedObjects.Add(prop);
                                }
                            }
                        }

                        // The big treasure stands at the centre tile (8, 3), with torches two
                        // columns either side at (6, 3) and (10, 3), and floor_treasure goes under
                        // fix_objs at the same centre.
                        GameObject giant = GameHelpers.SpawnPooled(room, "Destrs/0_giant", origin.x + tiles_width/2, origin.y + tiles_height/2);
                        BuffedObjects.Add(giant);

                        GameObject leftTorch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + 6f, origin.y + tiles_height/2);
                        BuffedObjects.Add(leftTorch);

                        GameObject rightTorch = GameHelpers.SpawnPooled(room, "Destrs/0_torch_0", origin.x + 10f, origin.y + tiles_height / 2);
                        BuffedObjects.Add(rightTorch);

                        GameObject floor = GameHelpers.SpawnPooled(fix_objs, "floor_treasure", origin.x + tiles_width / 2, origin.y + tiles_height / 2);
                        PickupObjects.Add(floor);
                    }

                    // Every built layout, and layout 0 which adds nothing, ends here with the
                    // room's pits updated and true returned.
                    UpdateAbyssTiles(room, roomIndex);

                    return true;
                }

                // Outside the tutorial, any room that is not a boss room is generated from tile
                // codes.
                return false;
            }
        }

        /// <summary>
        /// Starts the stage atDungeon/atDungeonStage: the previous stage's rooms go, the room map is
        /// laid out, every room is built and explored (its content made), and the heroes stand in
        /// the start room. The loading screen closes on the next frame.
        /// </summary>
        public void bbh()
        {
            // A room holds 17 by 7 tiles (a map_tiles row of 119) inside one unit of wall, and the
            // rooms lie on a 5 by 5 grid with one map_tiles row per cell.
            tiles_width = 17;
            // With these sizes, tile (j, i) of room (x, y) lies at world (x * 18 + 1 + j, y * 8 +
            // 1 + i).
            tiles_height = 7;
            RoomStepX = 18f;
            RoomStepY = 8f;
            MapWidth = 5;
            MapHeight = 5;
            // A room that is left is hidden after ShiftX seconds; for ShiftY seconds the game
            // counts as moving between rooms.
            ShiftX = 0.5f;
            ShiftY = 0.3f;
            tolerance = 0.1f;
            // Minimap cells are greyed to 60 % once visited, and ActiveColor marks the current
            // one.
            ClearedColor = new Color(0.6f, 0.6f, 0.6f, 1f);
            ActiveColor = Color.white;
            accentTint = new Color(0.5f, 0f, 0f, 1f);
            // CanMove starts true so MoveThroughDoor accepts the first door of the stage.
            CanMove = true;
            AudioEnabled = true;
            RefreshTutorialState();

            // The rooms of the previous stage go with all they hold, and so do the floors of its
            // boss and treasure rooms, which lie under fix_objs.
            if (EnemyObjects != null)
            {
                // EnemyObjects and MinimapCells share indexes, so each room's minimap cell is
                // destroyed with it; empty cells hold null in both.
                for (int i = 0; i < EnemyObjects.Count; i++)
                {
                    if (EnemyObjects[i] != null)
                    {
                        Destroy(EnemyObjects[i]);
                        Destroy(MinimapCells[i]);
                    }
                }
                foreach (GameObject floor in PickupObjects)
                {
                    if (floor.tag == "floor")
                    {
                        Destroy(floor);
                    }
                }
            }
            // Summons and PropObjects are only created when Summons is still null and are carried
            // from stage to stage; every list below starts empty on each call.
            if (Summons == null)
            {
                Summons = new List<GameObject>();
                PropObjects = new List<GameObject>();
            }
            EnemyObjects = new List<GameObject>();
            MinimapCells = new List<GameObject>();
            PickupObjects = new List<GameObject>();
            Abysses = new List<GameObject>();
            BuffedObjects = new List<GameObject>();
            ChestObjects = new List<GameObject>();
            ShopObjects = new List<GameObject>();
            roomCleared = new List<bool>();

            // RoomIndexes lists the rooms' cells in the order they were laid out, and RoomLayouts
            // gives each cell that number. The first room is the start (2), the last the boss
            // room (3).
            int cells = MapWidth * MapHeight;
            // A RoomStates entry of 0 means no room; RoomIndexes past roomCount and the
            // RoomLayouts of empty cells stay 0.
            RoomStates = new int[cells];
            RoomIndexes = new int[cells];
            RoomLayouts = new int[cells];
            int roomCount;
            if (modePVP)
            {
                // A versus arena is a single room, the start room, in the middle of the map.
                roomCount = 1;
                // MapWidth / 2 and MapHeight / 2 are both 2, so the arena is cell 12; since it is
                // both first and last room, the lines after the branches mark it boss and then
                // overwrite that with start.
                RoomIndexes[0] = GetRoomIndex(MapWidth / 2, MapHeight / 2);
            }
            else if (IsTutorialStage())
            {
                // The tutorial's rooms lie on a fixed path: up from the first hint, then east
                // through the lessons to a fork, the treasure (layout 7) up and the boss down.
                int[] pathX = { 0, 1, 1, 1, 3, 4, 4, 4, 4, 4, 2, 3 };
                int[] pathY = { 0, 0, 1, 2, 2, 2, 3, 4, 1, 0, 2, 0 };
                roomCount = pathX.Length;
                // Each path cell becomes kind 1 and takes its place on the path as its layout
                // number, so layout 11 at (3, 0) ends up as the boss room.
                for (int k = 0; k < roomCount; k++)
                {
                    int cell = GetRoomIndex(pathX[k], pathY[k]);
                    RoomStates[cell] = 1;
                    RoomIndexes[k] = cell;
                    RoomLayouts[cell] = k;
                }
                // Path place 7, cell (4, 4), becomes the treasure room that layout 7 furnishes.
                RoomStates[RoomIndexes[7]] = 4;
            }
            else
            {
                // Twelve rooms, two more with each stage. Each room grows out of the one laid out
                // before it, or out of an earlier one where that is boxed in, and the boss room at
                // the end of the walk lies farthest from the start. One room on the way holds a
                // treasure (4); the others hold enemies, with a chest in rooms 6 and maybe in 1.
                // Every third stage or so, and every stage with the halo (HasTricksterBonusTwo),
                // one of them also holds a statue with an angel or demon to free (5).
                roomCount = 12 + 2 * atDungeonStage;
                // kinds gives kind 1 three chances in four and kind 6 one in four; stepX and stepY
                // follow the direction order of GetNeighbours.
                int[] kinds = { 1, 1, 1, 6 };
                int[] stepX = { 1, 0, -1, 0 };
                int[] stepY = { 0, -1, 0, 1 };
                RoomIndexes[0] = GetRoomIndex(MapWidth / 2, MapHeight / 2);
                RoomStates[RoomIndexes[0]] = 1;
                // Each new room tries the four cells around room k - 1, starting in a random
                // direction and turning through the others; the first empty cell on the map is
                // taken. If all four are taken or off the map, from becomes a random earlier room
                // and the search repeats. Example: with room k - 1 at (4, 2) and dir 0, east (5,
                // 2) is off the map, so south (4, 1) is tried next.
                for (int k = 1; k < roomCount; k++)
                {
                    int from = k - 1;
                    int next = -1;
                    while (next < 0)
                    {
                        int fx = RoomIndexes[from] % MapWidth;
                        int fy = RoomIndexes[from] / MapWidth;
                        int dir = Random.Range(0, 4);
                        for (int d = 0; d < 4 && next < 0; d++)
                        {
                            // A cell of -1 is rejected before RoomStates is read.
                            int cell = GetRoomIndex(fx + stepX[(dir + d) % 4], fy + stepY[(dir + d) % 4]);
                            if (cell >= 0 && RoomStates[cell] == 0)
                            {
                                next = cell;
                            }
                        }
                        // This draw is only used when no cell was found, since the loop ends as
                        // soon as next is set.
                        from = Random.Range(0, k);
                    }
                    // The new room's layout number is its place in the walk.
                    RoomStates[next] = kinds[Random.Range(0, kinds.Length)];
                    RoomIndexes[k] = next;
                    RoomLayouts[next] = k;
                }
                // The walk ends at the room with the most doors to pass from the start (the first
                // laid out of those, unless the last one is): it trades places with the last room.
                int[] doorsToPass = new int[cells];
                // doorsToPass is filled by a breadth-first search from the start room through
                // neighbouring rooms; -1 marks a cell not reached, so empty cells stay -1.
                for (int cell = 0; cell < cells; cell++)
                {
                    doorsToPass[cell] = -1;
                }
                doorsToPass[RoomIndexes[0]] = 0;
                Queue<int> reached = new Queue<int>();
                reached.Enqueue(RoomIndexes[0]);
                while (reached.Count > 0)
                {
                    int cell = reached.Dequeue();
                    bool[] doors = GetNeighbours(cell % MapWidth, cell / MapWidth);
                    for (int d = 0; d < 4; d++)
                    {
                        int other = GetRoomIndex(cell % MapWidth + stepX[d], cell / MapWidth + stepY[d]);
                        // other is only read when doors[d] is true, which GetNeighbours only gives
                        // for a cell on the map.
                        if (doors[d] && doorsToPass[other] < 0)
                        {
                            doorsToPass[other] = doorsToPass[cell] + 1;
                            reached.Enqueue(other);
                        }
                    }
                }
                // Only a strictly greater distance moves end, so ties keep the earlier choice.
                // Example: if the last room is 3 doors away and rooms 4 and 7 are both 5 away, end
                // becomes 4.
                int end = roomCount - 1;
                for (int k = 1; k < roomCount; k++)
                {
                    if (doorsToPass[RoomIndexes[k]] > doorsToPass[RoomIndexes[end]])
                    {
                        end = k;
                    }
                }
                // The swap keeps each cell's RoomLayouts equal to its place in RoomIndexes; when
                // end is already the last place it changes nothing.
                int farthest = RoomIndexes[end];
                RoomIndexes[end] = RoomIndexes[roomCount - 1];
                RoomLayouts[RoomIndexes[end]] = end;
                RoomIndexes[roomCount - 1] = farthest;
                RoomLayouts[farthest] = roomCount - 1;
                // Random.Range excludes its upper bound, so the treasure room is drawn from places
                // 1 to roomCount - 2 and is never the start or the boss room.
                RoomStates[RoomIndexes[Random.Range(1, roomCount - 1)]] = 4;
                if (HasTricksterBonusTwo() || Random.Range(0, 3) == 0)
                {
                    // The statue draw repeats until it misses the treasure room, and it replaces
                    // whatever kind 1 or 6 room it lands on.
                    int statueRoom = RoomIndexes[Random.Range(1, roomCount - 1)];
                    while (RoomStates[statueRoom] == 4)
                    {
                        statueRoom = RoomIndexes[Random.Range(1, roomCount - 1)];
                    }
                    RoomStates[statueRoom] = 5;
                }
            }
            // The boss mark comes before the start mark, so when both name one cell, as in versus
            // mode, that room is the start.
            RoomStates[RoomIndexes[roomCount - 1]] = 3;
            RoomStates[RoomIndexes[0]] = 2;

            // Each room gets a wall on every side, the door wall and a door where a neighbour lies
            // behind it, and a minimap cell that stays hidden until the room is revealed.
            string[] sides = { "right", "bottom", "left", "top" };
            // Every cell, empty or not, adds a null room, a null minimap cell and a false
            // roomCleared entry, so these lists are indexed like RoomStates. map_tiles needs a row
            // for each cell, and each row is reset to 0 before ExploreRoom writes into it.
            for (int cell = 0; cell < cells; cell++)
            {
                EnemyObjects.Add(null);
                MinimapCells.Add(null);
                roomCleared.Add(false);
                for (int j = 0; j < map_tiles[cell].Length; j++)
                {
                    map_tiles[cell][j] = 0;
                }
                if (RoomStates[cell] == 0)
                {
                    continue;
                }
                int x = cell % MapWidth;
                int y = cell / MapWidth;
                // The room prefab stands at its cell's corner, x * 18 and y * 8, under Rooms.
                GameObject room = GameHelpers.SpawnPooled(Rooms, "Room/room", x * RoomStepX, y * RoomStepY);
                bool[] neighbours = GetNeighbours(x, y);
                // sides follows the direction order of GetNeighbours, so neighbours[i] decides
                // side sides[i]: with a neighbour the plain wall goes and the door wall stays,
                // without one the door wall and the door go and the plain wall stays. Whichever
                // wall stays is added to PickupObjects.
                for (int i = 0; i < 4; i++)
                {
                    GameObject wall = room.transform.Find("walls_" + sides[i]).gameObject;
                    GameObject doorWall = room.transform.Find("walls_" + sides[i] + "_door").gameObject;
                    if (neighbours[i])
                    {
                        Destroy(wall);
                        PickupObjects.Add(doorWall);
                    }
                    else
                    {
                        Destroy(doorWall);
                        Destroy(room.transform.Find("door_" + sides[i]).gameObject);
                        PickupObjects.Add(wall);
                    }
                }
                EnemyObjects[cell] = room;
                // Minimap cells are spaced 0.3791 by 0.2167 from the Minimap's position, the same
                // spacing EnterRoom uses for MinimapTarget, and start hidden.
                MinimapCells[cell] = GameHelpers.SpawnPooled(Minimap, "Room/minimap_cell", Minimap.transform.position.x + x * 0.3791f, Minimap.transform.position.y + y * 0.2167f);
                MinimapCells[cell].SetActive(false);
            }

            // All rooms are made now, then hidden until they are entered.
            for (int cell = 0; cell < cells; cell++)
            {
                // ExploreRoom raises each built room's state by 10, so afterwards every room reads
                // 10 or more; each room is deactivated once built, and EnterRoom reactivates the
                // start room.
                if (RoomStates[cell] != 0)
                {
                    ExploreRoom(cell % MapWidth, cell / MapWidth);
                    EnemyObjects[cell].SetActive(false);
                }
            }

            ApplyDungeonLighting();
            // The (-1, -1) entry point makes EnterRoom snap the camera and minimap to the start
            // cell without moving any hero.
            EnterRoom(RoomIndexes[0] % MapWidth, RoomIndexes[0] / MapWidth, new Vector2(-1f, -1f));
            SwitchViewPlayer();
            roomPhase = 1;
            StartCoroutine(RunStageStart());
        }

        IEnumerator RunStageStart()
        {
            // The loading screen stays up for a frame; then every player's menu closes, and the
            // game runs again.
            yield return null;
            // ResetState is called for every player slot, active or not.
            for (int i = 0; i < player_active.Length; i++)
            {
                guiController.ResetState(i);
            }
            UI_pause = false;
        }

        private bool[] GetNeighbours(int x, int y)
        {
            // The order of the door directions: 0 east, 1 south, 2 west, 3 north. A neighbour is a
            // cell that holds a room.
            int[] stepX = { 1, 0, -1, 0 };
            int[] stepY = { 0, -1, 0, 1 };
            bool[] neighbours = new bool[4];
            // Example: at (0, 4), east is cell 21 and south cell 15, while west and north are off
            // the map and read false.
            for (int i = 0; i < 4; i++)
            {
                int roomIndex = GetRoomIndex(x + stepX[i], y + stepY[i]);
                neighbours[i] = roomIndex >= 0 && RoomStates[roomIndex] != 0;
            }
            return neighbours;
        }

        private int GetRoomIndex(int x, int y)
        {
            // The map's rows follow each other; a cell off the map has no index.
            if (x < 0 || y < 0 || x >= MapWidth || y >= MapHeight)
            {
                return -1;
            }
            // Example: (3, 2) gives 2 * 5 + 3 = 13, and (5, 0) gives -1 rather than 5, so an x
            // past the edge never wraps into the next row.
            return y * MapWidth + x;
        }

        private void PlaceChest(ref int[] tiles, int roomState)
        {
            // A room of state 6 always holds a chest, one of state 1 every fourth time. It stands
            // on free floor (0), and ten tries that find none give no chest.
            if (roomState == 1 && Random.Range(0, 4) != 0)
            {
                return;
            }
            // Each try picks any tile of the row, 0 to tiles.Length - 1; code 22 becomes
            // Destrs/0_chest in SpawnRoomTiles.
            for (int i = 0; i < 10; i++)
            {
                int tile = Random.Range(0, tiles.Length);
                if (tiles[tile] == 0)
                {
                    tiles[tile] = 22;
                    return;
                }
            }
        }

        private void PlaceEnemies(ref int[] tiles, int roomState, ref int enemyCount)
        {
            // One pass puts one or two enemies on free floor or on the cross (0 or 1), never in
            // the doorways or the centre that are kept clear (2). A tile that is taken is skipped.
            int count = Random.Range(1, 3);
            for (int i = 0; i < count; i++)
            {
                // A try that hits a taken tile is lost, not repeated, so a pass may place none;
                // enemyCount counts only placed enemies and keeps growing across passes.
                int tile = Random.Range(0, tiles.Length);
                if (tiles[tile] == 0 || tiles[tile] == 1)
                {
                    tiles[tile] = 8;
                    enemyCount++;
                }
            }
        }

        private void PlaceItems(ref int[] tiles, int roomState, int enemyCount)
        {
            // A treasure room (4) gets its big treasure in the centre, a statue room (5) its statue.
            // Other rooms get up to two pots and crates on free floor, one more where one enemy or
            // none waits.
            if (roomState == 4)
            {
                // The centre index is (7 / 2) * 17 + 17 / 2 = 59, tile (8, 3). The statue below
                // overwrites whatever the centre holds, and since it does not return, statue rooms
                // still get pots and crates.
                tiles[(tiles_height / 2) * tiles_width + tiles_width / 2] = 23;
                return;
            }
            if (roomState == 5)
            {
                tiles[(tiles_height / 2) * tiles_width + tiles_width / 2] = 24;
            }
            // count is 0 to 2, plus 1 with at most one enemy, so up to three tries; a try on a
            // taken tile is lost.
            int count = Random.Range(0, 3);
            if (enemyCount <= 1)
            {
                count++;
            }
            for (int i = 0; i < count; i++)
            {
                int tile = Random.Range(0, tiles.Length);
                if (tiles[tile] == 0)
                {
                    tiles[tile] = 21;
                }
            }
        }

        private void PlaceObstacles(ref int[] tiles, int roomState)
        {
            // One to three blocks of up to 2 by 3 tiles fill free floor (0) only, so the cross,
            // the centre and the doorways stay open. A block is all pit or all tall
            // destructibles; a boss room (3) gets no pits.
            int groups = Random.Range(1, 4);
            for (int g = 0; g < groups; g++)
            {
                int code = 20;
                // Outside boss rooms a block is pit (9) one time in three, otherwise tall
                // destructibles (20).
                if (roomState != 3 && Random.Range(0, 3) == 0)
                {
                    code = 9;
                }
                // cx runs 0 to 15 and cy 0 to 4, so a block over columns cx to cx + 1 and rows cy
                // to cy + 2 always fits: cx 15, cy 4 reaches index 6 * 17 + 16 = 118, the last
                // tile of the row.
                int cx = Random.Range(0, tiles_width - 1);
                int cy = Random.Range(0, tiles_height - 2);
                for (int yy = cy; yy <= cy + 2; yy++)
                {
                    for (int xx = cx; xx <= cx + 1; xx++)
                    {
                        if (tiles[yy * tiles_width + xx] == 0)
                        {
                            tiles[yy * tiles_width + xx] = code;
                        }
                    }
                }
            }
        }

        private void PrepareBossRoom()
        {
            // The boss has fallen, so its music gives way to the dungeon's own track.
            audioManager.PlayMusic(progress.dungeons[atDungeon].music);
        }

        private void SetupBossRoom(bool isLastStage)
        {
            // The cleared boss room ends the stage: the dungeon's result follows the last stage
            // (phase 5), the next stage any other (phase 4).
            elapsedSeconds = 0f;
            if (isLastStage)
            {
                roomPhase = 5;
            }
            else
            {
                roomPhase = 4;
            }
        }

        /// <summary>
        /// Turns the codes that ExploreRoom and the Place methods wrote into the room's objects.
        /// The codes of map_tiles: 0 floor, 1 floor of the room's cross, 2 floor kept clear, 8 an
        /// enemy's start, 9 a pit, and 20 and up a destructible standing on the floor (20 a tall
        /// one, 21 a pot or crate, 22 a chest, 23 the big treasure, 24 a statue); ClearTileBlock takes 20 off
        /// when it breaks. A boss room's boss and its companions stand in the centre.
        /// </summary>
        private void SpawnRoomTiles(ref int[] tiles, int x, int y, int roomIndex, int roomState)
        {
            GameObject room = EnemyObjects[roomIndex];
            Vector2 origin = new Vector2(x * RoomStepX + 1f, y * RoomStepY + 1f);
            int playerCount = CountActivePlayers();
            // A room's enemies are of the two kinds that the stage's pool gives it.
            string[] enemyNames = progress.GetEnemyPool(0);

            // Rows are read bottom to top and columns left to right; codes 0, 1 and 2 spawn
            // nothing, and tile (j, i) goes to origin + (j, i).
            for (int i = 0; i < tiles_height; i++)
            {
                for (int j = 0; j < tiles_width; j++)
                {
                    int tile = tiles[i * tiles_width + j];
                    if (tile == 8)
                    {
                        EnemySpawner.SpawnRandomEnemy(ChestObjects, room, origin, j, i, playerCount, enemyNames);
                    }
                    else if (tile == 9)
                    {
                        GameObject abyss = GameHelpers.SpawnPooled(room, "Room/abyss", origin.x + j, origin.y + i);
                        Abysses.Add(abyss);
                    }
                    else if (tile >= 20)
                    {
                        // A code of 20 or more that is not 21 to 24 falls back to a tall
                        // destructible, 0_high_0 or 0_high_1 at random.
                        string destr = "Destrs/0_high_" + Random.Range(0, 2);
                        if (tile == 21)
                        {
                            destr = "Destrs/0_low_" + Random.Range(0, 6);
                        }
                        else if (tile == 22)
                        {
                            destr = "Destrs/0_chest";
                        }
                        else if (tile == 23)
                        {
                            destr = "Destrs/0_giant";
                            // The big treasure also lays floor_treasure under fix_objs at its own
                            // tile, recorded in PickupObjects.
                            GameObject floor = GameHelpers.SpawnPooled(fix_objs, "floor_treasure", origin.x + j, origin.y + i);
                            PickupObjects.Add(floor);
                        }
                        else if (tile == 24)
                        {
                            destr = Random.Range(0, 2) == 0 ? "Destrs/0_statue_angel" : "Destrs/0_statue_demon";
                        }
                        GameObject prop = GameHelpers.SpawnPooled(room, destr, origin.x + j, origin.y + i);
                        BuffedObjects.Add(prop);
                    }
                }
            }

            // ExploreRoom passes the state before adding 10, so a boss room arrives here as 3.
            if (roomState == 3)
            {
                EnemySpawner.SpawnBossEncounter(ChestObjects, room, origin, tiles_width / 2, tiles_height / 2, playerCount);
            }

            // Pits are updated once, after every pit of the room exists.
            UpdateAbyssTiles(room, roomIndex);
        }

        private void UpdateMinimap()
        {
            // Only the current room shows the active colour; every other room is back to the
            // cleared colour.
            int current = GetRoomIndex((int)CurrentRoom.x, (int)CurrentRoom.y);
            // When CurrentRoom is off the map, current is -1 and every cell is recoloured; the
            // null entries of empty cells are skipped.
            for (int i = 0; i < MinimapCells.Count; i++)
            {
                if (i != current && MinimapCells[i] != null)
                {
                    MinimapCells[i].GetComponent<SpriteRenderer>().color = ClearedColor;
                }
            }
        }
    }
}
