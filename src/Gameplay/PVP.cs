using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Versus mode: the mode and the forces chosen in the menus, the champions of the players and
    /// the bots, and the end of a match once only one force stands.
    /// </summary>
    public class PVP : MonoBehaviour
    {
        // wall and floor tileset of the arena, read by Tileset in versus mode
        public static int tileset;
        public static int tilesetFloor;

        // color tag of every force, used for the force names
        public static string[] forceTag;

        // player controlling every force slot, -1 for a bot
        public int[] forceControl;

        // force that won the last match
        public int lastWinner;

        // 0 death match, 1 one versus one, 2 two versus two
        public int pvpMode;

        // colors of the forces blue, red, green and yellow (indices of playerColors)
        private int[] forceColors = new int[] { 8, 0, 4, 2 };

        // won matches of every force since the mode was chosen
        private int[] forceWins = new int[4];

        // the champions of the running match
        private List<GameObject> fighters = new List<GameObject>();
        private bool matchRunning;
        private int lastStanding;

        private s2df_main_cam sideScroller;
        private GUI gui;
        private Version v;
        private SteamScript steam;

        private void Awake()
        {
            this.sideScroller = Camera.main.GetComponent<s2df_main_cam>();
            this.gui = Camera.main.GetComponent<GUI>();
            this.v = Camera.main.GetComponent<Version>();
            this.steam = Camera.main.GetComponent<SteamScript>();
        }

        private void Update()
        {
            if (!this.matchRunning || !this.sideScroller.modePVP || this.sideScroller.UI_pause) return;

            // The match is over once the living champions all belong to one force.
            int winner = -1;
            for (int i = 0; i < this.fighters.Count; i++)
            {
                if (!GameHelpers.IsActiveObject(this.fighters[i])) continue;

                int force = this.fighters[i].GetComponent<ActorBase>().force;
                if (winner >= 0 && winner != force)
                {
                    this.lastStanding = winner;
                    return;
                }
                winner = force;
            }

            // When the last champions fall in the same frame, a force that stood the frame before
            // wins.
            if (winner < 0) winner = this.lastStanding;

            this.EndMatch(winner);
        }

        /// <summary>
        /// color of every force slot; in 2 vs 2 both slots of a team share its color
        /// </summary>
        public void AssignPlayerColors(ref int[] colors)
        {
            colors = new int[this.forceControl.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = this.forceColors[this.GetForce(i)];
            }
        }

        // startup: force names and no forces chosen yet
        public void aa()
        {
            forceTag = new string[] { "<color=#1a4dccff>", "<color=#cc1a1aff>", "<color=#1a991aff>", "<color=#b3991aff>" };
            this.forceControl = new int[] { -1, -1, -1, -1 };
        }

        /// <summary>
        /// choose the versus mode (the link of the versus menu) and start the wins of every force
        /// at the given count
        /// </summary>
        public void jk(int link, int b)
        {
            this.pvpMode = link;
            for (int i = 0; i < this.forceWins.Length; i++)
            {
                this.forceWins[i] = b;
            }
        }

        /// <summary>
        /// check the players chosen for the force slots (-1 is a bot) and keep them: a player can
        /// control only one force, and the main player controls one
        /// </summary>
        public bool jl(int[] players)
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] < 0) continue;

                for (int j = i + 1; j < players.Length; j++)
                {
                    if (players[j] == players[i]) return false;
                }
            }

            if (System.Array.IndexOf(players, this.gui.acPlayer) < 0) return false;

            this.forceControl = (int[])players.Clone();
            return true;
        }

        /// <summary>
        /// build the chosen champion for a player; the forces may be chosen before or after it,
        /// so StartMatch decides who takes part
        /// </summary>
        public void jp(int playerIndex, int slot)
        {
            GameObject champion = this.SpawnChampion(slot, this.sideScroller.parent_players);
            champion.GetComponent<obj_player>().PLAYER_number = playerIndex;
            champion.GetComponent<AI_unit>().AI_activated = false;
            // The champion waits hidden until the match starts.
            champion.SetActive(false);

            this.sideScroller.player_heroes[playerIndex] = champion;
            this.sideScroller.players.Add(champion);
            // A champion is no named hero, so it is never saved as one.
            this.sideScroller.heroNames[playerIndex] = "";
        }

        /// <summary>
        /// start a match in the arena: the champions of the players go to the spawn points of
        /// their forces, every other force gets a bot with a random unlocked champion
        /// </summary>
        public void StartMatch(GameObject arena, Vector2 origin)
        {
            // Spawn points in room tiles: the four corners, which the arena always keeps free.
            // In 2 vs 2 both slots of a team start on the same side.
            Vector2[] spots = new Vector2[] { new Vector2(1f, 1f), new Vector2(15f, 5f), new Vector2(1f, 5f), new Vector2(15f, 1f) };
            int[] teamSpots = new int[] { 0, 2, 1, 3 };
            // A bot takes the number of a player slot that holds no champion of a player.
            int botNumber = 0;

            // A player who controls no force does not take part in the match.
            for (int pl = 0; pl < this.sideScroller.player_active.Length; pl++)
            {
                if (System.Array.IndexOf(this.forceControl, pl) < 0) this.sideScroller.player_active[pl] = false;
            }

            this.fighters.Clear();
            for (int at = 0; at < this.forceControl.Length; at++)
            {
                int pl = this.forceControl[at];
                GameObject champion;
                if (this.HasChampion(pl))
                {
                    champion = this.sideScroller.player_heroes[pl];
                    champion.SetActive(true);
                }
                else
                {
                    while (this.HasChampion(botNumber)) botNumber++;

                    champion = this.SpawnChampion(this.RandomChampion(), arena);
                    champion.GetComponent<obj_player>().PLAYER_number = botNumber;
                    champion.GetComponent<AI_unit>().AI_activated = true;
                    botNumber++;
                }

                champion.GetComponent<ActorBase>().force = this.GetForce(at);

                // Champions wear the color of their force.
                Color color = this.sideScroller.GetPlayerColorPvp(at);
                foreach (Transform child in champion.transform)
                {
                    if (child.tag != "sprite") continue;
                    SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
                    if (sr) sr.color = color;
                }
                champion.GetComponent<obj_unit>().death_color = color;

                Vector2 spot = spots[at];
                if (this.pvpMode == 2) spot = spots[teamSpots[at]];
                champion.transform.position = new Vector3(origin.x + spot.x, origin.y + spot.y, -1f);

                // A champion of an earlier match gets its full health back.
                obj_unit unit = champion.GetComponent<obj_unit>();
                unit.ActivateWithHealthBar();
                if (unit.UNIT_HP < unit.max_HP) unit.HealPercent(100f);

                this.fighters.Add(champion);
            }

            this.lastStanding = this.GetForce(0);
            this.matchRunning = true;
            this.ShowScores();
        }

        private void EndMatch(int winner)
        {
            this.matchRunning = false;
            this.lastWinner = winner;
            this.forceWins[winner]++;

            // every match counts for STAT_MATCHES
            this.steam.AddStat(0, 1);

            this.ShowScores();
            this.sideScroller.UI_pause = true;
            this.gui.ShowMatchOver();
        }

        // the wins of the forces on the versus text and on the tags of the players
        private void ShowScores()
        {
            string score = "";
            for (int at = 0; at < this.forceControl.Length; at++)
            {
                int force = this.GetForce(at);
                // In 2 vs 2 a team is named once, at its first slot.
                if (at > 0 && force == this.GetForce(at - 1)) continue;

                score = score + this.gui.TeamName(force, " " + this.forceWins[force]) + "   ";
            }
            this.sideScroller.pvpText.GetComponent<TextMesh>().text = score.Trim();

            for (int at = 0; at < this.forceControl.Length; at++)
            {
                int pl = this.forceControl[at];
                if (!this.HasChampion(pl)) continue;

                int force = this.GetForce(at);
                this.gui.SetPvpTag(pl, this.gui.TeamName(force, " " + this.forceWins[force]), this.forceWins[force]);
            }
        }

        // a player that joined the match with a champion
        private bool HasChampion(int pl)
        {
            if (pl < 0 || pl >= this.sideScroller.player_active.Length) return false;

            return this.sideScroller.player_active[pl] && this.sideScroller.player_heroes[pl] != null && System.Array.IndexOf(this.forceControl, pl) >= 0;
        }

        // the force of a slot: in 2 vs 2 slots 0 and 1 are team blue, 2 and 3 team red
        private int GetForce(int at)
        {
            if (this.pvpMode == 2) return at / 2;
            return at;
        }

        private GameObject SpawnChampion(int champion, GameObject parent)
        {
            GameObject obj = GameHelpers.SpawnResource(parent, this.v.GetChampionSpritePath(champion), 0f, 0f);
            // The stats of a champion come from its class at the first level.
            obj.GetComponent<obj_player>().xb();
            return obj;
        }

        // any champion that is unlocked
        private int RandomChampion()
        {
            List<int> unlocks = this.v.GetChampionUnlocks();
            int count = this.v.GetChampionNames().Count;
            int champion = Random.Range(0, count);
            while (champion < unlocks.Count && unlocks[champion] > this.sideScroller.gameValues[0])
            {
                champion = Random.Range(0, count);
            }
            return champion;
        }
    }
}
