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
            game.ToTitle();
            foreach (KeyCode key in new[] { KeyCode.X, KeyCode.X, KeyCode.DownArrow, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.Return })
            {
                game.Press(key);
            }
            game.Wait(5);
            s2df_main_cam main = game.Get<s2df_main_cam>();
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
    }
}
