/*
 * Builds the fixed room layout for the current atDungeon/atDungeonStage pair, and works out
 * whether the party still counts as being in the tutorial. BuildStageTiles picks one hard-coded
 * pattern, walks every grid cell, and spawns pooled "abyss" tiles, torches, "high_0" objects or,
 * in one layout, rune enemies and crystals at cell offsets from lowest_pos. The spawned objects go
 * into the shared Abysses, BuffedObjects and ChestObjects lists. Most layouts then hand the grid
 * centre to EnemySpawner.SpawnBossEncounter. RefreshTutorialState sets the isTutorial field, which
 * IsTutorialStage reads together with the dungeon and stage indices.
 */
using UnityEngine;

namespace Gameplay
{
	public partial class s2df_main_cam : MonoBehaviour 
	{		
        //=========
        bool BuildStageTiles(ref int[] grid_bg_var, int rand_type, int biome_monster_side, int map_size, GameObject aLevelOBJ, Vector2 lowest_pos, int player_count)
		{
			// Dungeon indices 7 to 13 reuse the layouts of 0 to 6 through this offset. For
			// example, atDungeon 9 gives 2, so it gets the layout-2 rooms. For atDungeon 0 to 6
			// the value is negative and never matches, so only atDungeon decides there.
			int complex_atDungeon=atDungeon-7;
			// Each layout block checks its dungeon pair and then one stage index, and returns as
			// soon as it has built. So one call builds at most one layout, and unmatched
			// combinations fall through to the final return false.
			if(atDungeon==0 || complex_atDungeon==0)
			{
				// Layout 0, stage 0: stepped abyss corners, four torches and two "high_0" objects
				// on the free cells beside the corners.
				if(atDungeonStage==0)
				{
					// Every cell from (0,0) to (tiles_width-1, tiles_height-1) is visited. The
					// patterns name columns up to 16 and rows up to 6, so on a smaller grid those
					// cells are simply never reached.
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							// Cells are written below as (xx, yy). Each cell is one world unit
							// from lowest_pos, so cell (4,1) spawns at lowest_pos + (4,1).
							float spawn_y = yy;
							float spawn_x = xx;
							// Abyss cells: rows 0 and 6 at columns 0-2 and 14-16, rows 1 and 5 at
							// columns 0-1 and 15-16, rows 2 and 4 at columns 0 and 16. Row 3 stays
							// open, which gives each corner a three-step staircase.
							if((yy==0 || yy==6) && (xx<=2 || xx>=14)
								|| (yy==1 || yy==5) && (xx<=1 || xx>=15)
								|| (yy==2 || yy==4) && (xx==0 || xx==16))
							{
								// The abyss check comes first and ends with continue, so an abyss
								// cell never also receives a torch or another object from the
								// checks below.
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}

							// Torches go on (4,1), (12,1), (4,5) and (12,5), none of which falls
							// in the abyss pattern above.
							if(yy==1 || yy==5)
							{
								if(xx==4 || xx==12)
								{
									GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
									BuffedObjects.Add(aBG_DestrOBJ);
									continue;
								}								
							}
							// "high_0" objects go on (1,2) and (15,2). Row 2 only has abysses at
							// columns 0 and 16, so these cells are free.
							if(yy==2)
							{
								if(xx==1 || xx==15)
								{
									GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
									BuffedObjects.Add(aBG_DestrOBJ);
								}
							}
						}
					}
					// The encounter is placed at the grid centre using integer division. For a 17
					// by 7 grid this is cell (8,3), and the spawner also receives the ChestObjects
					// list and the player count.
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					// Returning true tells the caller that a layout was built for this dungeon and
					// stage.
					return true;
				}
			}
			//============================
			if(atDungeon==0 || complex_atDungeon==0)
			{
				// Layout 0, stage 1: abyss strips of three cells in rows 1 and 5, with torch and
				// "high_0" pairs mirrored across the centre.
				if(atDungeonStage==1)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// Rows 1 and 5 get abysses at columns 1-3, 7-9 and 13-15. Rows 2 and 4
							// extend the outer strips down at columns 1 and 15.
							if((yy==1 || yy==5) && (xx==1 || xx==2 || xx==3 || xx==7 || xx==8 || xx==9 || xx==13 || xx==14 || xx==15)
								|| (yy==2 || yy==4) && (xx==1 || xx==15))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}

							// The torches at (2,2) and (14,4) and the "high_0" objects at (2,4)
							// and (14,2) swap rows on each side, which places them diagonally
							// opposite.
							if(yy==2 && xx==2 || yy==4 && xx==14)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==4 && xx==2 || yy==2 && xx==14)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==0 || complex_atDungeon==0)
			{
				// Layout 0, stage 2: four abyss columns split by an open row 3, with extra abyss
				// cells flanking them.
				if(atDungeonStage==2)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// Columns 3, 4, 12 and 13 are abyss in every row except 3. The cells
							// (2,2), (2,4), (14,2), (14,4) and (5,0), (11,0), (5,6), (11,6) are
							// abyss as well.
							if(yy!=3 && (xx==3 || xx==4 || xx==12 || xx==13)
								|| (yy==2 || yy==4) && (xx==2 || xx==14)
								|| (yy==0 || yy==6) && (xx==5 || xx==11))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}

							// Torches sit at the four cells (2,0), (14,0), (2,6) and (14,6),
							// outside the abyss columns.
							if(yy==0 || yy==6)
							{
								if(xx==2 || xx==14)
								{
									GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
									BuffedObjects.Add(aBG_DestrOBJ);
									continue;
								}
							}
							// Both terms test row 2, so the "high_0" objects land only on (5,2)
							// and (11,2) and none appear in row 4.
							if(yy==2 && xx==5 || yy==2 && xx==11)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==1 || complex_atDungeon==1)
			{
				// Layout 1, stage 0: two plus-shaped pits on the left and one on the right.
				if(atDungeonStage==0)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// The left side covers column 3 in rows 0-2 and 4-6, plus columns 2-4
							// in rows 1 and 5, which forms plus shapes centred on (3,1) and (3,5).
							// The right side forms a plus centred on (13,3).
							if((yy==1 || yy==5) && (xx>=2 && xx<=4)
								|| (yy==0 || yy==2 || yy==4 || yy==6)&& xx==3
								|| (yy==3 && xx>=12 && xx<=14)
								|| (yy==2 || yy==4) && xx==13)
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// Torches sit at (14,2) and (14,4), next to the right pit. The
							// "high_0" objects below sit at (2,0) and (2,6), next to the left
							// pits.
							if(yy==2 && xx==14 || yy==4 && xx==14)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==0 && xx==2 || yy==6 && xx==2)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==1 || complex_atDungeon==1)
			{
				// Layout 1, stage 1: the same corner steps as layout 0 stage 0 without the row 2
				// and 4 cells, with objects on the centre line.
				if(atDungeonStage==1)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							if((yy==0 || yy==6) && (xx<=2 || xx>=14)
								|| (yy==1 || yy==5) && (xx<=1 || xx>=15))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// Torches sit at (5,3) and (11,3) in the middle row. The "high_0"
							// objects sit above and below the centre column at (8,1) and (8,5).
							if(yy==3 && xx==5 || yy==3 && xx==11)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==1 && xx==8 || yy==5 && xx==8)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==1 || complex_atDungeon==1)
			{
				// Layout 1, stage 2: corner blocks three wide in rows 0, 1, 5 and 6, plus a
				// five-cell strip at columns 6-10 in rows 1 and 5.
				if(atDungeonStage==2)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							if((yy==0 || yy==6) && (xx<=2 || xx>=14)
								|| (yy==1 || yy==5) && (xx<=2 || xx>=14 || xx==6 || xx==7 || xx==8 || xx==9 || xx==10))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// Torches at (1,4) and (15,2) and "high_0" objects at (1,2) and (15,4)
							// sit in the open rows 2 and 4 at each edge, diagonally paired.
							if(yy==4 && xx==1 || yy==2 && xx==15)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==2 && xx==1 || yy==4 && xx==15)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==2 || complex_atDungeon==2)
			{
				// Layout 2, stage 0: scattered abyss cells in rows 1, 2, 4 and 5 that are mirrored
				// left to right and top to bottom.
				if(atDungeonStage==0)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// Rows 1 and 5 use columns 1, 2, 4, 12, 14 and 15. Rows 2 and 4 use
							// columns 2, 4, 5, 11, 12 and 14. Rows 0, 3 and 6 stay open.
							if((yy==1 || yy==5)&&(xx==1 || xx==2 || xx==4 || xx==12 || xx==14 || xx==15)
								|| (yy==2 || yy==4)&& (xx==2 || xx==4 || xx==5 || xx==11 || xx==12 || xx==14))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}											
							// Torches sit in the top row at (1,6) and (15,6). The "high_0" objects
							// below sit in the bottom row at (1,0) and (15,0).
							if(yy==6 && xx==1 || yy==6 && xx==15)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==0 && xx==1 || yy==0 && xx==15)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==2 || complex_atDungeon==2)
			{
				// Layout 2, stage 1: two 3 by 3 abyss blocks in opposite corners of the play area.
				if(atDungeonStage==1)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// The blocks cover columns 3-5 in rows 0-2 and columns 11-13 in rows
							// 4-6.
							if((yy==0 || yy==1 || yy==2) && (xx==3 || xx==4 || xx==5)
								|| (yy==4 || yy==5 || yy==6) && (xx==11 || xx==12 || xx==13))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}											
							// Each block gets a torch beside it, at (2,1) and (14,5), and a
							// "high_0" object on its other side, at (6,1) and (10,5).
							if(yy==1 && xx==2 || yy==5 && xx==14)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==1 && xx==6 || yy==5 && xx==10)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==2 || complex_atDungeon==2)
			{
				// Layout 2, stage 2, which atDungeon 2 and 9 share: the stepped corners of layout
				// 0 stage 0, six torches, the boss encounter, then three statues whose positions
				// depend on the real dungeon index.
				if(atDungeonStage==2)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// This pattern is the same as layout 0 stage 0, so row 3 is open from
							// edge to edge.
							if((yy==0 || yy==6) && (xx<=2 || xx>=14)
								|| (yy==1 || yy==5) && (xx<=1 || xx>=15)
								|| (yy==2 || yy==4) && (xx==0 || xx==16))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}

							// Rows 1, 3 and 5 at columns 4 and 12 give six torches. As the last
							// check in the loop body, this one needs no continue.
							if(yy==1 || yy==3 || yy==5)
							{
								if(xx==4 || xx==12 )
								{
									GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
									BuffedObjects.Add(aBG_DestrOBJ);
								} 
							}								
						}
					}
					// Unlike the other layouts, extra objects are spawned after the encounter
					// call. They are placed at fixed offsets from lowest_pos, outside the cell
					// loop, so they do not depend on tiles_width or tiles_height.
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					// Only atDungeon 2 and 9 can reach this point, because complex_atDungeon is 2
					// only when atDungeon is 9. Each value gets its own statue placement, and the
					// two share nothing.
					if(atDungeon==2)
					{
						// For atDungeon 2 the statues are placed at (8,5), (6,2) and (10,2).
						GameObject aD_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/statue_motown"), lowest_pos.x + 8, lowest_pos.y + 5);
						BuffedObjects.Add(aD_OBJ);
						GameObject aDD_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/statue_frolic"), lowest_pos.x + 6, lowest_pos.y + 2);
						BuffedObjects.Add(aDD_OBJ);
						GameObject aDDD_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/statue_garlic"), lowest_pos.x + 10, lowest_pos.y + 2);
						BuffedObjects.Add(aDDD_OBJ);
					}
					else if (atDungeon==9)
					{
						// For atDungeon 9 the statues are placed at (3,6), (3,0) and (13,0).
						// Column 3 lies just outside the row 0 and row 6 abyss columns 0-2, so
						// these cells are open.
						GameObject aD_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/statue_motown"), lowest_pos.x + 3, lowest_pos.y + 6);
						BuffedObjects.Add(aD_OBJ);
						GameObject aDD_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/statue_frolic"), lowest_pos.x + 3, lowest_pos.y + 0);
						BuffedObjects.Add(aDD_OBJ);
						GameObject aDDD_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/statue_garlic"), lowest_pos.x + 13, lowest_pos.y + 0);
						BuffedObjects.Add(aDDD_OBJ);
					}
					return true;
				}
			}			
			//============================
			if(atDungeon==3 || complex_atDungeon==3)
			{
				// Layout 3, stage 0: two abyss bands four cells wide in rows 2 and 4, narrowed to
				// two cells in rows 1 and 5.
				if(atDungeonStage==0)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// Rows 2 and 4 cover columns 2-5 and 11-14. Rows 1 and 5 cover columns
							// 3-4 and 12-13. Row 3 stays open between the bands.
							if((yy==2 || yy==4) && (xx==2 || xx==3 || xx==4 || xx==5 || xx==11 || xx==12 || xx==13 || xx==14)
								|| (yy==1 || yy==5) && (xx==3 || xx==4 || xx==12 || xx==13))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// The torches at (2,1) and (14,5) and the "high_0" objects at (2,5)
							// and (14,1) each sit beside a narrowed band, diagonally paired.
							if(yy==1 && xx==2 || yy==5 && xx==14)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==5 && xx==2 || yy==1 && xx==14)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==3 || complex_atDungeon==3)
			{
				// Layout 3, stage 1: a 2 by 2 abyss block in each corner.
				if(atDungeonStage==1)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// The rows must be 0-1 or 5-6 and the columns 0-1 or 15-16, which
							// gives four blocks of four cells.
							if((yy<=1 || yy>=5) && (xx<=1 || xx>=15))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// Torches sit beside the lower blocks at (2,1) and (14,1). The
							// "high_0" objects below sit beside the upper blocks at (2,5) and
							// (14,5).
							if(yy==1 && xx==2 || yy==1 && xx==14)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==5 && xx==2 || yy==5 && xx==14)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==3 || complex_atDungeon==3)
			{
				// Layout 3, stage 2: triangular abyss wedges in the bottom-left and top-right
				// corners.
				if(atDungeonStage==2)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// Each wedge narrows by one cell per row. The bottom-left wedge covers
							// columns 0-3, 0-2 and 0-1 in rows 0-2, and the top-right wedge covers
							// columns 15-16, 14-16 and 13-16 in rows 4-6.
							if(yy==0 && xx<=3
								|| yy==1 && xx<=2
								|| yy==2 && xx<=1
								|| yy==4 && xx>=15
								|| yy==5 && xx>=14
								|| yy==6 && xx>=13)
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}

							// The other two corners are free, so a torch and a "high_0" object
							// share each one: (16,0) with (15,0), and (0,6) with (1,6).
							if(yy==0 && xx==16 || yy==6 && xx==0)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==0 && xx==15 || yy==6 && xx==1)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}			
			//============================
			if(atDungeon==4 || complex_atDungeon==4)
			{
				// Layout 4, stage 0: two abyss blocks five wide by two tall on the left edge, at
				// the top and the bottom.
				if(atDungeonStage==0)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// Rows 0-1 and 5-6 are abyss at columns 0-4. The left gap in rows 2-4
							// stays open, and that is where the "high_0" objects go, at (1,2) and
							// (1,4).
							if((yy<=1 || yy>=5) && (xx<=4))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// Torches sit on the open right side at (15,1) and (15,5).
							if(yy==1 && xx==15 || yy==5 && xx==15)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==2 && xx==1 || yy==4 && xx==1)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==4 || complex_atDungeon==4)
			{
				// Layout 4, stage 1: two abyss pits two wide by three tall in the middle rows.
				if(atDungeonStage==1)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// The pits are columns 4-5 and 11-12 in rows 2-4.
							if((yy>=2 && yy<=4) && (xx==4 || xx==5 || xx==11 || xx==12))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// All four corners are used. Torches take (0,0) and (16,6), and
							// "high_0" objects take (0,6) and (16,0).
							if(yy==0 && xx==0 || yy==6 && xx==16)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==6 && xx==0 || yy==0 && xx==16)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==4 || complex_atDungeon==4)
			{
				// Layout 4, stage 2: the corner steps of layout 1 stage 1, with torches and
				// "high_0" objects inside.
				if(atDungeonStage==2)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							if((yy==0 || yy==6) && (xx<=2 || xx>=14)
								|| (yy==1 || yy==5) && (xx<=1 || xx>=15))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// The torches at (6,5) and (10,1) and the "high_0" objects at (2,1)
							// and (14,5) are each mirrored through the centre.
							if(yy==5 && xx==6 || yy==1 && xx==10)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==1 && xx==2 || yy==5 && xx==14)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==5 || complex_atDungeon==5)
			{
				// Layout 5, stage 0: two plus-shaped abyss pits centred on (3,3) and (13,3).
				if(atDungeonStage==0)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// Each plus is its centre column in rows 2 and 4, plus three cells of
							// row 3.
							if((yy==2 || yy==4) && (xx==3 || xx==13)
								|| (yy==3) && (xx==2 || xx==3 || xx==4 || xx==12 || xx==13 || xx==14))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// Torches sit above and below the left plus at (3,1) and (3,5). The
							// "high_0" objects below take the same places around the right plus.
							if(yy==1 && xx==3 || yy==5 && xx==3)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==1 && xx==13 || yy==5 && xx==13)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==5 || complex_atDungeon==5)
			{
				// Layout 5, stage 1: abyss blocks four wide by three tall in the bottom-left and
				// top-right corners.
				if(atDungeonStage==1)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// The condition yy<=2 with xx<=3 covers columns 0-3 in rows 0-2, and
							// yy>=4 with xx>=13 covers columns 13-16 in rows 4-6.
							if(yy<=2 && xx<=3 || yy>=4 && xx>=13)
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							if(yy==1 && xx==8 || yy==5 && xx==8)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							// The "high_0" objects sit in the two free corners, at (1,5) and
							// (15,1).
							if(yy==5 && xx==1 || yy==1 && xx==15)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==5 || complex_atDungeon==5)
			{
				// Layout 5, stage 2: no abyss tiles, so Abysses gains nothing from this room.
				if(atDungeonStage==2)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// Five torches are spawned at (4,3), (12,3), (6,5), (10,5) and (8,1).
							if((yy==3 && (xx==4 || xx==12))
								|| (yy==5 && (xx==6 || xx==10))
								|| (yy==1 && xx==8))
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							// Both "high_0" objects sit in the bottom row corners, at (0,0) and
							// (16,0).
							if(yy==0 && xx==0 || yy==0 && xx==16)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("high_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
							}								 
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==6 || complex_atDungeon==6)
			{
				// Layout 6, stage 0: an irregular abyss maze and two torches, with no "high_0"
				// objects.
				if(atDungeonStage==0)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// The row-by-row terms draw corner runs plus two enclosures. Cell
							// (3,4) is ringed by row 3 columns 2-4, row 4 columns 2 and 4, and row
							// 5 columns 2-7. Cell (13,2) is ringed by row 1 columns 9-14, row 2
							// columns 12 and 14, and row 3 columns 12-14.
							if((yy==0 && xx<=2)
								|| (yy==1 && xx<=2 || yy==1 && xx>=9 && xx<=14)
								|| (yy==2 && xx==12 || yy==2 && xx==14)
								|| (yy==3 && xx>=2 && xx<=4 || yy==3 && xx>=12 && xx<=14)
								|| (yy==4 && xx==2 || yy==4 && xx==4)
								|| (yy==5 && xx>=14 || yy==5 && xx>=2 && xx<=7)
								|| (yy==6 && xx>=14))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// The two torches go into the enclosed cells (3,4) and (13,2), which
							// the abyss pattern leaves open.
							if(yy==4 && xx==3 || yy==2 && xx==13)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==6 || complex_atDungeon==6)
			{
				// Layout 6, stage 1: long abyss strips in rows 1 and 5 that bend down at the ends,
				// with torches in the four corners.
				if(atDungeonStage==1)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// Rows 1 and 5 cover columns 3-13. Rows 2 and 4 add columns 2-3 and
							// 13-14.
							if((yy==1 || yy==5) && (xx>=3 && xx<=13)
								|| (yy==2 || yy==4) && (xx==2 || xx==3 || xx==13 || xx==14))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// Torches take the four grid corners (0,0), (16,0), (0,6) and (16,6).
							if(yy==0 && (xx==0 || xx==16) || yy==6 && (xx==0 || xx==16))
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/0_") +("torch_0"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
						}
					}
					EnemySpawner.SpawnBossEncounter(ChestObjects, aLevelOBJ, lowest_pos, tiles_width/2, tiles_height/2, player_count);
					return true;
				}
			}
			//============================
			if(atDungeon==6 || complex_atDungeon==6)
			{
				// Layout 6, stage 2: the stepped corners plus four rune enemies and four crystals.
				// This layout does not call SpawnBossEncounter.
				if(atDungeonStage==2)
				{
					for (int yy = 0; yy < tiles_height; yy++)
					{
						for (int xx = 0; xx < tiles_width; xx++)
						{							
							float spawn_y = yy;
							float spawn_x = xx;
							// This pattern is the same as layout 0 stage 0, so the runes at (2,5),
							// (14,5), (2,1) and (14,1) sit just inside the stepped corners.
							if((yy==0 || yy==6) && (xx<=2 || xx>=14)
								|| (yy==1 || yy==5) && (xx<=1 || xx>=15)
								|| (yy==2 || yy==4) && (xx==0 || xx==16))
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Room") + ("/abyss"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								Abysses.Add(aBG_OBJ);
								continue;
							}
							// Each rune enemy is added to ChestObjects, the list that the other
							// layouts pass to SpawnBossEncounter.
							if(yy==5 && xx==2)
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Enemies") + ("/_Rune_Air"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								ChestObjects.Add(aBG_OBJ);
								// GetComponent is used directly, so the "_Rune_" prefabs need an
								// obj_unit component, otherwise the next line throws.
								obj_unit script_Host=aBG_OBJ.GetComponent<obj_unit>();
								script_Host.is_bossAd=true;
								script_Host.custom_late_ini=true;
								// playerCount is written only for more than one player. For a
								// single player the component keeps whatever value it already
								// holds.
								if(player_count>1)
								{
									script_Host.playerCount = player_count;
								}
								continue;
							}
							// Crystals go at (7,4), (9,4), (7,2) and (9,2), a 2 by 2 set around
							// the centre column, each spawned beside its matching rune.
							if(yy==4 && xx==7)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/crystal_") +("air"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==5 && xx==14)
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Enemies") + ("/_Rune_Fire"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								ChestObjects.Add(aBG_OBJ);
								obj_unit script_Host=aBG_OBJ.GetComponent<obj_unit>();
								script_Host.is_bossAd=true;
								script_Host.custom_late_ini=true;
								if(player_count>1)
								{
									script_Host.playerCount = player_count;
								}
								continue;
							}
							if(yy==4 && xx==9)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/crystal_") +("fire"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==1 && xx==2)
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Enemies") + ("/_Rune_Water"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								ChestObjects.Add(aBG_OBJ);
								obj_unit script_Host=aBG_OBJ.GetComponent<obj_unit>();
								script_Host.is_bossAd=true;
								script_Host.custom_late_ini=true;
								if(player_count>1)
								{
									script_Host.playerCount = player_count;
								}
								continue;
							}
							if(yy==2 && xx==7)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/crystal_") +("water"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
							if(yy==1 && xx==14)
							{
								GameObject aBG_OBJ=GameHelpers.SpawnPooled(aLevelOBJ, ("Enemies") + ("/_Rune_Earth"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								ChestObjects.Add(aBG_OBJ);
								obj_unit script_Host=aBG_OBJ.GetComponent<obj_unit>();
								script_Host.is_bossAd=true;
								script_Host.custom_late_ini=true;
								if(player_count>1)
								{
									script_Host.playerCount = player_count;
								}
								continue;
							}
							if(yy==2 && xx==9)
							{
								GameObject aBG_DestrOBJ = GameHelpers.SpawnPooled(aLevelOBJ, ("Destrs") + ("/crystal_") +("earth"), lowest_pos.x + spawn_x, lowest_pos.y + spawn_y);
								BuffedObjects.Add(aBG_DestrOBJ);
								continue;
							}
						}
					}
					// This is the only layout that returns without calling the boss encounter
					// spawner, because its enemies are the runes placed above.
					return true;
				}
			}
			// No layout matched. This happens when atDungeon is outside 0-13 or atDungeonStage is
			// outside 0-2, and in that case nothing is spawned.
			return false;
		}
		//=========

		//=========
		bool IsTutorialStage()
		{
			// Only plain atDungeon 0 counts here, so the reused layout at atDungeon 7 is never
			// treated as a tutorial stage. isTutorial is whatever RefreshTutorialState last
			// stored.
			if(atDungeon==0 && atDungeonStage==0 && isTutorial)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Recomputes isTutorial from the current heroes and returns it. One hero at level 3 or
		/// below is enough, so heroes at levels 5 and 2 give true.
		/// </summary>
		public bool RefreshTutorialState()
		{
			// The flag is cleared first so that a party whose last low-level hero has levelled
			// past 3 returns false.
			isTutorial=false;
			// The loop runs over player_active.Length but indexes player_heroes with the same i,
			// so player_heroes must be at least as long.
			for (int i = 0; i < player_active.Length; i++)
			{
				// Slots that fail the bds check are skipped and cannot set the flag.
				if(!bds(i))
				{
					continue;
				}
				// Empty hero slots are skipped before GetComponent is called on them.
				if(player_heroes[i]==null)
				{
					continue;
				}
				// The Unity object test on the next line is false both for a missing obj_unit and
				// for a destroyed one, so such heroes are ignored.
				obj_unit my_script=player_heroes[i].GetComponent<obj_unit>();
				if(my_script)
				{
					// The loop does not stop at the first match, but later heroes can only set the
					// flag to true again, so the result is the same.
					if(my_script.unit_level<=3)
					{
						isTutorial=true;
					}
				}
			}
			// The value returned equals the stored field, so callers may use either one.
			return isTutorial;
		}
		//=========
    }
}
