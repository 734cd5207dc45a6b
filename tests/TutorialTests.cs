using Gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        [Fact]
        public void TheFirstHintAnswersAHitWithItsNextLine()
        {
            using GameFixture game = new GameFixture();
            // a single new hero (level 1) starts the tutorial stage of the first dungeon
            s2df_main_cam main = game.NewHero();
            Assert.True(main.isTutorial);

            // east into the next room, up to the dummy, facing it
            GameObject hero = main.player_heroes[0];
            TutorialHint hint = null;
            for (int i = 0; i < 600 && (!hint || hero.transform.position.x < hint.transform.position.x - 0.75f); i++)
            {
                game.Hold(KeyCode.RightArrow, 1);
                hint = Object.FindObjectOfType<TutorialHint>();
            }
            Assert.Equal("Tutorial/qm0", hint.name);
            Assert.StartsWith("Hit me!\nAttack:\nLevel:", game.Screen());
            // the key is an icon: that of Attack for player 1's keyboard type
            TextMesh text = hint.textMeshObj.GetComponent<TextMesh>();
            Assert.EndsWith("Attack: " + game.Get<Gameplay.GUI>().GetButtonLabel(3), text.text);

            game.Press(KeyCode.X);
            Assert.StartsWith("Ouch...\nLevel:", game.Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AShieldTakesNoHpUntilTheMoveOfItsKeyHitsIt()
        {
            using GameFixture game = new GameFixture();
            s2df_main_cam main = game.NewHero();
            // the shield room (1, 2): a blue shield (X) stands in its upper right
            game.EnterRoom(1, 2);
            game.Wait(30);
            obj_unit enemy = GameFixture.Children(main.GetFloorObject(), "enemy").Find(e => e.name == "Enemies/HeadlessTutShieldX").GetComponent<obj_unit>();
            Assert.True(enemy.HasBuff("protect_x"));
            enemy.GetComponent<AI_unit>().AI_activated = false;
            GameObject hero = main.player_heroes[0];
            hero.transform.position = enemy.transform.position - new Vector3(1.2f, 0f, 0f);
            float full = enemy.UNIT_HP;

            // the basic attack (A) hits the blue shield and takes no HP
            game.Press(KeyCode.X);
            Assert.Equal(full, enemy.UNIT_HP);
            Assert.True(enemy.HasBuff("protect_x"));

            // the melee skill (X) breaks it and hurts
            game.Wait(40);
            hero.transform.position = enemy.transform.position - new Vector3(1.2f, 0f, 0f);
            game.Press(KeyCode.Z);
            Assert.False(enemy.HasBuff("protect_x"));
            Assert.True(enemy.UNIT_HP < full);
            Assert.Empty(Engine.Errors);
        }
    }
}
