/*
 * These xUnit tests run a real game session inside a GameFixture, advance it frame by frame with
 * held or pressed keys and waits, then check the screen text and the state of the s2df_main_cam
 * object. Most tests start with NewHero, which returns that camera object. Private fields are read
 * through game.Field, and private methods are called through reflection. WalkUntilRoomChanges is
 * shared by the tests that cross doors. Several tests end by requiring Engine.Errors to be empty,
 * so any error the engine logs during the run fails them.
 */
using System.Collections.Generic;
using System.Reflection;
using Gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdventureTests
    {
        /// <summary>
        /// Instance plus NonPublic lets GetMethod find the private EquipItem and GetNeighbours
        /// methods of s2df_main_cam.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        // The hero walks with the key until the party is in another room (400 frames at most).
        private static void WalkUntilRoomChanges(GameFixture game, KeyCode key)
        {
            s2df_main_cam main = game.Get<s2df_main_cam>();
            // A room change is detected by reference: the loop stops once GetFloorObject returns a
            // different object. After 400 one-frame holds it gives up silently, so callers must
            // check CurrentRoom themselves.
            GameObject room = main.GetFloorObject();
            for (int i = 0; i < 400 && main.GetFloorObject() == room; i++)
            {
                game.Hold(key, 1);
            }
        }

        [Fact]
        public void ANewHeroWalksThroughADoorAndClearsTheRoomBehindIt()
        {
            using GameFixture game = new GameFixture();
            s2df_main_cam main = game.NewHero();
            Assert.False(main.UI_pause);
            Assert.DoesNotContain("Loading", game.Screen());
            Assert.True(main.isTutorial);
            // Stage 0 lays out 12 explored rooms, the same 12 + 2 * stage count that the layout
            // test checks.
            Assert.Equal(12, System.Array.FindAll(game.Field<int[]>("RoomStates"), s => s != 0).Length);

            // east into the first hint's room, then north into the first fight
            WalkUntilRoomChanges(game, KeyCode.RightArrow);
            game.Wait(2);
            Assert.Contains("Hit me!", game.Screen());
            // to below the door in the middle of the north wall
            game.Hold(KeyCode.RightArrow, 178);
            WalkUntilRoomChanges(game, KeyCode.UpArrow);
            GameObject room = main.GetFloorObject();
            // Starting at (0, 0), one room east and one north gives (1, 1), so north raises y in
            // CurrentRoom.
            Assert.Equal(new Vector2(1f, 1f), game.Field<Vector2>("CurrentRoom"));

            // The 30-frame wait lets the room's enemies spawn before they are listed.
            game.Wait(30);
            List<GameObject> enemies = GameFixture.Children(room, "enemy");
            // The order matters, because enemies[0] is killed first and the bars must stay up
            // until enemies[1] is killed too.
            Assert.Equal(new[] { "Enemies/Ghost0", "Enemies/HeadlessTutNoShield" }, enemies.ConvertAll(e => e.name).ToArray());
            List<GameObject> doors = GameFixture.Children(room, "room_changer");
            Assert.All(doors, d => Assert.True(d.GetComponent<RoomDoor>().bars.activeSelf));
            // the bars hold the party in (the room's floor starts at y 8)
            game.Hold(KeyCode.DownArrow, 60);
            // The hero is still above the floor's y 8 after a full second of walking down, so the
            // barred door held.
            Assert.True(main.player_heroes[0].transform.position.y > 8f);

            main.KillUnit(enemies[0]);
            // Two frames give the game time to update the bars after each kill.
            game.Wait(2);
            Assert.All(doors, d => Assert.True(d.GetComponent<RoomDoor>().bars.activeSelf));
            main.KillUnit(enemies[1]);
            game.Wait(2);
            Assert.All(doors, d => Assert.False(d.GetComponent<RoomDoor>().bars.activeSelf));
            WalkUntilRoomChanges(game, KeyCode.DownArrow);
            // Walking down from (1, 1) leads back to (1, 0), the hint room.
            Assert.Equal(new Vector2(1f, 0f), game.Field<Vector2>("CurrentRoom"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void OnlyTheCurrentRoomsDoorsLeadOnAndTheRoomLeftIsHidden()
        {
            using GameFixture game = new GameFixture();
            s2df_main_cam main = game.NewHero();
            // east, then straight back and east again while the room just left is still shown,
            // its door overlapping the current room's
            WalkUntilRoomChanges(game, KeyCode.RightArrow);
            WalkUntilRoomChanges(game, KeyCode.LeftArrow);
            // Going straight back west returns to the start room (0, 0).
            Assert.Equal(new Vector2(0f, 0f), game.Field<Vector2>("CurrentRoom"));
            WalkUntilRoomChanges(game, KeyCode.RightArrow);
            Assert.Equal(new Vector2(1f, 0f), game.Field<Vector2>("CurrentRoom"));
            game.Wait(30);
            // Exactly one EnemyObjects entry may be non-null and active, so the room just left
            // must be deactivated within the 30 frames.
            Assert.Single(game.Field<List<GameObject>>("EnemyObjects"), r => r != null && r.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHerosPanelShowsItsRatingsLevelAndExpFromItsSpawn()
        {
            using GameFixture game = new GameFixture();
            s2df_main_cam main = game.NewHero();
            obj_player player = main.player_heroes[0].GetComponent<obj_player>();
            IngamePlayerInfo panel = game.Get<Gameplay.GUI>().ingamePlayerInfo[0];
            Assert.Equal("1", panel.valueLevel.text);
            Assert.Equal("0.00%", panel.valueExp.text);
            // The expected text runs the player's own values through GameHelpers.FormatFloat with
            // "0.00", so the test checks the formatting rather than fixed numbers.
            Assert.Equal(GameHelpers.FormatFloat(player.wo(), "0.00"), panel.valueDefRating.text);
            string attack = panel.valueAttRating.text;
            Assert.Equal(GameHelpers.FormatFloat(player.wn(), "0.00"), attack);

            // a weapon's damage raises the attack rating on the panel
            typeof(s2df_main_cam).GetMethod("EquipItem", Private).Invoke(main, new object[] { player, ItemFactory.CreateItem(0, 1, 1, player) });
            Assert.NotEqual(attack, panel.valueAttRating.text);
            Assert.Equal(GameHelpers.FormatFloat(player.wn(), "0.00"), panel.valueAttRating.text);
        }

        [Fact]
        public void ClearingTheThirdDungeonUnlocksTheSentinelForLaterStarts()
        {
            using GameFixture game = new GameFixture();
            game.SpawnHero(0);
            // Dungeon indexes start at zero, so 2 is the third dungeon.
            game.ClearDungeon(2);

            // the Sentinel (unlocked by dungeon 3), fourth in the new hero's class list of the next start
            game.Start();
            game.ToTitle();
            // From the title, these keys reach the new hero's class list and then move right three
            // times, to the fourth class.
            foreach (KeyCode key in new[] { KeyCode.X, KeyCode.X, KeyCode.DownArrow, KeyCode.X, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow })
            {
                game.Press(key);
            }
            Assert.Contains(">Sentinel<", game.Screen());
            Assert.DoesNotContain("Class locked!", game.Screen());
        }

        [Fact]
        public void EveryRoomOfAStageLiesOnTheWayFromTheStartToTheBossFarthestAway()
        {
            using GameFixture game = new GameFixture();
            s2df_main_cam main = game.NewHero();
            MethodInfo neighboursOf = typeof(s2df_main_cam).GetMethod("GetNeighbours", Private);
            // with the halo every stage holds a statue room
            main.player_heroes[0].GetComponent<obj_player>().tricksterBonus[2] = 1;
            main.bbg(1);
            for (int stage = 0; stage < 3; stage++)
            {
                main.atDungeonStage = stage;
                // The layout for each stage is read back from RoomStates and RoomIndexes only
                // after bbh runs with the new atDungeonStage.
                main.bbh();
                int[] states = game.Field<int[]>("RoomStates");
                int[] order = game.Field<int[]>("RoomIndexes");
                // That gives 12, 14 and 16 explored rooms for stages 0, 1 and 2.
                int rooms = 12 + 2 * stage;
                // explored rooms: start 12, boss 13, one treasure room 14, the others 11, 15 (statue), 16
                Assert.Equal(rooms, System.Array.FindAll(states, s => s != 0).Length);
                // RoomIndexes lists the start room first and the boss room last.
                Assert.Equal(12, states[order[0]]);
                Assert.Equal(13, states[order[rooms - 1]]);
                Assert.Single(states, s => s == 14);
                Assert.Single(states, s => s == 15);

                // through the doors (the neighbours) every room is reached from the start, and
                // none has more doors to pass than the boss room
                Dictionary<int, int> reached = new Dictionary<int, int> { [order[0]] = 0 };
                Queue<int> next = new Queue<int>(reached.Keys);
                int[] stepX = { 1, 0, -1, 0 };
                int[] stepY = { 0, -1, 0, 1 };
                while (next.Count > 0)
                {
                    int cell = next.Dequeue();
                    // Cells are numbered y * 5 + x on a grid five wide, so cell 7 is x 2, y 1.
                    bool[] neighbours = (bool[])neighboursOf.Invoke(main, new object[] { cell % 5, cell / 5 });
                    for (int i = 0; i < 4; i++)
                    {
                        // For cell 7, direction 0 gives (1 + 0) * 5 + 2 + 1 = 8 and direction 1
                        // gives 0 * 5 + 2 = 2.
                        int other = (cell / 5 + stepY[i]) * 5 + cell % 5 + stepX[i];
                        // TryAdd keeps the first distance recorded, which is the shortest one in a
                        // breadth-first search, and it stops cells from being queued twice.
                        if (neighbours[i] && reached.TryAdd(other, reached[cell] + 1))
                        {
                            next.Enqueue(other);
                        }
                    }
                }
                // The count must match exactly, so doors may lead only into explored rooms, and
                // every explored room must be reachable.
                Assert.Equal(rooms, reached.Count);
                // No room may be farther from the start than the boss room.
                Assert.Equal(System.Linq.Enumerable.Max(reached.Values), reached[order[rooms - 1]]);
            }
        }

        [Fact]
        public void PitsAndDestructiblesBlockTheirTilesUntilTheyBreak()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            s2df_main_cam main = game.Get<s2df_main_cam>();
            main.bbg(0);
            main.bbh();
            int z = main.GetFloorIndex();
            // The index is row * width + column, which is the tile at x 3, y 2.
            int tile = 2 * main.tiles_width + 3;

            // With value 9 the tile counts only when the third argument is true.
            main.map_tiles[z][tile] = 9;
            Assert.False(main.IsThereATile(z, 3, 2, false, false));
            Assert.True(main.IsThereATile(z, 3, 2, true, false));
            // Columns -1 and tiles_width are off the map and give false even with both flags set.
            Assert.False(main.IsThereATile(z, -1, 2, true, true));
            Assert.False(main.IsThereATile(z, main.tiles_width, 2, true, true));

            // With value 20 the tile counts only when the fourth argument is true.
            main.map_tiles[z][tile] = 20;
            Assert.False(main.IsThereATile(z, 3, 2, true, false));
            Assert.True(main.IsThereATile(z, 3, 2, false, true));
            // a destructible standing there breaks, and its tile is floor again
            Vector2 at = main.GetPosToTileCoord(new ScreenResolution(3, 2));
            // The block is spawned at the world position of tile (3, 2), so killing it must clear
            // that exact map entry.
            GameObject block = GameHelpers.SpawnPooled(main.GetFloorObject(), "Destrs/0_high_0", at.x, at.y);
            main.KillUnit(block);
            // No wait comes between the kill and this check, so KillUnit must reset the tile
            // within the same call.
            Assert.Equal(0, main.map_tiles[z][tile]);
            Assert.True(main.IsThereATile(z, 3, 2, false, false));
        }

        [Fact]
        public void TheLastStagesBossClearsTheDungeon()
        {
            using GameFixture game = new GameFixture();
            s2df_main_cam main = game.NewHero();
            main.atDungeonStage = 2;
            main.bbh();
            game.Wait(5);
            int[] states = game.Field<int[]>("RoomStates");
            // The boss room is the first cell with state 13, split into x = boss % 5 and y = boss
            // / 5.
            int boss = System.Array.IndexOf(states, 13);
            game.EnterRoom(boss % 5, boss / 5);
            game.Wait(5);
            foreach (GameObject enemy in GameFixture.Children(main.GetFloorObject(), "enemy"))
            {
                main.KillUnit(enemy);
            }
            // 400 frames give the clear sequence time to reach the dungeon selection screen.
            game.Wait(400);
            Assert.Contains("Dungeon Cleared", game.Screen());
            Assert.Contains("Select Dungeon", game.Screen());
            Assert.Equal(1, main.player_heroes[0].GetComponent<obj_player>().lastAdventureDungeon);
            Assert.Empty(Engine.Errors);
        }
    }
}
