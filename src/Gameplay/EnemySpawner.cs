/*
 * Places pooled enemies from names under "Enemies/" and strengthens them for bosses and for games
 * with several players. Both spawn methods add every new object to the caller's list and set
 * playerCount only when more than one player is given. ApplyEnemyTier reads that playerCount to
 * scale hit points, so it belongs after spawning. Boss spawns take two name pools from the Version
 * component on the main camera and flag each unit as is_boss or is_bossAd with custom_late_ini
 * set.
 */
using System.Collections.Generic;
using UnityEngine;
using Gameplay;
using UnityEngine.UI;

namespace Gameplay
{
    public class EnemySpawner
    {
        public static void SpawnRandomEnemy(List<GameObject> retEnemies, GameObject objData, Vector2 spPos, float x, float y, int pCount, string[] enemyNames) {

            // An empty name array spawns nothing and leaves the list unchanged.
            if (enemyNames.Length == 0) { return; }


            // The integer Random.Range excludes its upper bound, so the index stays within
            // 0..Length-1.
            int index = Random.Range(0, enemyNames.Length);

            GameObject enemy = GameHelpers.SpawnPooled(objData, "Enemies/" + enemyNames[index], spPos.x + x, spPos.y + y);
            retEnemies.Add(enemy);
            // With one player the unit's playerCount is left as it already is.
            if (pCount > 1) { enemy.GetComponent<obj_unit>().playerCount = pCount; }
        }
        public static void SpawnBossEncounter(List<GameObject> retEnemies, GameObject objData, Vector2 spPos, float x, float y, int pCount)
        {
            Version version = Camera.main.GetComponent<Version>();

            string[] bossNames = version.GetEnemyPool(1);
            if (bossNames.Length != 0) /* Boss Enemies */
            {
                for (int i = 0; i < bossNames.Length; i++)
                {
                    float bosspx = spPos.x + x;
                    float bosspy = spPos.y + y;

                    // A single boss stands exactly at spPos plus (x, y); several are spread evenly
                    // on a circle of radius 0.15, e.g. four bosses at 0, 90, 180 and 270 degrees
                    // get offsets (0.15,0), (0,0.15), (-0.15,0), (0,-0.15).
                    if (bossNames.Length > 1) /* Lining up the boss enemies */
                    {
                        float gtha = (float)i / bossNames.Length * 360f;
                        float ofs = 0.15f;

                        float radGta = gtha * (Mathf.PI / 180f);
                        bosspx += Mathf.Cos(radGta) * ofs;
                        bosspy += Mathf.Sin(radGta) * ofs;
                    }

                    GameObject boss = GameHelpers.SpawnPooled(objData, "Enemies/" + bossNames[i], bosspx, bosspy);
                    retEnemies.Add(boss);
                    obj_unit bossUnit = boss.GetComponent<obj_unit>();
                    bossUnit.is_boss = true; bossUnit.custom_late_ini = true;
                    if (pCount > 1) { bossUnit.playerCount = pCount; }
                }
            }

            string[] bossAdNames = version.GetEnemyPool(2);
            if (bossAdNames.Length != 0) /* Sec. Boss Enemies */
            {
                for (int i = 0; i < bossAdNames.Length; i++)
                {
                    float bosspx = spPos.x + x;
                    float bosspy = spPos.y + y;

                    if (bossAdNames.Length > 1) /* Lining up the boss enemies */
                    {
                        float gtha = (float)i / bossAdNames.Length * 360f;
                        // The radius here is 0.35, wider than the 0.15 ring of the first pool, so
                        // these bosses circle further out around the same spot.
                        float ofs = 0.35f;

                        float radGta = gtha * (Mathf.PI / 180f);
                        bosspx += Mathf.Cos(radGta) * ofs;
                        bosspy += Mathf.Sin(radGta) * ofs;
                    }

                    GameObject boss = GameHelpers.SpawnPooled(objData, "Enemies/" + bossAdNames[i], bosspx, bosspy);
                    retEnemies.Add(boss);
                    obj_unit bossUnit = boss.GetComponent<obj_unit>();
                    bossUnit.is_bossAd = true; bossUnit.custom_late_ini = true;
                    if (pCount > 1) { bossUnit.playerCount = pCount; }
                }
            }
        }

        public static void ApplyEnemyTier(GameObject enem, bool boss)
        {
            obj_unit unit = enem.GetComponent<obj_unit>();
            AI_unit ai = enem.GetComponent<AI_unit>();

            float _hp;
            // Example with UNIT_HP 200: a boss target is (200+100)*3 = 900, an ordinary enemy
            // 200*1.3 = 260.
            if (boss)
            {
                _hp = (unit.UNIT_HP + 100) * 3;
            }
            else
            {
                _hp = unit.UNIT_HP * 1.3f;
            }

            // With one player the factor is 1; each extra player adds DefenseScale to it, so two
            // players give 1 + DefenseScale.
            _hp = _hp * (1 + GameHelpers.DefenseScale * (unit.playerCount - 1));

            // RescaleHp takes a ratio rather than an absolute value: 900 / 200 gives 4.5 in the
            // boss example.
            float multi = _hp / unit.UNIT_HP;
            unit.RescaleHp(multi);


            // Non-boss tiers stop after the hit point change.
            if (!boss) { return; }

            // Only x and y grow by 1.5; z keeps its value.
            enem.transform.localScale = new Vector3(enem.transform.localScale.x * 1.5f, enem.transform.localScale.y * 1.5f, enem.transform.localScale.z);

            AnimationController ac = enem.GetComponent<AnimationController>();
            AnimationSimple sac = enem.GetComponent<AnimationSimple>();
            // Either animation component may be absent; each is called only when present.
            if (ac) { ac.du(); }
            if (sac) { sac.ec(); }


            unit.speed += 0.6f;
            unit.DoNothing();

            // Certainty is raised to at least 80 and laziness lowered to at most 40; values
            // already past those bounds stay as they are.
            if (ai) { if (ai.behCertainty < 80) { ai.behCertainty = 80; }
                    if (ai.behLaziness > 40) { ai.behLaziness = 40; }
            }
        }
    }
}
