/*
 * Combat checks on a knight made through the menus and standing in the tutorial's first room.
 * Enemies are taken from the pool into the current room, the hero attacks by holding keys, and the
 * tests read HP, animation state, buffs and active shots. PlaceEnemy sets the AI flag, activates
 * the unit and then resets its AI, so a reused pooled enemy starts afresh. FindShot looks only at
 * active children of parent_shots, and the summoner test relies on summoned units being placed
 * there too. Several tests fire shots directly with SpawnAngledShot instead of using key input.
 */
using System.Collections.Generic;
using Gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CombatTests
    {
        /// <summary>A new knight made through the menus, standing in the tutorial's first room.</summary>
        private static GameObject NewKnight(GameFixture game)
        {
            s2df_main_cam main = game.NewHero();
            // The hero is returned only 115 frames after NewHero; the tests press keys right
            // after.
            game.Wait(115);
            return main.player_heroes[0];
        }

        /// <summary>An enemy (by default one of the first dungeon) placed in the current room, its AI on or off.</summary>
        private static obj_unit PlaceEnemy(GameFixture game, Vector3 at, bool ai, string prefab = "Enemies/Headless0")
        {
            // The current room comes from the main script's CurrentRoomObject field. The default
            // prefab is Headless0.
            GameObject enemy = GameHelpers.SpawnPooled(game.Field<GameObject>("CurrentRoomObject"), prefab, at.x, at.y);
            // The AI flag is set before ActivateUnit and ResetAI, so the reset starts from the
            // chosen on or off state.
            enemy.GetComponent<AI_unit>().AI_activated = ai;
            obj_unit unit = enemy.GetComponent<obj_unit>();
            unit.ActivateUnit();
            enemy.GetComponent<AI_unit>().ResetAI();
            return unit;
        }

        private static GameObject FindShot(GameFixture game, string name)
        {
            foreach (Transform shot in game.Get<s2df_main_cam>().parent_shots.transform)
            {
                // Only an active child whose name matches exactly counts. null means none yet, so
                // callers keep waiting and retrying.
                if (shot.name == name && shot.gameObject.activeSelf) { return shot.gameObject; }
            }
            return null;
        }

        [Fact]
        public void HeroKillsAnEnemyWithItsMovesAndGainsExperience()
        {
            using GameFixture game = new GameFixture();
            GameObject hero = NewKnight(game);
            obj_player player = hero.GetComponent<obj_player>();
            obj_unit enemy = PlaceEnemy(game, hero.transform.position + new Vector3(1.2f, 0f, 0f), false);
            float full = enemy.UNIT_HP;
            // The number of "zone" children is stored now, so it can be compared after the enemy
            // is reused from the pool.
            int zones = GameFixture.Children(enemy.gameObject, "zone").Count;

            // The first attack's magnet hits with the attack's damage, scaled by the enemy's level.
            game.Hold(KeyCode.X, 1);
            game.Wait(20);
            // The hit must take exactly the move's damage wm(-1) times level_dmg_taken, within
            // three decimals.
            Assert.Equal(player.wm(-1) * enemy.level_dmg_taken, full - enemy.UNIT_HP, 3);

            // The melee skill throws its shot, which flies for a tenth of a second.
            game.Wait(40);
            // After 40 frames of recovery, Z is held for one frame. Eleven frames later the sky
            // slash shot must still be active.
            game.Hold(KeyCode.Z, 1);
            game.Wait(11);
            Assert.NotNull(FindShot(game, "Shots/shot_sky_slash"));

            // Up to 40 rounds of 30 frames each; the loop stops as soon as the enemy dies.
            for (int i = 0; i < 40 && enemy.IsAlive(); i++)
            {
                // The hits knock the enemy back; it is put in front of the hero again.
                enemy.transform.position = hero.transform.position + new Vector3(1.2f, 0f, 0f);
                game.Hold(KeyCode.X, 30);
            }
            Assert.False(enemy.IsAlive());
            Assert.False(enemy.gameObject.activeInHierarchy);
            // Experience gained is 10 per enemy level, so a level 1 enemy gives 10.
            Assert.Equal(10 * enemy.unit_level, player.curEXP);

            // the next enemy of its kind is the same object again, with its zones made anew
            Assert.Same(enemy, PlaceEnemy(game, hero.transform.position + new Vector3(3f, 0f, 0f), false));
            // One frame is given for the zones to be made before they are counted.
            game.Wait(1);
            Assert.Equal(zones, GameFixture.Children(enemy.gameObject, "zone").Count);
        }

        [Fact]
        public void AnEnemyGoingRoundAPitPlansItsWayToTheTileItGoesTo()
        {
            using GameFixture game = new GameFixture();
            NewKnight(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            // a pit across the room but for its lowest row
            for (int y = 1; y < main.tiles_height; y++) { main.map_tiles[main.GetFloorIndex()][y * main.tiles_width + 8] = 9; }
            // The enemy stands at tile (4, 3) with its AI off, so only the call below plans its
            // path.
            AI_unit ai = PlaceEnemy(game, main.GetPosToTileCoord(new ScreenResolution(4, 3)), false).GetComponent<AI_unit>();

            // GoToTile is non-public and is called by reflection with target (12, 3), on the other
            // side of the pit column.
            typeof(AI_unit).GetMethod("GoToTile", GameFixture.Hidden).Invoke(ai, new object[] { new ScreenResolution(12, 3) });
            List<ScreenResolution> path = (List<ScreenResolution>)typeof(AI_unit).GetField("pathFindingList", GameFixture.Hidden).GetValue(ai);
            // Whatever way is found round the pit, the last entry of the planned path must be the
            // target tile itself.
            Assert.True(ScreenResolution.IsEqual(new ScreenResolution(12, 3), path[path.Count - 1]));
        }

        [Fact]
        public void ABoomerangComesBackNoFasterThanTwiceItsSpeed()
        {
            using GameFixture game = new GameFixture();
            GameObject hero = NewKnight(game);
            GameObject boomerang = GameHelpers.SpawnAngledShot(hero, "shot_boomerang", hero.transform.position.x, hero.transform.position.y, -1f, new Vector3(4f, 4f, 1f), 0, true);
            Rigidbody2D body = boomerang.GetComponent<Rigidbody2D>();

            // thrown right at speed 10, its sideways gravity turns it back; from about 0.9 s it
            // flies back at the limit
            game.Wait(60);
            // After 60 frames, and again after 70, the velocity is -20, twice the throw speed of
            // 10. It stays at that limit instead of growing.
            Assert.Equal(-20f, body.velocity.x, 3);
            game.Wait(10);
            Assert.Equal(-20f, body.velocity.x, 3);
        }

        [Fact]
        public void SkySlashLiftsAnEnemyThatTheComboHitsInTheAirUntilItLies()
        {
            using GameFixture game = new GameFixture();
            GameObject hero = NewKnight(game);
            obj_unit enemy = PlaceEnemy(game, hero.transform.position + new Vector3(1.2f, 0f, 0f), false);
            AnimationController anim = enemy.GetComponent<AnimationController>();

            // Sky Slash: "melee, high air"
            game.Press(KeyCode.Z);
            Assert.True(anim.isAir);
            Assert.Equal("airFlinch", anim.atAni);

            // the hit knocks it away; held in front of the hero, as by a wall, the combo hits it in the air
            float hp = enemy.UNIT_HP;
            for (int i = 0; i < 30; i++)
            {
                enemy.transform.position = hero.transform.position + new Vector3(1.2f, 0f, 0f);
                // Thirty single-frame X presses, with the enemy put back in front each time; it
                // must lose HP and still be in the air.
                game.Hold(KeyCode.X, 1);
            }
            Assert.True(enemy.UNIT_HP < hp);
            Assert.True(anim.isAir);

            // it falls and lies on the ground
            game.Wait(30);
            Assert.Equal("grounded", anim.atAni);
            Assert.True(anim.isGrounded);
        }

        [Fact]
        public void EnemyAttacksHurtTheHeroUntilItsDeathEndsTheAdventure()
        {
            using GameFixture game = new GameFixture();
            GameObject hero = NewKnight(game);
            obj_unit unit = hero.GetComponent<obj_unit>();
            obj_player player = hero.GetComponent<obj_player>();
            // The experience and the demon blessing are set first, so their loss on death can be
            // seen.
            player.curEXP = 30;
            player.blessingDevil[0] = 1;
            PlaceEnemy(game, hero.transform.position + new Vector3(1.5f, 0f, 0f), true);

            float hp = unit.UNIT_HP;
            // The hero waits in steps of 30 frames, at most 20 of them, until the enemy's AI has
            // hit him.
            for (int i = 0; i < 20 && unit.UNIT_HP >= hp; i++) { game.Wait(30); }
            Assert.True(unit.UNIT_HP < hp);

            // The change brings HP to 1 whatever it was: at 80 HP the change is -79.
            unit.ChangeHpSimple(1f - unit.UNIT_HP, -1);
            for (int i = 0; i < 40 && hero.activeSelf; i++) { game.Wait(30); }
            Assert.False(hero.activeSelf);
            Assert.Equal(1, player.numDeaths);
            // a softcore hero loses the experience of its level and its demon blessings
            Assert.Equal(0, player.curEXP);
            Assert.All(player.blessingDevil, b => Assert.Equal(0, b));
            game.Wait(30);
            Assert.Contains("Game Over", game.Screen());
        }

        [Fact]
        public void ABlockBuffHalvesTheDamageUntilItRunsOut()
        {
            using GameFixture game = new GameFixture();
            GameObject hero = NewKnight(game);
            obj_unit enemy = PlaceEnemy(game, hero.transform.position + new Vector3(3f, 0f, 0f), false);
            Vector3 scale = new Vector3(4f, 4f, 1f);

            float before = enemy.UNIT_HP;
            // The shot belongs to the hero and is fired on the enemy's position; the first hit
            // gives the damage with no buff.
            GameHelpers.SpawnAngledShot(hero, "shot_sky_slash", enemy.transform.position.x, enemy.transform.position.y, -1f, scale, 0, true);
            game.Wait(3);
            float plain = before - enemy.UNIT_HP;
            Assert.True(plain > 0f);

            GameHelpers.ApplyBuffEffect(enemy.gameObject, "buff_block", scale);
            game.Wait(2);
            Assert.True(enemy.HasBuff("buff_block"));
            before = enemy.UNIT_HP;
            GameHelpers.SpawnAngledShot(hero, "shot_sky_slash", enemy.transform.position.x, enemy.transform.position.y, -1f, scale, 0, true);
            game.Wait(3);
            // With buff_block active, the same shot takes half the plain damage, within three
            // decimals.
            Assert.Equal(plain * 0.5f, before - enemy.UNIT_HP, 3);

            // buff_block lasts 0.7 s
            game.Wait(45);
            Assert.False(enemy.HasBuff("buff_block"));
            before = enemy.UNIT_HP;
            GameHelpers.SpawnAngledShot(hero, "shot_sky_slash", enemy.transform.position.x, enemy.transform.position.y, -1f, scale, 0, true);
            game.Wait(3);
            // After 45 more frames the buff is gone and the shot takes the full plain damage
            // again.
            Assert.Equal(plain, before - enemy.UNIT_HP, 3);
        }

        [Fact]
        public void ShotsSpareTheirOwnForceAndInvincibleMoves()
        {
            using GameFixture game = new GameFixture();
            GameObject hero = NewKnight(game);
            obj_unit unit = hero.GetComponent<obj_unit>();
            obj_unit enemy = PlaceEnemy(game, hero.transform.position + new Vector3(3f, 0f, 0f), false);
            Vector3 scale = new Vector3(4f, 4f, 1f);
            float hp = unit.UNIT_HP;

            // the hero's own shot passes through him
            GameHelpers.SpawnAngledShot(hero, "shot_sky_slash", hero.transform.position.x, hero.transform.position.y, -1f, scale, 0, true);
            game.Wait(3);
            Assert.Equal(hp, unit.UNIT_HP);

            // during the shield dash (an invincible move) an enemy shot does not hit
            game.Press(KeyCode.V);
            Assert.Equal("shield_dash", hero.GetComponent<AnimationController>().atAni);
            Assert.True(hero.GetComponent<AnimationController>().isInvi);
            GameHelpers.SpawnAngledShot(enemy.gameObject, "shot_sky_slash", hero.transform.position.x, hero.transform.position.y, -1f, scale, -1, false);
            game.Wait(2);
            Assert.Equal(hp, unit.UNIT_HP);

            // standing, the next one does
            game.Wait(60);
            GameHelpers.SpawnAngledShot(enemy.gameObject, "shot_sky_slash", hero.transform.position.x, hero.transform.position.y, -1f, scale, -1, false);
            game.Wait(3);
            Assert.True(unit.UNIT_HP < hp);
        }

        [Fact]
        public void ASummonerSeeingTheHeroSummonsItsSummon()
        {
            using GameFixture game = new GameFixture();
            GameObject hero = NewKnight(game);
            // The summoner is placed 4 units away with its AI on, so it can see the hero.
            PlaceEnemy(game, hero.transform.position + new Vector3(4f, 0f, 0f), true, "Enemies/SkyfolkSummoner0");

            GameObject summon = null;
            // The search waits in steps of 30 frames, at most 60 of them, until an active Avatar0
            // appears under parent_shots.
            for (int i = 0; i < 60 && summon == null; i++)
            {
                game.Wait(30);
                summon = FindShot(game, "Enemies/Avatar0");
            }
            Assert.True(summon.GetComponent<obj_unit>().isSummon);
        }
    }
}
