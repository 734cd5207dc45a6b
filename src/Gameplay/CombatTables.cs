/*
 * Builds two string-keyed lookup tables of combat data in a static constructor, which the runtime
 * runs once before either field is first read. AttackStates maps each key to an AttackState built
 * from positional arguments, an array of FrameEvent entries, an array of Combo links and a
 * MotionData. BuffStates maps keys to BuffData records. The tables are tied together only by
 * strings: both names in each Combo are AttackStates keys, and each "buff" frame event names a
 * BuffStates key. Renaming a key therefore means updating every string that points at it. Lookups
 * use the default, case-sensitive string comparison.
 */
using System.Collections.Generic;

namespace Gameplay
{
	/// <summary>
	/// Has no instance members. Both public fields stay null until the last lines of the static
	/// constructor assign them, and nothing else in this class writes them.
	/// </summary>
	public class CombatTables
	{
		/// <summary>
		/// The key is the name that Combo links and callers use to reach a state, and it is often
		/// not the state's first constructor argument. For example, "standUp_a" is built with "ad",
		/// and many keys share first arguments such as "a", "throw" or "spell". Because the default
		/// comparer is ordinal and case-sensitive, "airFlinch" and "airflinch" would be different
		/// keys.
		/// </summary>
		public static Dictionary<string, AttackState> AttackStates;

		/// <summary>
		/// Keys and the first BuffData argument can differ. "long_block" is built with
		/// "buff_block", so two keys give records with the same first value and different second
		/// values (2f versus 0.7f).
		/// </summary>
		public static Dictionary<string, BuffData> BuffStates;

		/// <summary>
		/// Runs once, before the first access to AttackStates or BuffStates. Each table is filled
		/// in a local and assigned to its field only after its last Add, so neither field ever
		/// holds a partly filled dictionary. If any Add throws, for example on a key already
		/// present, the runtime wraps the exception in TypeInitializationException, and every later
		/// use of this class fails the same way. This means a single bad entry makes both tables
		/// unusable.
		/// </summary>
		static CombatTables()
		{
			// Each Add below inserts one state. Add throws on a key that is already present
			// instead of overwriting it, so a copied entry must be given a new key before it is
			// added.
			Dictionary<string, AttackState> Dictionary = new Dictionary<string, AttackState>();
			// flinch is the simplest entry: all five flags are false, both arrays are empty and
			// MotionData uses its parameterless constructor. Its first argument matches its key,
			// which holds only for flinch, airFlinch, grounded, whirlwind and jump.
			Dictionary.Add("flinch", new AttackState("flinch","",1f,"",false,false,false,false,false,new FrameEvent[0],new Combo[0],new MotionData()));
			// Identical to flinch except for the key and first argument, so within this table the
			// two states differ only by name.
			Dictionary.Add("airFlinch", new AttackState("airFlinch","",1f,"",false,false,false,false,false,new FrameEvent[0],new Combo[0],new MotionData()));
			// The only state whose seventh argument is true. Its single FrameEvent uses the
			// three-argument overload (leading 0, "sound", 7). All ten Combos end in 7. The three
			// block links use 2 or 1 as the third value and each targets itself. The seven class
			// basic attacks use 3 and all target "standUp_a". A new basic-attack key would need
			// its own Combo here to get the same link to standUp_a.
			Dictionary.Add("grounded", new AttackState("grounded","",1f,"",false,false,true,false,false,new FrameEvent[]
			{
				new FrameEvent(0,"sound",7)
			},
			new Combo[]
			{
				new Combo("buff_block","buff_block",2,7),
				new Combo("super_block","super_block",2,7),
				new Combo("buff_boss_block","buff_boss_block",1,7),
				new Combo("knight_a","standUp_a",3,7),
				new Combo("barb_a","standUp_a",3,7),
				new Combo("pala_a","standUp_a",3,7),
				new Combo("sentinel_a","standUp_a",3,7),
				new Combo("archer_a","standUp_a",3,7),
				new Combo("vamp_hunter_a","standUp_a",3,7),
				new Combo("mage_a","standUp_a",3,7)
			},new MotionData()));
			// The events are listed with leading integer 2 before 0, so the event arrays in this
			// table are not kept sorted by that integer, and edits need not follow any order. The
			// eighth argument is true here, as it is in buff_block, force_nova, jump,
			// jump_sentinel, orbit_shield, break_shot_axe and buff_boss_block. Its third argument
			// is 1.2f, and its MotionData(1,2,2f,1f,0f) equals knight_a's.
			Dictionary.Add("standUp_a", new AttackState("ad","od",1.2f,"",false,false,false,true,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_standUp_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			// Opens the knight chain. The Combo whose first string is "knight_a" targets
			// knight_a2, whose own "knight_a" Combo targets knight_a3. knight_a3 has no such
			// Combo, so following that first string stops after three states. The four skill
			// Combos (sky_slash, sword_blast, shield_dash, sword_dash) appear in every step with
			// the same 3 and 4. The magnet event uses the six-argument overload, and its last
			// float, 2.5f, is shared by the basic melee entries in this table.
			Dictionary.Add("knight_a", new AttackState("a","o",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_knight_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("knight_a","knight_a2",3,4),
				new Combo("sky_slash","sky_slash",3,4),
				new Combo("sword_blast","sword_blast",3,4),
				new Combo("shield_dash","shield_dash",3,4),
				new Combo("sword_dash","sword_dash",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// Middle step. It differs from knight_a in its first argument "ad", its magnet string,
			// the Combo target knight_a3 and MotionData's second value, which is 3 instead of 2.
			Dictionary.Add("knight_a2", new AttackState("ad","o",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_knight_ad",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("knight_a","knight_a3",3,4),
				new Combo("sky_slash","sky_slash",3,4),
				new Combo("sword_blast","sword_blast",3,4),
				new Combo("shield_dash","shield_dash",3,4),
				new Combo("sword_dash","sword_dash",3,4)
			},new MotionData(1,3,2f,1f,0f)));
			// Last step. The four skill Combos remain, but the "knight_a" link is gone, which ends
			// the chain. MotionData(1,2,1f,1.5f,0f) replaces the earlier third and fourth values
			// (2f and 1f) with 1f and 1.5f; sentinel_a3 repeats exactly this MotionData.
			Dictionary.Add("knight_a3", new AttackState("au","o",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_knight_au",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("sky_slash","sky_slash",3,4),
				new Combo("sword_blast","sword_blast",3,4),
				new Combo("shield_dash","shield_dash",3,4),
				new Combo("sword_dash","sword_dash",3,4)
			},new MotionData(1,2,1f,1.5f,0f)));
			// Reached from every knight step and has an empty Combo array, so no link leads onward
			// from here. The shot and the sound share leading integer 2. The shot string is built
			// from the key with the "shot_" prefix, a naming pattern that most single-shot skills
			// below follow.
			Dictionary.Add("sky_slash", new AttackState("au","o",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_sky_slash",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Same event layout and third argument as sky_slash. Only the first two strings and
			// the shot name differ.
			Dictionary.Add("sword_blast", new AttackState("ad","ro",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_sword_blast",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// The dashes put both events at leading 0 and use MotionData(0,3,7.5f,1f,0f). Their
			// magnet's last float, 3.8f, is larger than the 2.5f of the basic attacks. shield_dash
			// has the ninth argument true where sword_dash has it false, and its second string is
			// "dro" where sword_dash has "ro".
			Dictionary.Add("shield_dash", new AttackState("dash","dro",1f,"",false,false,false,false,true,new FrameEvent[]
			{
				new FrameEvent(0,"magnet","magnet_shield_dash",0f,0f,3.8f),
				new FrameEvent(0,"sound",1)
			},
			new Combo[0],new MotionData(0,3,7.5f,1f,0f)));
			// Matches shield_dash's layout except that the ninth argument is false and
			// MotionData's second value is 5. pengu_dash later reuses the "dash","ro" arguments
			// with shield_dash's MotionData(0,3,7.5f,1f,0f).
			Dictionary.Add("sword_dash", new AttackState("dash","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(0,"magnet","magnet_sword_dash",0f,0f,3.8f),
				new FrameEvent(0,"sound",1)
			},
			new Combo[0],new MotionData(0,5,7.5f,1f,0f)));
			// Its only event has the kind "buff" and the string "buff_block", which is also a key
			// in BuffStates, so the two tables must keep that name in step. The third argument 10f
			// appears only here and in super_block, orbit_shield and buff_boss_block. The flag
			// split between buff_block (eighth argument true) and super_block (ninth argument
			// true) is the same as the split between jump and jump_invi.
			Dictionary.Add("buff_block", new AttackState("stand","d",10f,"",false,false,false,true,false,new FrameEvent[]
			{
				new FrameEvent(0,"buff","buff_block",0f,0f,0f)
			},
			new Combo[0],new MotionData()));
			// Its buff event names "super_block". Of the BuffStates records, only super_block's
			// has its fourth argument true.
			Dictionary.Add("super_block", new AttackState("stand","d",10f,"",false,false,false,false,true,new FrameEvent[]
			{
				new FrameEvent(0,"buff","super_block",0f,0f,0f)
			},
			new Combo[0],new MotionData()));
			// The barb chain follows the knight pattern: barb_a leads to barb_a2 and then barb_a3
			// through Combos whose first string is "barb_a", and barb_a3 drops that link. All
			// three steps share the third argument 0.85f and MotionData(1,2,2f,1f,0f), whereas the
			// knight steps vary their MotionData. whirlwind and hurricane each link back here.
			Dictionary.Add("barb_a", new AttackState("a","o",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_barb_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("barb_a","barb_a2",3,4),
				new Combo("whirlwind","whirlwind",3,4),
				new Combo("hurricane","hurricane",3,4),
				new Combo("throw_axe","throw_axe",3,4),
				new Combo("shockwave","shockwave",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// The first arguments in this chain run "a", "au", "ad", while the knight chain runs
			// "a", "ad", "au". Here only the Combo target and the magnet string change from
			// barb_a.
			Dictionary.Add("barb_a2", new AttackState("au","o",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_barb_au",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("barb_a","barb_a3",3,4),
				new Combo("whirlwind","whirlwind",3,4),
				new Combo("hurricane","hurricane",3,4),
				new Combo("throw_axe","throw_axe",3,4),
				new Combo("shockwave","shockwave",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// The chain's last step: its four skill Combos keep the same 3 and 4, and no "barb_a"
			// link remains.
			Dictionary.Add("barb_a3", new AttackState("ad","o",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_barb_ad",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("whirlwind","whirlwind",3,4),
				new Combo("hurricane","hurricane",3,4),
				new Combo("throw_axe","throw_axe",3,4),
				new Combo("shockwave","shockwave",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// The string "shot_throw_axe" is fired again, twice, by double_throw, so renaming it
			// affects both entries.
			Dictionary.Add("throw_axe", new AttackState("throwAxe","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_throw_axe",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// "shot_shockwave" is also fired by jump, jump_sentinel and jump_invi, with a first
			// float of -0.17f there instead of 0f.
			Dictionary.Add("shockwave", new AttackState("ad","o",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_shockwave",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// One of only two entries that use the longer AttackState overload, with true and 0.5f
			// inserted after the fourth argument; hurricane is the other. Its sounds sit at odd
			// leading integers 1, 3, 5 and 7. Its single Combo, back to barb_a, carries 7 and 8,
			// so the Combo's last value is one past the last sound's integer. The magnet's last
			// float is 8.8f.
			Dictionary.Add("whirlwind", new AttackState("whirlwind","do",0.9f,"",true,0.5f,false,false,true,false,new FrameEvent[]
			{
				new FrameEvent(0,"magnet","magnet_whirlwind",0f,0f,8.8f),
				new FrameEvent(1,"sound",0),
				new FrameEvent(3,"sound",0),
				new FrameEvent(5,"sound",0),
				new FrameEvent(7,"sound",0)
			},
			new Combo[]
			{
				new Combo("barb_a","barb_a",7,8)
			},new MotionData()));
			// Extends whirlwind's pattern. It keeps the first argument "whirlwind" and the same
			// magnet string, continues the sounds to 9 and 11, and moves the Combo pair to 11 and
			// 12. The magnet float rises from 8.8f to 12.8f, which is 4f more for two more sounds.
			// Its second string is "o" instead of "do", and all four trailing flags are false,
			// where whirlwind has the third one true.
			Dictionary.Add("hurricane", new AttackState("whirlwind","o",0.9f,"",true,0.5f,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(0,"magnet","magnet_whirlwind",0f,0f,12.8f),
				new FrameEvent(1,"sound",0),
				new FrameEvent(3,"sound",0),
				new FrameEvent(5,"sound",0),
				new FrameEvent(7,"sound",0),
				new FrameEvent(9,"sound",0),
				new FrameEvent(11,"sound",0)
			},
			new Combo[]
			{
				new Combo("barb_a","barb_a",11,12)
			},new MotionData()));
			// The pala chain again runs pala_a, then pala_a2, then pala_a3 through the "pala_a"
			// Combo. Each step uses 0.9f as its third argument. Its four skills are spirit,
			// holy_cross, cross_trap and force_nova.
			Dictionary.Add("pala_a", new AttackState("a","o",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_pala_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("pala_a","pala_a2",3,4),
				new Combo("spirit","spirit",3,4),
				new Combo("holy_cross","holy_cross",3,4),
				new Combo("cross_trap","cross_trap",3,4),
				new Combo("force_nova","force_nova",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// Same as pala_a except for the first argument "ad", the magnet string and the Combo
			// target pala_a3.
			Dictionary.Add("pala_a2", new AttackState("ad","o",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_pala_ad",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("pala_a","pala_a3",3,4),
				new Combo("spirit","spirit",3,4),
				new Combo("holy_cross","holy_cross",3,4),
				new Combo("cross_trap","cross_trap",3,4),
				new Combo("force_nova","force_nova",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// Unlike the knight and barb final steps, this one replaces the magnet with a shot,
			// switches to "spell","ro" and uses the parameterless MotionData. archer_a3 and
			// mage_a3 end their chains the same way.
			Dictionary.Add("pala_a3", new AttackState("spell","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_pala_a3",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[]
			{
				new Combo("spirit","spirit",3,4),
				new Combo("holy_cross","holy_cross",3,4),
				new Combo("cross_trap","cross_trap",3,4),
				new Combo("force_nova","force_nova",3,4)
			},new MotionData()));
			// spirit, holy_cross and cross_trap share a single layout: "spell","ro",1.3f, with a
			// shot and a sound at leading 2. spirit's shot string is fired three times by
			// tripple_spirit.
			Dictionary.Add("spirit", new AttackState("spell","ro",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_spirit",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// "shot_holy_cross" is reused by evil_cross, which adds an "excl." shot at leading 0.
			Dictionary.Add("holy_cross", new AttackState("spell","ro",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_holy_cross",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("cross_trap", new AttackState("spell","ro",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_cross_trap",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Differs from the other pala skills in second string "d", third argument 0.7f and
			// eighth argument true. nova fires the same "shot_force_nova" with "o" and all flags
			// false.
			Dictionary.Add("force_nova", new AttackState("spell","d",0.7f,"",false,false,false,true,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_force_nova",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// The sentinel chain: the "sentinel_a" Combos lead to sentinel_a2 and then
			// sentinel_a3. Every step also links to "jump", a separate key from jump_sentinel, so
			// the two jump variants are reached differently. This step's MotionData third value,
			// 4f, is twice that of the other basic attacks.
			Dictionary.Add("sentinel_a", new AttackState("a","o",0.95f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_sentinel_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("sentinel_a","sentinel_a2",3,4),
				new Combo("break_shot","break_shot",3,4),
				new Combo("spear_sentinel","spear_sentinel",3,4),
				new Combo("thunder_spear","thunder_spear",3,4),
				new Combo("jump","jump",3,4)
			},new MotionData(1,2,4f,1f,0f)));
			// Its MotionData(1,3,2f,1f,0f) matches knight_a2's, with 3 as the second value.
			Dictionary.Add("sentinel_a2", new AttackState("ad","o",0.95f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_sentinel_ad",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("sentinel_a","sentinel_a3",3,4),
				new Combo("break_shot","break_shot",3,4),
				new Combo("spear_sentinel","spear_sentinel",3,4),
				new Combo("thunder_spear","thunder_spear",3,4),
				new Combo("jump","jump",3,4)
			},new MotionData(1,3,2f,1f,0f)));
			// The chain's end, with the same MotionData as knight_a3. Its four remaining Combos
			// still include "jump".
			Dictionary.Add("sentinel_a3", new AttackState("au","o",0.95f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_sentinel_au",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("break_shot","break_shot",3,4),
				new Combo("spear_sentinel","spear_sentinel",3,4),
				new Combo("thunder_spear","thunder_spear",3,4),
				new Combo("jump","jump",3,4)
			},new MotionData(1,2,1f,1.5f,0f)));
			// Fires a magnet and a "summon" event at the same leading 2. The summon uses the
			// six-argument overload with a slash-separated string, a first float of 1f and a last
			// float of 300f. break_shot_axe repeats this summon exactly. The two sounds use
			// different integers (0 at leading 0, 27 at leading 2), and 27 is the sound paired
			// with every summon in this table.
			Dictionary.Add("break_shot", new AttackState("ad","o",1.1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_sentinel_break",0f,0f,2.5f),
				new FrameEvent(2,"summon","Enemies/DummyBreakShots",1f,0f,300f),
				new FrameEvent(0,"sound",0),
				new FrameEvent(2,"sound",27)
			},
			new Combo[0],new MotionData(1,3,2f,1f,0f)));
			// spear_sentinel and thunder_spear share the "throw","ro",1.1f layout and differ only
			// in their shot string.
			Dictionary.Add("spear_sentinel", new AttackState("throw","ro",1.1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_spear_sentinel",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("thunder_spear", new AttackState("throw","ro",1.1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_thunder_spear",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// The same as jump plus an extra shockwave at leading 0. The extra event is listed
			// before the second sound, so event order inside the array is free.
			// MotionData(2,15,3f,0f,0f) is shared by all three jump states, whose later events sit
			// at 16, one past the 15.
			Dictionary.Add("jump_sentinel", new AttackState("jump","dro",2f,"",false,false,false,true,false,new FrameEvent[]
			{
				new FrameEvent(0,"sound",1),
				new FrameEvent(0,"shot","shot_shockwave",-0.17f,0f,0f),
				new FrameEvent(16,"sound",1),
				new FrameEvent(16,"shot","shot_shockwave",-0.17f,0f,0f)
			},
			new Combo[0],new MotionData(2,15,3f,0f,0f)));
			// jump and jump_invi differ only in their flags: jump has the eighth argument true,
			// and jump_invi has the ninth argument true.
			Dictionary.Add("jump", new AttackState("jump","dro",2f,"",false,false,false,true,false,new FrameEvent[]
			{
				new FrameEvent(0,"sound",1),
				new FrameEvent(16,"sound",1),
				new FrameEvent(16,"shot","shot_shockwave",-0.17f,0f,0f)
			},
			new Combo[0],new MotionData(2,15,3f,0f,0f)));
			// The ninth-argument flag it sets is the one every ulti entry, shield_dash and
			// super_block also set.
			Dictionary.Add("jump_invi", new AttackState("jump","dro",2f,"",false,false,false,false,true,new FrameEvent[]
			{
				new FrameEvent(0,"sound",1),
				new FrameEvent(16,"sound",1),
				new FrameEvent(16,"shot","shot_shockwave",-0.17f,0f,0f)
			},
			new Combo[0],new MotionData(2,15,3f,0f,0f)));
			// The archer chain runs archer_a, archer_a2, archer_a3 with a third argument of 0.85f
			// throughout. Its skill links are piercing_blow, multishot, mighty_arrow and
			// wave_shot. mighty_arrow is also linked from the vamp_hunter chain, so changes to
			// that entry affect both chains.
			Dictionary.Add("archer_a", new AttackState("a","o",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_archer_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("archer_a","archer_a2",3,4),
				new Combo("piercing_blow","piercing_blow",3,4),
				new Combo("multishot","multishot",3,4),
				new Combo("mighty_arrow","mighty_arrow",3,4),
				new Combo("wave_shot","wave_shot",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// Same as archer_a apart from the first argument "au", the magnet string and the Combo
			// target archer_a3.
			Dictionary.Add("archer_a2", new AttackState("au","o",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_archer_au",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("archer_a","archer_a3",3,4),
				new Combo("piercing_blow","piercing_blow",3,4),
				new Combo("multishot","multishot",3,4),
				new Combo("mighty_arrow","mighty_arrow",3,4),
				new Combo("wave_shot","wave_shot",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// Ends the chain with a shot instead of a magnet, like pala_a3, and keeps only the
			// four skill Combos.
			Dictionary.Add("archer_a3", new AttackState("throw","ro",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_archer_a3",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[]
			{
				new Combo("piercing_blow","piercing_blow",3,4),
				new Combo("multishot","multishot",3,4),
				new Combo("mighty_arrow","mighty_arrow",3,4),
				new Combo("wave_shot","wave_shot",3,4)
			},new MotionData()));
			// Reached from both the archer and vamp_hunter chains. Its third argument, 0.9f, is
			// lower than piercing_blow's 1.1f.
			Dictionary.Add("mighty_arrow", new AttackState("throw","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_mighty_arrow",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Same layout as mighty_arrow except for the shot string and a third argument of 1.1f.
			Dictionary.Add("piercing_blow", new AttackState("throw","ro",1.1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_piercing_blow",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Fires one center shot with the six-argument overload and four side shots whose
			// seventh value is 12, 348, 24 and 336. Since 348 = 360 − 12 and 336 = 360 − 24, the
			// side values form two pairs equally far on either side of 0. A single sound at
			// leading 2 covers all five shots.
			Dictionary.Add("multishot", new AttackState("throw","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_multishot_center",0f,0f,0f),
				new FrameEvent(2,"shot","shot_multishot",0f,0f,0f,12f),
				new FrameEvent(2,"shot","shot_multishot",0f,0f,0f,348f),
				new FrameEvent(2,"shot","shot_multishot",0f,0f,0f,24f),
				new FrameEvent(2,"shot","shot_multishot",0f,0f,0f,336f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Spreads its shots over leading integers 2, 3 and 4. The center fires at 2, the pair
			// with second float ±0.4f at 3, and the pair with ±0.8f at 4, each step adding a
			// sound. tripple_arrow repeats only the leading-2 and leading-3 parts of this entry.
			Dictionary.Add("wave_shot", new AttackState("throw","ro",0.5f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_multishot_center",0f,0f,0f),
				new FrameEvent(3,"shot","shot_multishot",0f,0.4f,0f),
				new FrameEvent(3,"shot","shot_multishot",0f,-0.4f,0f),
				new FrameEvent(4,"shot","shot_multishot",0f,0.8f,0f),
				new FrameEvent(4,"shot","shot_multishot",0f,-0.8f,0f),
				new FrameEvent(2,"sound",1),
				new FrameEvent(3,"sound",1),
				new FrameEvent(4,"sound",1)
			},
			new Combo[0],new MotionData()));
			// The vamp_hunter chain, with a third argument of 0.9f and a MotionData third value of
			// 2.6f. Its skill links reuse mighty_arrow from the archer entries and flamestrike
			// from the later list, alongside napalm and boomerang.
			Dictionary.Add("vamp_hunter_a", new AttackState("a","o",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_vamp_hunter_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("vamp_hunter_a","vamp_hunter_a2",3,4),
				new Combo("napalm","napalm",3,4),
				new Combo("boomerang","boomerang",3,4),
				new Combo("mighty_arrow","mighty_arrow",3,4),
				new Combo("flamestrike","flamestrike",3,4)
			},new MotionData(1,2,2.6f,1f,0f)));
			// Same as vamp_hunter_a apart from the first argument "au", the magnet string and the
			// Combo target vamp_hunter_a3.
			Dictionary.Add("vamp_hunter_a2", new AttackState("au","o",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_vamp_hunter_au",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("vamp_hunter_a","vamp_hunter_a3",3,4),
				new Combo("napalm","napalm",3,4),
				new Combo("boomerang","boomerang",3,4),
				new Combo("mighty_arrow","mighty_arrow",3,4),
				new Combo("flamestrike","flamestrike",3,4)
			},new MotionData(1,2,2.6f,1f,0f)));
			// The only final chain step that fires both a magnet and a shot, both at leading 2.
			// Its first argument returns to "a", and it lists boomerang before napalm, unlike the
			// two earlier steps.
			Dictionary.Add("vamp_hunter_a3", new AttackState("a","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_vamp_hunter_a3",0f,0f,2.5f),
				new FrameEvent(2,"shot","shot_vamp_hunter_a3",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[]
			{
				new Combo("boomerang","boomerang",3,4),
				new Combo("napalm","napalm",3,4),
				new Combo("mighty_arrow","mighty_arrow",3,4),
				new Combo("flamestrike","flamestrike",3,4)
			},new MotionData()));
			// Places a shot at first float 0.4f and five call_flame shots at 0.94f, 1.48f, 2.02f,
			// 2.56f and 3.1f, an even step of 0.54f. Sound 28 is listed between them but shares
			// leading 2. flamestrike uses the first three call_flame offsets on each side, with
			// negative values for the mirrored side.
			Dictionary.Add("napalm", new AttackState("throw","o",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_flame",0.4f,0f,0f),
				new FrameEvent(2,"sound",28),
				new FrameEvent(2,"shot","call_flame",0.94f,0f,0f),
				new FrameEvent(2,"shot","call_flame2",1.48f,0f,0f),
				new FrameEvent(2,"shot","call_flame3",2.02f,0f,0f),
				new FrameEvent(2,"shot","call_flame4",2.56f,0f,0f),
				new FrameEvent(2,"shot","call_flame5",3.1f,0f,0f)
			},
			new Combo[0],new MotionData()));
			// A plain single-shot entry ("spell","ro",1f), linked from two vamp_hunter steps.
			Dictionary.Add("boomerang", new AttackState("spell","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_boomerang",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Fires three shield shots at leading 0 together with a buff event naming
			// "buff_block". It therefore depends on that BuffStates key, just as buff_block does.
			// Its third argument is 10f with the eighth flag true, matching buff_block.
			Dictionary.Add("orbit_shield", new AttackState("stand","do",10f,"",false,false,false,true,false,new FrameEvent[]
			{
				new FrameEvent(0,"shot","shot_orbit_shield",0f,0f,0f),
				new FrameEvent(0,"shot","shot_orbit_shield2",0f,0f,0f),
				new FrameEvent(0,"shot","shot_orbit_shield3",0f,0f,0f),
				new FrameEvent(0,"buff","buff_block",0f,0f,0f),
				new FrameEvent(0,"sound",1)
			},
			new Combo[0],new MotionData()));
			// The mage chain runs mage_a, mage_a2, mage_a3 with 0.85f throughout. Its skill links
			// are snake_bolt_mage, fire_ball, comet_rain_mage and snake_nova.
			Dictionary.Add("mage_a", new AttackState("a","o",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_mage_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("mage_a","mage_a2",3,4),
				new Combo("snake_bolt_mage","snake_bolt_mage",3,4),
				new Combo("fire_ball","fire_ball",3,4),
				new Combo("comet_rain_mage","comet_rain_mage",3,4),
				new Combo("snake_nova","snake_nova",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// Same as mage_a apart from the first argument "au", the magnet string and the Combo
			// target mage_a3.
			Dictionary.Add("mage_a2", new AttackState("au","o",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_mage_au",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[]
			{
				new Combo("mage_a","mage_a3",3,4),
				new Combo("snake_bolt_mage","snake_bolt_mage",3,4),
				new Combo("fire_ball","fire_ball",3,4),
				new Combo("comet_rain_mage","comet_rain_mage",3,4),
				new Combo("snake_nova","snake_nova",3,4)
			},new MotionData(1,2,2f,1f,0f)));
			// Ends the chain with a shot. Its second float, 0.17f, is the only non-zero value of
			// that position among the chain-ending shots.
			Dictionary.Add("mage_a3", new AttackState("throw","ro",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_mage_a3",0f,0.17f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[]
			{
				new Combo("snake_bolt_mage","snake_bolt_mage",3,4),
				new Combo("fire_ball","fire_ball",3,4),
				new Combo("comet_rain_mage","comet_rain_mage",3,4),
				new Combo("snake_nova","snake_nova",3,4)
			},new MotionData()));
			// Differs from snake_bolt only in the first argument ("spell2" versus "spell"). Both
			// fire the same "shot_snake_bolt", so changing the shot string means editing both
			// entries.
			Dictionary.Add("snake_bolt_mage", new AttackState("spell2","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_snake_bolt",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Eight sparks whose seventh value runs from 20 to 335 in steps of 45 (20, 65, 110, …,
			// 335), so together they cover 360 in even steps. A single sound at leading 2 covers
			// all eight.
			Dictionary.Add("snake_nova", new AttackState("spell","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_snake_spark",0f,0f,0f,20f),
				new FrameEvent(2,"shot","shot_snake_spark",0f,0f,0f,65f),
				new FrameEvent(2,"shot","shot_snake_spark",0f,0f,0f,110f),
				new FrameEvent(2,"shot","shot_snake_spark",0f,0f,0f,155f),
				new FrameEvent(2,"shot","shot_snake_spark",0f,0f,0f,200f),
				new FrameEvent(2,"shot","shot_snake_spark",0f,0f,0f,245f),
				new FrameEvent(2,"shot","shot_snake_spark",0f,0f,0f,290f),
				new FrameEvent(2,"shot","shot_snake_spark",0f,0f,0f,335f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Uses sound 28, as napalm and flamestrike do. 6_fire_ball fires this shot string six
			// times.
			Dictionary.Add("fire_ball", new AttackState("spell","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_fire_ball",0f,0f,0f),
				new FrameEvent(2,"sound",28)
			},
			new Combo[0],new MotionData()));
			// Identical to comet_rain except for the first argument "spell3". It places a
			// shot_comet at first float 0.8f and eight call_comet shots. The first sits at 0.1f,
			// and the rest step by 0.7f from 1.5f to 5.7f, with second floats wandering between
			// -0.2f and 0.2f.
			Dictionary.Add("comet_rain_mage", new AttackState("spell3","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_comet",0.8f,0.1f,0f),
				new FrameEvent(2,"sound",1),
				new FrameEvent(2,"shot","call_comet",0.1f,-0.1f,0f),
				new FrameEvent(2,"shot","call_comet3",1.5f,-0.2f,0f),
				new FrameEvent(2,"shot","call_comet",2.2f,0f,0f),
				new FrameEvent(2,"shot","call_comet4",2.9f,-0.1f,0f),
				new FrameEvent(2,"shot","call_comet2",3.6f,0.2f,0f),
				new FrameEvent(2,"shot","call_comet3",4.3f,-0.1f,0f),
				new FrameEvent(2,"shot","call_comet2",5f,0f,0f),
				new FrameEvent(2,"shot","call_comet4",5.7f,0.1f,0f)
			},
			new Combo[0],new MotionData()));
			// The non-chain twin of snake_bolt_mage. Keeping both keys lets each be tuned
			// separately, since nothing here links them.
			Dictionary.Add("snake_bolt", new AttackState("spell","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_snake_bolt",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Kept event for event identical to comet_rain_mage. Only the first argument differs.
			Dictionary.Add("comet_rain", new AttackState("spell","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_comet",0.8f,0.1f,0f),
				new FrameEvent(2,"sound",1),
				new FrameEvent(2,"shot","call_comet",0.1f,-0.1f,0f),
				new FrameEvent(2,"shot","call_comet3",1.5f,-0.2f,0f),
				new FrameEvent(2,"shot","call_comet",2.2f,0f,0f),
				new FrameEvent(2,"shot","call_comet4",2.9f,-0.1f,0f),
				new FrameEvent(2,"shot","call_comet2",3.6f,0.2f,0f),
				new FrameEvent(2,"shot","call_comet3",4.3f,-0.1f,0f),
				new FrameEvent(2,"shot","call_comet2",5f,0f,0f),
				new FrameEvent(2,"shot","call_comet4",5.7f,0.1f,0f)
			},
			new Combo[0],new MotionData()));
			// From here to the end of the table every state has an empty Combo array. The basic
			// melee entries below copy the class attacks' magnet-at-2 and sound-at-0 layout and
			// vary mainly the third argument (0.6f to 1f) and MotionData's second value.
			Dictionary.Add("headless_a", new AttackState("a","o",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_headless_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			// Same as headless_a apart from the magnet string.
			Dictionary.Add("ghost_a", new AttackState("a","o",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_ghost_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			// Uses MotionData second value 3, as do wyrm_a and frolic_a, which also reuse this
			// entry's magnet string "magnet_skeleton_a".
			Dictionary.Add("skeleton_a", new AttackState("a","o",0.8f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_skeleton_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,3,2f,1f,0f)));
			// Its magnet string does not follow the "magnet_" + key pattern that most melee
			// entries use.
			Dictionary.Add("bat_a", new AttackState("a","o",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_bat_wave",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			// Shares "magnet_skeleton_a" with skeleton_a and frolic_a, so that string serves three
			// keys.
			Dictionary.Add("wyrm_a", new AttackState("a","o",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_skeleton_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,3,2f,1f,0f)));
			// Its magnet string is reused by garlic_a.
			Dictionary.Add("spear_wyrm_a", new AttackState("a","o",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_spear_wyrm_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			Dictionary.Add("spider_a", new AttackState("a","o",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_spider_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			Dictionary.Add("turtle_a", new AttackState("a","o",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_turtle_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			Dictionary.Add("pengu_a", new AttackState("a","o",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_pengu_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			// Copies shield_dash's MotionData(0,3,7.5f,1f,0f) and magnet last float of 3.8f, with
			// the "ro" second string and the flags all false, like sword_dash.
			Dictionary.Add("pengu_dash", new AttackState("dash","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(0,"magnet","magnet_pengu_dash",0f,0f,3.8f),
				new FrameEvent(0,"sound",1)
			},
			new Combo[0],new MotionData(0,3,7.5f,1f,0f)));
			Dictionary.Add("skelemage_a", new AttackState("a","o",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_skelemage_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			// The same as skeleton_a's layout but with a third argument of 1f.
			Dictionary.Add("frolic_a", new AttackState("a","o",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_skeleton_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,3,2f,1f,0f)));
			// Reuses spear_wyrm_a's magnet string with a third argument of 1f.
			Dictionary.Add("garlic_a", new AttackState("a","o",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_spear_wyrm_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			Dictionary.Add("orcmage_a", new AttackState("a","o",0.75f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_orcmage_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			Dictionary.Add("plant_a", new AttackState("a","o",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_plant_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			Dictionary.Add("demon_a", new AttackState("a","o",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_demon_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			Dictionary.Add("skelearcher_a", new AttackState("a","o",0.85f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_skelearcher_a",0f,0f,2.5f),
				new FrameEvent(0,"sound",0)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			// The first of the plain ranged entries. These have no magnet and one shot plus one
			// sound at leading 2, and most use "throw" or "spell" with "ro".
			Dictionary.Add("demon_ranger_a", new AttackState("throw","ro",0.5f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_arrow",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// throw_head and throw_head1 differ only in their shot string. Both use sound 20,
			// which also accompanies codon_throw and the echo entries.
			Dictionary.Add("throw_head", new AttackState("throw","ro",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_throw_head",0f,0f,0f),
				new FrameEvent(2,"sound",20)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("throw_head1", new AttackState("throw","ro",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_throw_head1",0f,0f,0f),
				new FrameEvent(2,"sound",20)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("throw_spear", new AttackState("throw","ro",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_spear",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Fires three shots at the same leading 2, listed in the order 2, 1, 3. As with events
			// generally, the array order is not tied to the names.
			Dictionary.Add("codon_throw", new AttackState("throw","ro",0.8f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_codon_head_2",0f,0f,0f),
				new FrameEvent(2,"shot","shot_codon_head_1",0f,0f,0f),
				new FrameEvent(2,"shot","shot_codon_head_3",0f,0f,0f),
				new FrameEvent(2,"sound",20)
			},
			new Combo[0],new MotionData()));
			// Reuses pala's "shot_force_nova" with second string "o" and no flags set.
			Dictionary.Add("nova", new AttackState("spell","o",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_force_nova",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Its shot sits at first float 0.5f, an offset shared by double_echo and quad_echo.
			Dictionary.Add("echo", new AttackState("spell","ro",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_echo",0.5f,0f,0f),
				new FrameEvent(2,"sound",20)
			},
			new Combo[0],new MotionData()));
			// Two echoes with seventh values 350 and 10, which are ±10 around 0.
			Dictionary.Add("double_echo", new AttackState("spell","ro",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_echo",0.5f,0f,0f,350f),
				new FrameEvent(2,"shot","shot_echo",0.5f,0f,0f,10f),
				new FrameEvent(2,"sound",20)
			},
			new Combo[0],new MotionData()));
			// Four echoes at 345, 355, 5 and 15, each 10 apart, each on its own leading integer
			// from 1 to 4 with its own sound. The fan therefore fires one shot per integer step
			// rather than all at once.
			Dictionary.Add("quad_echo", new AttackState("spell","ro",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(1,"shot","shot_echo",0.5f,0f,0f,345f),
				new FrameEvent(2,"shot","shot_echo",0.5f,0f,0f,355f),
				new FrameEvent(3,"shot","shot_echo",0.5f,0f,0f,5f),
				new FrameEvent(4,"shot","shot_echo",0.5f,0f,0f,15f),
				new FrameEvent(1,"sound",20),
				new FrameEvent(2,"sound",20),
				new FrameEvent(3,"sound",20),
				new FrameEvent(4,"sound",20)
			},
			new Combo[0],new MotionData()));
			// web and web_ranged differ in first float (0f versus 1.5f) and third argument (0.6f
			// versus 1f), and both use sound 19.
			Dictionary.Add("web", new AttackState("spell","ro",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_web",0f,0f,0f),
				new FrameEvent(2,"sound",19)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("web_ranged", new AttackState("spell","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_web",1.5f,0f,0f),
				new FrameEvent(2,"sound",19)
			},
			new Combo[0],new MotionData()));
			// Its first argument "a" appears with a shot instead of the magnet used by the other
			// "a" entries.
			Dictionary.Add("wind_ele_a", new AttackState("a","ro",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_wind_ele",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("storm", new AttackState("spell","ro",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_storm",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("ice_bolt", new AttackState("throw","ro",0.8f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_ice_bolt",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Its shot string "bomb" is reused four times by quad_bombs, and both entries use the
			// third argument 1.5f and sound 19.
			Dictionary.Add("bomb_drop", new AttackState("throw","ro",1.5f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","bomb",0f,0f,0f),
				new FrameEvent(2,"sound",19)
			},
			new Combo[0],new MotionData()));
			// Fires its shot and sound at leading 3 and an "excl." shot at leading 0. vortex and
			// evil_cross also add that "excl." shot at 0, each time listed last.
			Dictionary.Add("hadoken", new AttackState("throw","ro",0.5f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(3,"shot","shot_hadoken",0f,0f,0f),
				new FrameEvent(3,"sound",1),
				new FrameEvent(0,"shot","excl.",0f,0f,0f)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("motown_a", new AttackState("a","ro",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_axe_weak",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Two "shot_throw_axe" events: the first at leading 2, the second at leading 4 with
			// second float -0.15f, each with its own sound.
			Dictionary.Add("double_throw", new AttackState("throw","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_throw_axe",0f,0f,0f),
				new FrameEvent(2,"sound",1),
				new FrameEvent(4,"shot","shot_throw_axe",0f,-0.15f,0f),
				new FrameEvent(4,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Three thorn indicators at first floats 1.5f, 3.2f and 4.9f, an even step of 1.7f.
			Dictionary.Add("giant_thorns", new AttackState("spell","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","indic_giant_thorn1",1.5f,0f,0f),
				new FrameEvent(2,"shot","indic_giant_thorn2",3.2f,0f,0f),
				new FrameEvent(2,"shot","indic_giant_thorn3",4.9f,0f,0f),
				new FrameEvent(2,"sound",19)
			},
			new Combo[0],new MotionData()));
			// Uses the same 1.7f spacing as giant_thorns but centered: ±0.85f with indicator 1 and
			// ±2.55f with indicator 2 (0.85 + 1.7 = 2.55).
			Dictionary.Add("giant_thorns2", new AttackState("spell","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","indic_giant_thorn1",0.85f,0f,0f),
				new FrameEvent(2,"shot","indic_giant_thorn2",2.55f,0f,0f),
				new FrameEvent(2,"shot","indic_giant_thorn1",-0.85f,0f,0f),
				new FrameEvent(2,"shot","indic_giant_thorn2",-2.55f,0f,0f),
				new FrameEvent(2,"sound",19)
			},
			new Combo[0],new MotionData()));
			// Summons with a first float of 0.2f and a last float of 1500f, paired with sound 27
			// like every summon in this table.
			Dictionary.Add("summon_avatar", new AttackState("spell","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"summon","Enemies/Avatar0",0.2f,0f,1500f),
				new FrameEvent(2,"sound",27)
			},
			new Combo[0],new MotionData()));
			// Three identical summons that differ only in second float (0f, 0.1f, -0.1f), with one
			// sound for all three.
			Dictionary.Add("summon_avatar_3", new AttackState("spell","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"summon","Enemies/Avatar0",0.2f,0f,1500f),
				new FrameEvent(2,"summon","Enemies/Avatar0",0.2f,0.1f,1500f),
				new FrameEvent(2,"summon","Enemies/Avatar0",0.2f,-0.1f,1500f),
				new FrameEvent(2,"sound",27)
			},
			new Combo[0],new MotionData()));
			// The same shape as summon_avatar, but with a different summon string and a last float
			// of 500f.
			Dictionary.Add("summon_flame", new AttackState("spell","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"summon","Enemies/Flame2",0.2f,0f,500f),
				new FrameEvent(2,"sound",27)
			},
			new Combo[0],new MotionData()));
			// The only summon entry with the first argument "throw". Otherwise it matches
			// summon_avatar's numbers.
			Dictionary.Add("eye_clone", new AttackState("throw","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"summon","Enemies/EyeClone0",0.2f,0f,1500f),
				new FrameEvent(2,"sound",27)
			},
			new Combo[0],new MotionData()));
			// Combines ghost_a's magnet string with break_shot's summon and sounds. It uses second
			// string "d" and the eighth flag true, and its MotionData is (1,2,…) where
			// break_shot's is (1,3,…).
			Dictionary.Add("break_shot_axe", new AttackState("ad","d",0.8f,"",false,false,false,true,false,new FrameEvent[]
			{
				new FrameEvent(2,"magnet","magnet_ghost_a",0f,0f,2.5f),
				new FrameEvent(2,"summon","Enemies/DummyBreakShots",1f,0f,300f),
				new FrameEvent(0,"sound",0),
				new FrameEvent(2,"sound",27)
			},
			new Combo[0],new MotionData(1,2,2f,1f,0f)));
			// A center shot plus shots at seventh values 30 and 330 (360 − 30).
			Dictionary.Add("tripple_shot", new AttackState("spell","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_small",0f,0f,0f),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,30f),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,330f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Six shots at 60-step intervals. The first omits the seventh value, and the others
			// use 60 through 300.
			Dictionary.Add("6_shot_nova", new AttackState("spell","ro",0.8f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_small",0f,0f,0f),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,60f),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,120f),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,180f),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,240f),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,300f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Four ice bolts at 45, 315, 225 and 135, each on its own leading integer from 1 to 4
			// with a matching sound. The third argument is 0.5f.
			Dictionary.Add("quad_ice", new AttackState("spell","ro",0.5f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(1,"shot","shot_ice_bolt",0f,0f,0f,45f),
				new FrameEvent(1,"sound",1),
				new FrameEvent(2,"shot","shot_ice_bolt",0f,0f,0f,315f),
				new FrameEvent(2,"sound",1),
				new FrameEvent(3,"shot","shot_ice_bolt",0f,0f,0f,225f),
				new FrameEvent(3,"sound",1),
				new FrameEvent(4,"shot","shot_ice_bolt",0f,0f,0f,135f),
				new FrameEvent(4,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Four bombs at the sign combinations of (±1f, ±1f) in the first two floats. The
			// single sound is listed second but shares leading 2.
			Dictionary.Add("quad_bombs", new AttackState("spell","ro",1.5f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","bomb",1f,1f,0f),
				new FrameEvent(2,"sound",19),
				new FrameEvent(2,"shot","bomb",-1f,1f,0f),
				new FrameEvent(2,"shot","bomb",1f,-1f,0f),
				new FrameEvent(2,"shot","bomb",-1f,-1f,0f)
			},
			new Combo[0],new MotionData()));
			// Writes the first shot's seventh value as an explicit 0f and adds 90, 180 and 270. It
			// uses the seven-argument overload for all four, whereas most fans leave the center
			// shot at six arguments.
			Dictionary.Add("quad_shot", new AttackState("spell","ro",0.8f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,0f),
				new FrameEvent(2,"sound",1),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,90f),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,180f),
				new FrameEvent(2,"shot","shot_small",0f,0f,0f,270f)
			},
			new Combo[0],new MotionData()));
			// The laser entries all use sound 26 and the string "shot_laser". They differ in
			// second float (0f or -0.09f), in seventh values and in which leading integers carry
			// events.
			Dictionary.Add("laser", new AttackState("spell","ro",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_laser",0f,0f,0f),
				new FrameEvent(2,"sound",26)
			},
			new Combo[0],new MotionData()));
			// Differs from laser in second float -0.09f and third argument 1f. laser_watcher
			// repeats it with the first argument "eye".
			Dictionary.Add("laser_eye", new AttackState("spell","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_laser",0f,-0.09f,0f),
				new FrameEvent(2,"sound",26)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("laser_watcher", new AttackState("eye","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_laser",0f,-0.09f,0f),
				new FrameEvent(2,"sound",26)
			},
			new Combo[0],new MotionData()));
			// The center laser fires at leading 2 and the pair at 15 and 345 at leading 3, each
			// integer with one sound.
			Dictionary.Add("tripple_laser", new AttackState("spell","ro",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_laser",0f,0f,0f),
				new FrameEvent(3,"shot","shot_laser",0f,0f,0f,15f),
				new FrameEvent(3,"shot","shot_laser",0f,0f,0f,345f),
				new FrameEvent(2,"sound",26),
				new FrameEvent(3,"sound",26)
			},
			new Combo[0],new MotionData()));
			// The tripple_laser layout with every shot moved to second float -0.09f.
			Dictionary.Add("tripple_laser_eye", new AttackState("spell","ro",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_laser",0f,-0.09f,0f),
				new FrameEvent(3,"shot","shot_laser",0f,-0.09f,0f,15f),
				new FrameEvent(3,"shot","shot_laser",0f,-0.09f,0f,345f),
				new FrameEvent(2,"sound",26),
				new FrameEvent(3,"sound",26)
			},
			new Combo[0],new MotionData()));
			// Pairs at ±10 (10 and 350) on leading 2 and ±20 (20 and 340) on leading 3, with no
			// center shot.
			Dictionary.Add("quad_laser", new AttackState("spell","ro",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_laser",0f,0f,0f,10f),
				new FrameEvent(2,"shot","shot_laser",0f,0f,0f,350f),
				new FrameEvent(3,"shot","shot_laser",0f,0f,0f,20f),
				new FrameEvent(3,"shot","shot_laser",0f,0f,0f,340f),
				new FrameEvent(2,"sound",26),
				new FrameEvent(3,"sound",26)
			},
			new Combo[0],new MotionData()));
			// A center at 2, then pairs at ±20 on 3 and ±40 on 4 (40 and 320), one sound per
			// integer.
			Dictionary.Add("quint_laser", new AttackState("spell","ro",1.3f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_laser",0f,0f,0f),
				new FrameEvent(3,"shot","shot_laser",0f,0f,0f,20f),
				new FrameEvent(3,"shot","shot_laser",0f,0f,0f,340f),
				new FrameEvent(4,"shot","shot_laser",0f,0f,0f,40f),
				new FrameEvent(4,"shot","shot_laser",0f,0f,0f,320f),
				new FrameEvent(2,"sound",26),
				new FrameEvent(3,"sound",26),
				new FrameEvent(4,"sound",26)
			},
			new Combo[0],new MotionData()));
			// Fires the vortex shot and its aura at the same first float, 0.7f, so moving one
			// without the other separates them.
			Dictionary.Add("vortex", new AttackState("spell","ro",0.6f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_vortex",0.7f,0f,0f),
				new FrameEvent(2,"shot","aura_vortex",0.7f,0f,0f),
				new FrameEvent(2,"sound",19),
				new FrameEvent(0,"shot","excl.",0f,0f,0f)
			},
			new Combo[0],new MotionData()));
			// Reuses "shot_holy_cross" from the pala skill with a lower third argument of 0.8f.
			Dictionary.Add("evil_cross", new AttackState("spell","ro",0.8f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_holy_cross",0f,0f,0f),
				new FrameEvent(2,"sound",1),
				new FrameEvent(0,"shot","excl.",0f,0f,0f)
			},
			new Combo[0],new MotionData()));
			Dictionary.Add("lightning", new AttackState("throw","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_lightning",0f,0f,0f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Two lightning shots at 90 and 270, opposite each other, with no center shot.
			Dictionary.Add("double_lightning", new AttackState("throw","ro",0.9f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_lightning",0f,0f,0f,90f),
				new FrameEvent(2,"shot","shot_lightning",0f,0f,0f,270f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Mirrors napalm's first four shots on both sides. It uses first floats 0.4f, 0.94f,
			// 1.48f and 2.02f and their negatives, and a single sound 28. It is also reached from
			// the vamp_hunter chain.
			Dictionary.Add("flamestrike", new AttackState("spell","ro",1f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_flame",0.4f,0f,0f),
				new FrameEvent(2,"sound",28),
				new FrameEvent(2,"shot","call_flame",0.94f,0f,0f),
				new FrameEvent(2,"shot","call_flame2",1.48f,0f,0f),
				new FrameEvent(2,"shot","call_flame3",2.02f,0f,0f),
				new FrameEvent(2,"shot","shot_flame",-0.4f,0f,0f),
				new FrameEvent(2,"shot","call_flame",-0.94f,0f,0f),
				new FrameEvent(2,"shot","call_flame2",-1.48f,0f,0f),
				new FrameEvent(2,"shot","call_flame3",-2.02f,0f,0f)
			},
			new Combo[0],new MotionData()));
			// The fire_ball shot six times at 60-step intervals, like 6_shot_nova, with sound 1
			// instead of fire_ball's 28.
			Dictionary.Add("6_fire_ball", new AttackState("spell","ro",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_fire_ball",0f,0f,0f),
				new FrameEvent(2,"shot","shot_fire_ball",0f,0f,0f,60f),
				new FrameEvent(2,"shot","shot_fire_ball",0f,0f,0f,120f),
				new FrameEvent(2,"shot","shot_fire_ball",0f,0f,0f,180f),
				new FrameEvent(2,"shot","shot_fire_ball",0f,0f,0f,240f),
				new FrameEvent(2,"shot","shot_fire_ball",0f,0f,0f,300f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// A center spirit shot plus two at ±10 (10 and 350).
			Dictionary.Add("tripple_spirit", new AttackState("spell","ro",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_spirit",0f,0f,0f),
				new FrameEvent(2,"shot","shot_spirit",0f,0f,0f,10f),
				new FrameEvent(2,"shot","shot_spirit",0f,0f,0f,350f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Pairs at ±20 and ±40 with no center shot, all at leading 2.
			Dictionary.Add("4_ice", new AttackState("spell","ro",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_ice_bolt",0f,0f,0f,20f),
				new FrameEvent(2,"shot","shot_ice_bolt",0f,0f,0f,340f),
				new FrameEvent(2,"shot","shot_ice_bolt",0f,0f,0f,40f),
				new FrameEvent(2,"shot","shot_ice_bolt",0f,0f,0f,320f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// A center shot plus a pair at ±45 (45 and 315).
			Dictionary.Add("tripple_lightning", new AttackState("spell","ro",0.7f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_lightning",0f,0f,0f),
				new FrameEvent(2,"shot","shot_lightning",0f,0f,0f,45f),
				new FrameEvent(2,"shot","shot_lightning",0f,0f,0f,315f),
				new FrameEvent(2,"sound",1)
			},
			new Combo[0],new MotionData()));
			// The leading-2 and leading-3 parts of wave_shot: a center shot, then the ±0.4f pair,
			// each integer with its own sound.
			Dictionary.Add("tripple_arrow", new AttackState("throw","ro",0.5f,"",false,false,false,false,false,new FrameEvent[]
			{
				new FrameEvent(2,"shot","shot_multishot_center",0f,0f,0f),
				new FrameEvent(3,"shot","shot_multishot",0f,0.4f,0f),
				new FrameEvent(3,"shot","shot_multishot",0f,-0.4f,0f),
				new FrameEvent(2,"sound",1),
				new FrameEvent(3,"sound",1)
			},
			new Combo[0],new MotionData()));
			// Its buff string "buff_boss_block" matches a BuffStates key, and grounded links to
			// this key with 1 instead of the 2 used for the other blocks.
			Dictionary.Add("buff_boss_block", new AttackState("stand","d",10f,"",false,false,false,true,false,new FrameEvent[]
			{
				new FrameEvent(0,"buff","buff_boss_block",0f,0f,0f)
			},
			new Combo[0],new MotionData()));
			// The 16 ulti entries share the arguments "ulti","ro",0.25f and the ninth flag. Each
			// puts every event at leading 0, starts with an "ulti_indicator" shot and ends with
			// sound 11. Their "g_shot" events use seven floats whose first two stay within 0–16
			// and 0–6. Here one x_shot sits at each of (0,0), (16,0), (16,6) and (0,6), with
			// seventh values 45, 135, 225 and 315, rising by 90.
			Dictionary.Add("ulti_corners", new AttackState("ulti","ro",0.25f,"",false,false,false,false,true,new FrameEvent[]
			{
				new FrameEvent(0,"shot","ulti_indicator",0f,0f,0f),
				new FrameEvent(0,"g_shot","x_shot",0f,0f,0f,45f),
				new FrameEvent(0,"g_shot","x_shot",16f,0f,0f,135f),
				new FrameEvent(0,"g_shot","x_shot",16f,6f,0f,225f),
				new FrameEvent(0,"g_shot","x_shot",0f,6f,0f,315f),
				new FrameEvent(0,"sound",11)
			},
			new Combo[0],new MotionData()));
			// Adds x_shot2 and x_shot3 beside each corner's x_shot, each one step inward on one
			// axis. For example, at (0,0) they sit at (1,0) and (0,1), and at (16,6) they sit at
			// (15,6) and (16,5). All three at a corner keep that corner's seventh value.
			Dictionary.Add("ulti_corners2", new AttackState("ulti","ro",0.25f,"",false,false,false,false,true,new FrameEvent[]
			{
				new FrameEvent(0,"shot","ulti_indicator",0f,0f,0f),
				new FrameEvent(0,"g_shot","x_shot",0f,0f,0f,45f),
				new FrameEvent(0,"g_shot","x_shot2",1f,0f,0f,45f),
				new FrameEvent(0,"g_shot","x_shot3",0f,1f,0f,45f),
				new FrameEvent(0,"g_shot","x_shot",16f,0f,0f,135f),
				new FrameEvent(0,"g_shot","x_shot2",15f,0f,0f,135f),
				new FrameEvent(0,"g_shot","x_shot3",16f,1f,0f,135f),
				new FrameEvent(0,"g_shot","x_shot",16f,6f,0f,225f),
				new FrameEvent(0,"g_shot","x_shot2",15f,6f,0f,225f),
				new FrameEvent(0,"g_shot","x_shot3",16f,5f,0f,225f),
				new FrameEvent(0,"g_shot","x_shot",0f,6f,0f,315f),
				new FrameEvent(0,"g_shot","x_shot2",1f,6f,0f,315f),
				new FrameEvent(0,"g_shot","x_shot3",0f,5f,0f,315f),
				new FrameEvent(0,"sound",11)
			},
			new Combo[0],new MotionData()));
			// Covers second values 0 through 6 exactly once. Rows 0–1 and 5–6 fire from first
			// value 0 with 0, and rows 2–4 fire from 16 with 180, giving groups of 2, 3 and 2.
			Dictionary.Add("ulti_232", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 0f, 0f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot", 0f, 1f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot", 16f, 2f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot", 16f, 3f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot", 16f, 4f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot", 0f, 5f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot", 0f, 6f, 0f, 0f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Fires along the 0 and 6 edges: 90 from second value 0 and 270 from 6. Going through
			// first values 0–16 in groups of 2, 2, 3, then 3, 2, 2, it skips 7, 8 and 9, so that
			// gap is left without a shot.
			Dictionary.Add("ulti_vert_223_322", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] { new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 0f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 1f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 2f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 3f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 4f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 5f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 6f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 10f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 11f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 12f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 13f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 14f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 15f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 16f, 6f, 0f, 270f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Five shots from first value 16 at second values 1–5, all with 180. Their names run
			// x_shot3, x_shot2, x_shot, x_shot2, x_shot3, symmetric about row 3.
			Dictionary.Add("ulti_050", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot3", 16f, 1f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot2", 16f, 2f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot", 16f, 3f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot2", 16f, 4f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 5f, 0f, 180f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// The ulti_050 set plus six shots from first value 0 with 0, at second values 0, 1, 2,
			// 4, 5 and 6. Row 3 is skipped on that side, and the names mirror x_shot4, x_shot5,
			// x_shot6 around it.
			Dictionary.Add("ulti_050p", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[]{new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot3", 16f, 1f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot2", 16f, 2f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot", 16f, 3f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot2", 16f, 4f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 5f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 0f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot5", 0f, 1f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot6", 0f, 2f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot6", 0f, 4f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot5", 0f, 5f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 6f, 0f, 0f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Nine x_shot-family shots all from (8,3), at seventh values 0 to 320 in steps of 40.
			// Each name covers three consecutive directions.
			Dictionary.Add("ulti_center", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 8f, 3f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot", 8f, 3f, 0f, 40f), new FrameEvent(0, "g_shot", "x_shot", 8f, 3f, 0f, 80f), new FrameEvent(0, "g_shot", "x_shot2", 8f, 3f, 0f, 120f), new FrameEvent(0, "g_shot", "x_shot2", 8f, 3f, 0f, 160f), new FrameEvent(0, "g_shot", "x_shot2", 8f, 3f, 0f, 200f), new FrameEvent(0, "g_shot", "x_shot3", 8f, 3f, 0f, 240f), new FrameEvent(0, "g_shot", "x_shot3", 8f, 3f, 0f, 280f), new FrameEvent(0, "g_shot", "x_shot3", 8f, 3f, 0f, 320f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// The same 14 edge shots as ulti_vert_223_322 plus five x_shot3 shots along the sides.
			// The five are (0,0) and (0,1) with 0, and rows 2–4 from 16 with 180. Editing one of
			// these two entries does not change the other.
			Dictionary.Add("ulti_hv0", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 0f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 1f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 2f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 3f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 4f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 5f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 6f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 10f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 11f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 12f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 13f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 14f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot", 15f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 16f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 0f, 0f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot3", 0f, 1f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 2f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 3f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 4f, 0f, 180f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Fires 45 from second value 0 at first values 2–6 and 11–15, and 225 from second
			// value 6 at 14–10 and 5–1. First values 7–9 on the top row, and 6–9 and 15–16 on the
			// bottom row, have no shot.
			Dictionary.Add("ulti_diagonal", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 2f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot", 3f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot2", 4f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot2", 5f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot3", 6f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot5", 11f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot6", 12f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot6", 13f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot7", 14f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot7", 15f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot", 14f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot", 13f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot2", 12f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot2", 11f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot3", 10f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot5", 5f, 6f, 0f, 225f)
			, new FrameEvent(0, "g_shot", "x_shot6", 4f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot6", 3f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot7", 2f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot7", 1f, 6f, 0f, 225f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Doubles ulti_corners2: each corner gets the x_shot, x_shot2, x_shot3 trio plus
			// x_shot6, x_shot5, x_shot4 at the same three points and with the same seventh value.
			Dictionary.Add("ulti_corners3", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 0f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot2", 1f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot3", 0f, 1f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot6", 0f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot5", 1f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 1f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot", 16f, 0f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot2", 15f, 0f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 1f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot6", 16f, 0f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot5", 15f, 0f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot4", 16f, 1f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot", 16f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot2", 15f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 5f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot6", 16f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot5", 15f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot4", 16f, 5f, 0f, 225f)
			, new FrameEvent(0, "g_shot", "x_shot", 0f, 6f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot2", 1f, 6f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot3", 0f, 5f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot6", 0f, 6f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot5", 1f, 6f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 5f, 0f, 315f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Repeats all 24 corner shots of ulti_corners3, then adds twelve more: three per
			// corner along the 0 and 6 edges. These fire 270 from second value 6 at first values
			// 0, 1, 2 and 16, 15, 14, and 90 from second value 0 at the same first values.
			Dictionary.Add("ulti_corners_gaze", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 0f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot2", 1f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot3", 0f, 1f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot6", 0f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot5", 1f, 0f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 1f, 0f, 45f), new FrameEvent(0, "g_shot", "x_shot", 16f, 0f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot2", 15f, 0f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 1f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot6", 16f, 0f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot5", 15f, 0f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot4", 16f, 1f, 0f, 135f), new FrameEvent(0, "g_shot", "x_shot", 16f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot2", 15f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 5f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot6", 16f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot5", 15f, 6f, 0f, 225f), new FrameEvent(0, "g_shot", "x_shot4", 16f, 5f, 0f, 225f)
			, new FrameEvent(0, "g_shot", "x_shot", 0f, 6f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot2", 1f, 6f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot3", 0f, 5f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot6", 0f, 6f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot5", 1f, 6f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 5f, 0f, 315f), new FrameEvent(0, "g_shot", "x_shot", 0f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot2", 1f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 2f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot", 16f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot2", 15f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 14f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot5", 1f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot6", 2f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot4", 16f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot5", 15f, 0f, 0f, 90f), new FrameEvent(0, "g_shot", "x_shot6", 14f, 0f, 0f, 90f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Fires 0 from first value 0 on every second value 0–6, with x_shot5 in the middle
			// three rows. It then fires 270 from second value 6 at first values 1–16, alternating
			// three x_shot3 and three x_shot7 before ending with four x_shot3.
			Dictionary.Add("ulti_1h2v", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 0f, 0f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot", 0f, 1f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot5", 0f, 2f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot5", 0f, 3f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot5", 0f, 4f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot", 0f, 5f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot", 0f, 6f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot3", 1f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 2f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 3f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 4f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 5f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 6f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 7f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 8f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 9f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 10f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 11f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 12f, 6f, 0f, 270f)
			, new FrameEvent(0, "g_shot", "x_shot3", 13f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 14f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 15f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 6f, 0f, 270f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Eighteen shots from (8,3) at every multiple of 20 from 0 to 340. The even multiples
			// of 40 cycle x_shot, x_shot2, x_shot3, and the odd steps (20, 60, …) cycle x_shot6,
			// x_shot5, x_shot4.
			Dictionary.Add("ulti_center2", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 8f, 3f, 0f, 0f), new FrameEvent(0, "g_shot", "x_shot2", 8f, 3f, 0f, 40f), new FrameEvent(0, "g_shot", "x_shot3", 8f, 3f, 0f, 80f), new FrameEvent(0, "g_shot", "x_shot", 8f, 3f, 0f, 120f), new FrameEvent(0, "g_shot", "x_shot2", 8f, 3f, 0f, 160f), new FrameEvent(0, "g_shot", "x_shot3", 8f, 3f, 0f, 200f), new FrameEvent(0, "g_shot", "x_shot", 8f, 3f, 0f, 240f), new FrameEvent(0, "g_shot", "x_shot2", 8f, 3f, 0f, 280f), new FrameEvent(0, "g_shot", "x_shot3", 8f, 3f, 0f, 320f), new FrameEvent(0, "g_shot", "x_shot6", 8f, 3f, 0f, 20f), new FrameEvent(0, "g_shot", "x_shot5", 8f, 3f, 0f, 60f)
			, new FrameEvent(0, "g_shot", "x_shot4", 8f, 3f, 0f, 100f), new FrameEvent(0, "g_shot", "x_shot6", 8f, 3f, 0f, 140f), new FrameEvent(0, "g_shot", "x_shot5", 8f, 3f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot4", 8f, 3f, 0f, 220f), new FrameEvent(0, "g_shot", "x_shot6", 8f, 3f, 0f, 260f), new FrameEvent(0, "g_shot", "x_shot5", 8f, 3f, 0f, 300f), new FrameEvent(0, "g_shot", "x_shot4", 8f, 3f, 0f, 340f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Fires 180 from first value 16 down every second value 0–6. It then fires 270 from
			// second value 6 at first values 0–9 and 12–16, leaving 10 and 11 without a shot.
			Dictionary.Add("ulti_wander", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f)
			, new FrameEvent(0, "g_shot", "x_shot", 16f, 0f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot2", 16f, 1f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 2f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot7", 16f, 3f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot6", 16f, 4f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot5", 16f, 5f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot4", 16f, 6f, 0f, 180f), new FrameEvent(0, "g_shot", "x_shot", 0f, 6f, 0f, 270f)
			, new FrameEvent(0, "g_shot", "x_shot2", 1f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot3", 2f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot4", 3f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot5", 4f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot6", 5f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 6f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 7f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 8f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 9f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 12f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 13f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 14f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 15f, 6f, 0f, 270f), new FrameEvent(0, "g_shot", "x_shot7", 16f, 6f, 0f, 270f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Two fans of seven shots, one per name from x_shot to x_shot7. The fan from (0,0)
			// rises from 7 to 85 in steps of 13, and the fan from (16,6) falls from 263 to 185 in
			// steps of 13.
			Dictionary.Add("ulti_2corners", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[] {new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f),
			new FrameEvent(0, "g_shot", "x_shot", 0f, 0f, 0f, 7f), new FrameEvent(0, "g_shot", "x_shot2", 0f, 0f, 0f, 20f), new FrameEvent(0, "g_shot", "x_shot3", 0f, 0f, 0f, 33f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 0f, 0f, 46f), new FrameEvent(0, "g_shot", "x_shot5", 0f, 0f, 0f, 59f), new FrameEvent(0, "g_shot", "x_shot6", 0f, 0f, 0f, 72f), new FrameEvent(0, "g_shot", "x_shot7", 0f, 0f, 0f, 85f), new FrameEvent(0, "g_shot", "x_shot", 16f, 6f, 0f, 263f), new FrameEvent(0, "g_shot", "x_shot2", 16f, 6f, 0f, 250f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 6f, 0f, 237f), new FrameEvent(0, "g_shot", "x_shot4", 16f, 6f, 0f, 224f), new FrameEvent(0, "g_shot", "x_shot5", 16f, 6f, 0f, 211f), new FrameEvent(0, "g_shot", "x_shot6", 16f, 6f, 0f, 198f), new FrameEvent(0, "g_shot", "x_shot7", 16f, 6f, 0f, 185f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Four fans of six shots, one at each of two corners in two directions. From (16,0),
			// one fan runs 91–131 and one runs 179–139 in steps of 8. From (0,6), the two fans are
			// those values plus 180: 271–311 and 359–319.
			Dictionary.Add("ulti_2corners2", new AttackState("ulti", "ro", 0.25f, "", false, false, false, false, true, new FrameEvent[]{new FrameEvent(0, "shot", "ulti_indicator", 0f, 0f, 0f), 
			new FrameEvent(0, "g_shot", "x_shot", 16f, 0f, 0f, 91f), new FrameEvent(0, "g_shot", "x_shot2", 16f, 0f, 0f, 99f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 0f, 0f, 107f), new FrameEvent(0, "g_shot", "x_shot4", 16f, 0f, 0f, 115f), new FrameEvent(0, "g_shot", "x_shot5", 16f, 0f, 0f, 123f), new FrameEvent(0, "g_shot", "x_shot6", 16f, 0f, 0f, 131f), new FrameEvent(0, "g_shot", "x_shot", 16f, 0f, 0f, 179f), new FrameEvent(0, "g_shot", "x_shot2", 16f, 0f, 0f, 171f), new FrameEvent(0, "g_shot", "x_shot3", 16f, 0f, 0f, 163f), new FrameEvent(0, "g_shot", "x_shot4", 16f, 0f, 0f, 155f), new FrameEvent(0, "g_shot", "x_shot5", 16f, 0f, 0f, 147f), new FrameEvent(0, "g_shot", "x_shot6", 16f, 0f, 0f, 139f), new FrameEvent(0, "g_shot", "x_shot", 0f, 6f, 0f, 359f), new FrameEvent(0, "g_shot", "x_shot2", 0f, 6f, 0f, 351f), new FrameEvent(0, "g_shot", "x_shot3", 0f, 6f, 0f, 343f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 6f, 0f, 335f), new FrameEvent(0, "g_shot", "x_shot5", 0f, 6f, 0f, 327f), new FrameEvent(0, "g_shot", "x_shot6", 0f, 6f, 0f, 319f), new FrameEvent(0, "g_shot", "x_shot", 0f, 6f, 0f, 271f), new FrameEvent(0, "g_shot", "x_shot2", 0f, 6f, 0f, 279f), new FrameEvent(0, "g_shot", "x_shot3", 0f, 6f, 0f, 287f), new FrameEvent(0, "g_shot", "x_shot4", 0f, 6f, 0f, 295f), new FrameEvent(0, "g_shot", "x_shot5", 0f, 6f, 0f, 303f), new FrameEvent(0, "g_shot", "x_shot6", 0f, 6f, 0f, 311f), new FrameEvent(0, "sound", 11)
			}, new Combo[0], new MotionData()));
			// Published only after the last Add, so AttackStates is either null or complete.
			CombatTables.AttackStates = Dictionary;
			// BuffStates records are built with five arguments: a string, a float, two flags and a
			// final float.
			Dictionary<string, BuffData> Dictionary2 = new Dictionary<string, BuffData>();
			// The third argument is true only here, in long_block and in buff_boss_block. Here it
			// is paired with 0.7f and a final 0.5f.
			Dictionary2.Add("buff_block", new BuffData("buff_block",0.7f,true,false,0.5f));
			// Built with "buff_block" as its first argument but reached only through the key
			// "long_block". It differs from buff_block only in its second value, 2f.
			Dictionary2.Add("long_block", new BuffData("buff_block",2f,true,false,0.5f));
			// Referenced by the buff event of the attack state of the same name. It uses 10f with
			// a final 1f, where the two player blocks use 0.5f.
			Dictionary2.Add("buff_boss_block", new BuffData("buff_boss_block",10f,true,false,1f));
			// This record and the four protect_ records share 99999f, false, false and 1f. In
			// each, the first argument equals the key, so only the name tells them apart.
			Dictionary2.Add("effect_endu", new BuffData("effect_endu",99999f,false,false,1f));
			Dictionary2.Add("protect_a", new BuffData("protect_a",99999f,false,false,1f));
			Dictionary2.Add("protect_b", new BuffData("protect_b",99999f,false,false,1f));
			Dictionary2.Add("protect_x", new BuffData("protect_x",99999f,false,false,1f));
			Dictionary2.Add("protect_y", new BuffData("protect_y",99999f,false,false,1f));
			// The only record with its fourth argument true and its third false, the reverse of
			// the block entries. It is referenced by super_block's buff event.
			Dictionary2.Add("super_block", new BuffData("super_block",1.23f,false,true,0.5f));
			// Assigned last. Once either table is published, so is the other, because a throw
			// before this point fails the whole type initializer.
			CombatTables.BuffStates = Dictionary2;
		}
	}
}
