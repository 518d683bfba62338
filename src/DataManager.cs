/*
 * Holds the game's static data tables in memory. Init decodes every table from one binary source,
 * either a file path or the bytes of the resource manager's table asset, into dictionaries keyed
 * by row ID, and the getters read those dictionaries. Init must run before any getter, because the
 * getters index the dictionaries directly. Most single-row getters fall back to the row stored
 * under key 1 when a key is absent, so each table they touch needs an ID 1 row or the lookup
 * throws KeyNotFoundException. List getters scan linearly into new collections, while
 * GetAllComposeItem and GetExpTable return the cached dictionaries themselves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Table;

/// <summary>
/// All state is static, so one set of tables is shared across the whole program. Calling either
/// Init again only adds IDs not already present and never replaces rows that are already cached.
/// </summary>
public static class DataManager
{
	#region declare of member variable

	/// <summary>
	/// Every table dictionary is keyed by its row's ID. The constructor arguments are only initial
	/// capacities, and each dictionary grows past its capacity as rows are added.
	/// </summary>
	static private Dictionary<int, CHARACTER> DIC_CHARACTER = new Dictionary<int, CHARACTER>( 20 );
	static private Dictionary<int, MISSION> DIC_MISSION = new Dictionary<int, MISSION>( 20 );
	static private Dictionary<int, EXP_LEVEL> DIC_EXP = new Dictionary<int, EXP_LEVEL>( 50 );
	static private Dictionary<int, CHARACTER_LEVEL> DIC_CHARACTER_LEVEL = new Dictionary<int, CHARACTER_LEVEL>( 30 );
	static private Dictionary<int, CHARACTER_HP> DIC_CHARACTER_HP = new Dictionary<int, CHARACTER_HP>( 30 );
	static private Dictionary<int, MONSTER> DIC_MONSTER = new Dictionary<int, MONSTER>( 20 );
	/// <summary>
	/// Keys are each stage row's own ID. Several rows can share one STAGEID, and GetSTAGE gathers
	/// those rows together.
	/// </summary>
	static private Dictionary<int, STAGE> DIC_STAGE = new Dictionary<int, STAGE>( 240 );
	static private Dictionary<int, MON_CREATE> DIC_MON_CREATE = new Dictionary<int, MON_CREATE>( 20 );
	static private Dictionary<int, MON_ACTION> DIC_MON_ACTION = new Dictionary<int, MON_ACTION>( 20 );
	static private Dictionary<int, BOSS_CREATE> DIC_BOSS_CREATE = new Dictionary<int, BOSS_CREATE>( 20 );
	static private Dictionary<int, BONUS_CREATE> DIC_BONUS_CREATE = new Dictionary<int, BONUS_CREATE>( 20 );
	static private Dictionary<int, STAGE_BONUS> DIC_STAGE_BONUS = new Dictionary<int, STAGE_BONUS>( 100 );
	static private Dictionary<int, BOSS> DIC_BOSS = new Dictionary<int, BOSS>( 10 );
	static private Dictionary<int, BOSS_ACTION> DIC_BOSS_ACTION = new Dictionary<int, BOSS_ACTION>( 10 );

	static private Dictionary<int, SHOOT> DIC_SHOOT = new Dictionary<int, SHOOT>( 20 );
	static private Dictionary<int, ITEM_SHOP> DIC_ITEM_SHOP = new Dictionary<int, ITEM_SHOP>( 10 );
	static private Dictionary<int, ITEM> DIC_ITEM = new Dictionary<int, ITEM>( 20 );
	static private Dictionary<int, PET> DIC_PET = new Dictionary<int, PET>( 20 );
	static private Dictionary<int, ITEM_GROUP> DIC_ITEM_GROUP = new Dictionary<int, ITEM_GROUP>( 20 );

	/// <summary>
	/// Each row carries both KR and EN names and descriptions, and the string getters choose
	/// between them by system language.
	/// </summary>
	static private Dictionary<int, STRING_TABLE> DIC_STRING_TABLE = new Dictionary<int, STRING_TABLE>( 200 );

	static private Dictionary<int, COMPOSE> DIC_COMPOSE = new Dictionary<int, COMPOSE>( 30 );
	static private Dictionary<int, REWARD_ITEM> DIC_REWARD_ITEM = new Dictionary<int, REWARD_ITEM>( 30 );
	/// <summary>
	/// This dictionary is not loaded directly. Init fills it alongside DIC_ITEM_GROUP, building one
	/// DropItemInfo from each item group row and storing it under the same ID.
	/// </summary>
	static private Dictionary<int, DropItemInfo> DIC_DropItemInfo = new Dictionary<int, DropItemInfo>( 20 );

	#endregion declare of member variable
	
	#region public property

	#endregion public property

	#region public method

	/// <summary>
	/// Loads from a file path given to Loader.LoadBinaryFile, passing each table array by ref for
	/// the loader to fill. Everything after the load matches the parameterless Init.
	/// </summary>
	static public void Init(string strBinFn)
	{
		// Each array starts empty so that the ref arguments are definitely assigned. If the loader
		// leaves an array unchanged, its loop below adds nothing.
		CHARACTER[] charTable = new CHARACTER[0];
		MISSION[] missionTable = new MISSION[0];
		EXP_LEVEL[] expTable = new EXP_LEVEL[0];
		CHARACTER_LEVEL[] charLevTable = new CHARACTER_LEVEL[0];
		CHARACTER_HP[] charHPTable = new CHARACTER_HP[0];
		MONSTER[] monsterTable = new MONSTER[0];
		STAGE[] stageTable = new STAGE[0];
		MON_CREATE[] monCreateTable = new MON_CREATE[0];
		MON_ACTION[] monActionTable = new MON_ACTION[0];
		BOSS_CREATE[] bossCreateTable = new BOSS_CREATE[0];
		BONUS_CREATE[] bonusCreateTable = new BONUS_CREATE[0];
		STAGE_BONUS[] stageBonusTable = new STAGE_BONUS[0];
		BOSS[] bossTable = new BOSS[0];
		BOSS_ACTION[] bossActionTable = new BOSS_ACTION[0];
		SHOOT[] shootTable = new SHOOT[0];
		ITEM_SHOP[] itemShopTable = new ITEM_SHOP[0];
		ITEM[] itemTable = new ITEM[0];
		PET[] petTable = new PET[0];
		ITEM_GROUP[] itemGroupTable = new ITEM_GROUP[0];
		STRING_TABLE[] stringTable = new STRING_TABLE[0];
		COMPOSE[] composeTable = new COMPOSE[0];
		REWARD_ITEM[] rewardItemTable = new REWARD_ITEM[0];

		Loader loader = new Loader();
		loader.LoadBinaryFile( strBinFn,
				 ref charTable, ref missionTable, ref expTable, ref charLevTable, ref charHPTable,
				 ref monsterTable, ref stageTable, ref monCreateTable, ref monActionTable, ref bossCreateTable,
				 ref bonusCreateTable, ref stageBonusTable, ref bossTable, ref bossActionTable, ref shootTable,
				 ref itemShopTable, ref itemTable, ref petTable, ref itemGroupTable, ref stringTable,
				 ref composeTable, ref rewardItemTable );


		// Copies rows into the cache and keeps the first row seen for each ID. A duplicate ID
		// later in the array, or one already cached by an earlier Init call, is skipped instead of
		// making Add throw ArgumentException. Every table loop below follows the same pattern.
		foreach ( CHARACTER obj in charTable )
		{
			if ( false == DataManager.DIC_CHARACTER.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_CHARACTER.Add( obj.ID, obj );
			}
		}

		foreach ( MISSION obj in missionTable )
		{
			if ( false == DataManager.DIC_MISSION.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_MISSION.Add( obj.ID, obj );
			}
		}

		foreach ( EXP_LEVEL obj in expTable )
		{
			if ( false == DataManager.DIC_EXP.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_EXP.Add( obj.ID, obj );
			}
		}

		foreach ( CHARACTER_LEVEL obj in charLevTable )
		{
			if ( false == DataManager.DIC_CHARACTER_LEVEL.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_CHARACTER_LEVEL.Add( obj.ID, obj );
			}
		}

		foreach ( CHARACTER_HP obj in charHPTable )
		{
			if ( false == DataManager.DIC_CHARACTER_HP.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_CHARACTER_HP.Add( obj.ID, obj );
			}
		}

		foreach ( MONSTER obj in monsterTable )
		{
			if ( false == DataManager.DIC_MONSTER.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_MONSTER.Add( obj.ID, obj );
			}
		}

		foreach ( STAGE obj in stageTable )
		{
			if ( false == DataManager.DIC_STAGE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_STAGE.Add( obj.ID, obj );
			}
		}

		foreach ( MON_CREATE obj in monCreateTable )
		{
			if ( false == DataManager.DIC_MON_CREATE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_MON_CREATE.Add( obj.ID, obj );
			}
		}

		foreach ( MON_ACTION obj in monActionTable )
		{
			if ( false == DataManager.DIC_MON_ACTION.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_MON_ACTION.Add( obj.ID, obj );
			}
		}

		foreach ( BOSS_CREATE obj in bossCreateTable )
		{
			if ( false == DataManager.DIC_BOSS_CREATE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_BOSS_CREATE.Add( obj.ID, obj );
			}
		}

		foreach ( BONUS_CREATE obj in bonusCreateTable )
		{
			if ( false == DataManager.DIC_BONUS_CREATE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_BONUS_CREATE.Add( obj.ID, obj );
			}
		}

		foreach ( STAGE_BONUS obj in stageBonusTable )
		{
			if ( false == DataManager.DIC_STAGE_BONUS.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_STAGE_BONUS.Add( obj.ID, obj );
			}
		}

		foreach ( BOSS obj in bossTable )
		{
			if ( false == DataManager.DIC_BOSS.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_BOSS.Add( obj.ID, obj );
			}
		}

		foreach ( BOSS_ACTION obj in bossActionTable )
		{
			if ( false == DataManager.DIC_BOSS_ACTION.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_BOSS_ACTION.Add( obj.ID, obj );
			}
		}

		foreach ( SHOOT obj in shootTable )
		{
			if ( false == DataManager.DIC_SHOOT.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_SHOOT.Add( obj.ID, obj );
			}
		}

		foreach ( ITEM_SHOP obj in itemShopTable )
		{
			if ( false == DataManager.DIC_ITEM_SHOP.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_ITEM_SHOP.Add( obj.ID, obj );
			}
		}

		foreach ( ITEM obj in itemTable )
		{
			if ( false == DataManager.DIC_ITEM.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_ITEM.Add( obj.ID, obj );
			}
		}

		foreach ( PET obj in petTable )
		{
			if ( false == DataManager.DIC_PET.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_PET.Add( obj.ID, obj );
			}
		}

		// The two ContainsKey checks are independent. An item group row feeds both the raw group
		// cache and a DropItemInfo built from it, and the derived entry is added whenever its ID
		// is new to DIC_DropItemInfo.
		foreach ( ITEM_GROUP obj in itemGroupTable )
		{
			if ( false == DataManager.DIC_ITEM_GROUP.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_ITEM_GROUP.Add( obj.ID, obj );
			}

			if ( false == DataManager.DIC_DropItemInfo.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_DropItemInfo.Add( obj.ID, new DropItemInfo( obj ) );
			}
		}

		foreach ( STRING_TABLE obj in stringTable )
		{
			if ( false == DataManager.DIC_STRING_TABLE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_STRING_TABLE.Add( obj.ID, obj );
			}
		}

		foreach( COMPOSE obj in composeTable )
		{
			if ( false == DataManager.DIC_COMPOSE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_COMPOSE.Add( obj.ID, obj );
			}
		}

		foreach( REWARD_ITEM obj in rewardItemTable )
		{
			if ( false == DataManager.DIC_REWARD_ITEM.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_REWARD_ITEM.Add( obj.ID, obj );
			}
		}
	}

	/// <summary>
	/// Reads the same tables from the raw bytes of the resource manager's table asset. When that
	/// asset is null, the method returns before touching any dictionary, so the caches stay as they
	/// were. If nothing was loaded earlier, they stay empty and the fallback getters throw.
	/// </summary>
	static public void Init()
	{
		//.....2015.12.09 surround bundle asstes
		if ( null == WSResourceManager.Instance.mTableDataAsset ) return;

		CHARACTER[] charTable = new CHARACTER[0];
		MISSION[] missionTable = new MISSION[0];
		EXP_LEVEL[] expTable = new EXP_LEVEL[0];
		CHARACTER_LEVEL[] charLevTable = new CHARACTER_LEVEL[0];
		CHARACTER_HP[] charHPTable = new CHARACTER_HP[0];
		MONSTER[] monsterTable = new MONSTER[0];
		STAGE[] stageTable = new STAGE[0];
		MON_CREATE[] monCreateTable = new MON_CREATE[0];
		MON_ACTION[] monActionTable = new MON_ACTION[0];
		BOSS_CREATE[] bossCreateTable = new BOSS_CREATE[0];
		BONUS_CREATE[] bonusCreateTable = new BONUS_CREATE[0];
		STAGE_BONUS[] stageBonusTable = new STAGE_BONUS[0];
		BOSS[] bossTable = new BOSS[0];
		BOSS_ACTION[] bossActionTable = new BOSS_ACTION[0];
		SHOOT[] shootTable = new SHOOT[0];
		ITEM_SHOP[] itemShopTable = new ITEM_SHOP[0];
		ITEM[] itemTable = new ITEM[0];
		PET[] petTable = new PET[0];
		ITEM_GROUP[] itemGroupTable = new ITEM_GROUP[0];
		STRING_TABLE[] stringTable = new STRING_TABLE[0];
		COMPOSE[] composeTable = new COMPOSE[0];
		REWARD_ITEM[] rewardItemTable = new REWARD_ITEM[0];
		
		Loader loader = new Loader();		
		loader.LoadBinaryFile( WSResourceManager.Instance.mTableDataAsset.bytes,
						 ref charTable, ref missionTable, ref expTable, ref charLevTable, ref charHPTable,
						 ref monsterTable, ref stageTable, ref monCreateTable, ref monActionTable, ref bossCreateTable,
						 ref bonusCreateTable, ref stageBonusTable, ref bossTable, ref bossActionTable, ref shootTable,
						 ref itemShopTable, ref itemTable, ref petTable, ref itemGroupTable, ref stringTable,
						 ref composeTable, ref rewardItemTable );


		foreach ( CHARACTER obj in charTable )
		{
			if ( false == DataManager.DIC_CHARACTER.ContainsKey( obj.ID ) ) 
			{
				DataManager.DIC_CHARACTER.Add( obj.ID, obj );
			}
		}

		foreach ( MISSION obj in missionTable )
		{
			if ( false == DataManager.DIC_MISSION.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_MISSION.Add( obj.ID, obj );
			}
		}

		foreach ( EXP_LEVEL obj in expTable )
		{
			if ( false == DataManager.DIC_EXP.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_EXP.Add( obj.ID, obj );
			}
		}

		foreach ( CHARACTER_LEVEL obj in charLevTable )
		{
			if ( false == DataManager.DIC_CHARACTER_LEVEL.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_CHARACTER_LEVEL.Add( obj.ID, obj );
			}
		}

		foreach ( CHARACTER_HP obj in charHPTable )
		{
			if ( false == DataManager.DIC_CHARACTER_HP.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_CHARACTER_HP.Add( obj.ID, obj );
			}
		}

		foreach ( MONSTER obj in monsterTable )
		{
			if ( false == DataManager.DIC_MONSTER.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_MONSTER.Add( obj.ID, obj );
			}
		}

		foreach ( STAGE obj in stageTable )
		{
			if ( false == DataManager.DIC_STAGE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_STAGE.Add( obj.ID, obj );
			}
		}

		foreach ( MON_CREATE obj in monCreateTable )
		{
			if ( false == DataManager.DIC_MON_CREATE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_MON_CREATE.Add( obj.ID, obj );
			}
		}

		foreach ( MON_ACTION obj in monActionTable )
		{
			if ( false == DataManager.DIC_MON_ACTION.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_MON_ACTION.Add( obj.ID, obj );
			}
		}

		foreach ( BOSS_CREATE obj in bossCreateTable )
		{
			if ( false == DataManager.DIC_BOSS_CREATE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_BOSS_CREATE.Add( obj.ID, obj );
			}
		}

		foreach ( BONUS_CREATE obj in bonusCreateTable )
		{
			if ( false == DataManager.DIC_BONUS_CREATE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_BONUS_CREATE.Add( obj.ID, obj );
			}
		}

		foreach ( STAGE_BONUS obj in stageBonusTable )
		{
			if ( false == DataManager.DIC_STAGE_BONUS.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_STAGE_BONUS.Add( obj.ID, obj );
			}
		}

		foreach ( BOSS obj in bossTable )
		{
			if ( false == DataManager.DIC_BOSS.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_BOSS.Add( obj.ID, obj );
			}
		}

		foreach ( BOSS_ACTION obj in bossActionTable )
		{
			if ( false == DataManager.DIC_BOSS_ACTION.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_BOSS_ACTION.Add( obj.ID, obj );
			}
		}

		foreach ( SHOOT obj in shootTable )
		{
			if ( false == DataManager.DIC_SHOOT.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_SHOOT.Add( obj.ID, obj );
			}
		}

		foreach ( ITEM_SHOP obj in itemShopTable )
		{
			if ( false == DataManager.DIC_ITEM_SHOP.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_ITEM_SHOP.Add( obj.ID, obj );
			}
		}
		
		foreach( ITEM obj in itemTable )
		{
			if ( false == DataManager.DIC_ITEM.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_ITEM.Add( obj.ID, obj );
			}
		}

		foreach ( PET obj in petTable )
		{
			if ( false == DataManager.DIC_PET.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_PET.Add( obj.ID, obj );
			}
		}

		foreach ( ITEM_GROUP obj in itemGroupTable )
		{
			if ( false == DataManager.DIC_ITEM_GROUP.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_ITEM_GROUP.Add( obj.ID, obj );
			}

			if ( false == DataManager.DIC_DropItemInfo.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_DropItemInfo.Add( obj.ID, new DropItemInfo( obj ) );
			}
		}

		foreach ( STRING_TABLE obj in stringTable )
		{
			if ( false == DataManager.DIC_STRING_TABLE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_STRING_TABLE.Add( obj.ID, obj );
			}
		}

		foreach( COMPOSE obj in composeTable )
		{
			if ( false == DataManager.DIC_COMPOSE.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_COMPOSE.Add( obj.ID, obj );
			}
		}

		foreach( REWARD_ITEM obj in rewardItemTable )
		{
			if ( false == DataManager.DIC_REWARD_ITEM.ContainsKey( obj.ID ) )
			{
				DataManager.DIC_REWARD_ITEM.Add( obj.ID, obj );
			}
		}
	}

	/// <summary>
	/// For an unknown ID this returns the character under key 1 rather than null, so callers cannot
	/// tell a miss from a real hit on ID 1. For example, GetCHARACTER(999) with no such row yields
	/// the ID 1 character.
	/// </summary>
	static public CHARACTER GetCHARACTER( int iID )
	{
		if ( false == DIC_CHARACTER.ContainsKey( iID ) ) return DIC_CHARACTER[1];
		return DIC_CHARACTER[iID];
	}
	
	/// <summary>
	/// Scans linearly for an exact, case-sensitive RESOURCE match, and the first match in
	/// enumeration order wins. When nothing matches, the method returns 1, not -1.
	/// </summary>
	static public int GetCHARACTERIDbyName( string name )
	{
		foreach ( var obj in DIC_CHARACTER.Values )
		{
			if ( obj.RESOURCE == name )
				return obj.ID;
		}

		return 1;
	}

	/// <summary>
	/// Scans every row for the pair of CHARACTERID and LEVEL, so the cost grows with the table.
	/// With no match it returns the row under key 1, whichever character was requested.
	/// </summary>
	static public CHARACTER_LEVEL GetCHARACTERLEVEL( int CharacterID, int CharacterLevel )
	{
		foreach ( var obj in DIC_CHARACTER_LEVEL )
		{
			if ( obj.Value.CHARACTERID == CharacterID && obj.Value.LEVEL == CharacterLevel )
			{
				return obj.Value;
			}
		}

		return DIC_CHARACTER_LEVEL[1];
	}

	/// <summary>
	/// Performs the same search as GetCHARACTERLEVEL over the HP table, comparing the second
	/// argument with each row's LEVEL field. With no match it returns the row under key 1.
	/// </summary>
	static public CHARACTER_HP GetCHARACTERHP( int CharacterID, int CharacterHp )
	{
		foreach ( var obj in DIC_CHARACTER_HP )
		{
			if ( obj.Value.CHARACTERID == CharacterID && obj.Value.LEVEL == CharacterHp )
			{
				return obj.Value;
			}
		}

		return DIC_CHARACTER_HP[1];
	}

	/// <summary>
	/// Looks a stage up by the row's own ID, while GetSTAGE groups rows by STAGEID.
	/// </summary>
	static public STAGE GetSTAGEInfo( int id )
	{
		if ( false == DIC_STAGE.ContainsKey( id ) ) return DIC_STAGE[1];
		return DIC_STAGE[id];
	}

	/// <summary>
	/// Collects every row whose STAGEID equals stageID into a new list, in dictionary enumeration
	/// order. The out list is always non-null and is empty when nothing matches.
	/// </summary>
	static public void GetSTAGE( int stageID, out List<STAGE> stages )
	{
		stages = null;

		stages = new List<STAGE>();
	
		foreach ( var obj in DIC_STAGE.Values )
		{
			if ( obj.STAGEID != stageID ) continue;

			stages.Add( obj );
		}	
	}
	
	static public MONSTER GetMONSTER( int id )
	{
		if ( false == DIC_MONSTER.ContainsKey( id ) ) return DIC_MONSTER[1];
		return DIC_MONSTER[id];
	}

	/// <summary>
	/// Adds one entry per monster row, so a resource name shared by two rows appears twice. A new
	/// list is built on every call.
	/// </summary>
	static public void GetMONSTERAllResource( out List<string> names )
	{
		names = new List<string>();
		foreach ( var obj in DIC_MONSTER.Values )
		{
			names.Add( obj.RESOURCE );		
		}
	}

	/// <summary>
	/// Works the same way as GetCHARACTERIDbyName over the monster table, returning 1 when no
	/// RESOURCE matches exactly.
	/// </summary>
	static public int GetMONSTERIDbyName( string name )
	{
		foreach ( var obj in DIC_MONSTER.Values )
		{
			if ( obj.RESOURCE == name )
				return obj.ID;
		}

		return 1;
	}

	static public MON_CREATE GetMONSTERCREATE( int id )
	{
		if ( false == DIC_MON_CREATE.ContainsKey( id ) ) return DIC_MON_CREATE[1];
		return DIC_MON_CREATE[id];
	}

	static public MON_ACTION GetMONSTERACTION( int id )
	{
		if ( false == DIC_MON_ACTION.ContainsKey( id ) ) return DIC_MON_ACTION[1];
		return DIC_MON_ACTION[id];
	}

	static public ITEM_SHOP GetItemShop( int id )
	{
		if ( false == DIC_ITEM_SHOP.ContainsKey( id ) ) return DIC_ITEM_SHOP[1];
		return DIC_ITEM_SHOP[id];
	}

	/// <summary>
	/// Matches when a row's BUY_CODE contains buyCode as a substring, unlike
	/// GetBuyInfoIDByItemCode, which needs exact equality. For example, "gem" would match a
	/// BUY_CODE of "gem_100". When nothing matches, the method builds a new placeholder row from
	/// literal strings, so callers always get an object.
	/// </summary>
	static public ITEM_SHOP GetItemShopByBuyCode( string buyCode )
	{
		foreach( var obj in DIC_ITEM_SHOP.Values )
		{
			if ( obj.BUY_CODE.Contains( buyCode ) ) return obj;
		}

		return new ITEM_SHOP( "-1", string.Empty, "0", "0", "0", "0", "0" );
	}

	//...보스관련
	static public BOSS_CREATE GetBOSSCREATE( int StageID )
	{
		// Logs the table size and then each row visited. The method returns the first Type 1 row
		// for the stage in enumeration order, or falls back to the row under key 1.
		// GetNextMiddleBossCreate and GetMiddleBossList read Type 0 rows instead.
		Debug.Log( "nmkLog/////////////// DIC_BOSS_CREATE_COUNT : " + DIC_BOSS_CREATE.Count );

		foreach ( var obj in DIC_BOSS_CREATE.Values )
		{
			Debug.Log( "nmkLog/////////////// stage : " + obj.Stage + ", time_Create : " + obj.time_countdown );

			if ( obj.Stage != StageID ) continue;
			if ( obj.Type != 1 ) continue;

			return obj;
		}

		return DIC_BOSS_CREATE[1];
	}

	//..............2015.10.21 미들보스 추가
	static public BOSS_CREATE GetNextMiddleBossCreate( int nBossPoint, int StageID )
	{
		// Returns the first Type 0 row for the stage whose CODITION_POINT is strictly greater than
		// nBossPoint, in enumeration order. Example: with rows enumerated at points 100 then 200,
		// nBossPoint 150 skips 100 and returns 200, while nBossPoint 200 skips both. Unlike the
		// other single-row getters, this one returns null when nothing qualifies, so callers must
		// check for null.
		foreach ( var obj in DIC_BOSS_CREATE.Values )
		{
			if ( obj.Stage != StageID ) continue;
			if ( obj.Type != 0 ) continue;
			if ( obj.CODITION_POINT <= nBossPoint ) continue;

			return obj;
		}

		return null;
	}

	//...미들보스 목록 획득 // 2015.10.22
	static public List< BOSS_CREATE > GetMiddleBossList( int StageID )
	{
		// Applies the same stage and Type 0 filter as GetNextMiddleBossCreate but without the
		// point test, gathering every match into a new list.
		List< BOSS_CREATE > bossCreateList = new List< BOSS_CREATE >();

		foreach ( var obj in DIC_BOSS_CREATE )
		{
			if ( obj.Value.Stage != StageID ) continue;
			if ( obj.Value.Type != 0 ) continue;
			
			bossCreateList.Add( obj.Value );
		}

		return bossCreateList;
	}


	static public void GetBonusCreateList( out Dictionary<int, BONUS_CREATE> bcList )
	{
		// Copies the cache into a new dictionary under the same IDs. Add cannot collide because
		// the source is already keyed uniquely by ID, and adding or removing entries in the copy
		// leaves the cache unchanged.
		bcList = new Dictionary<int, BONUS_CREATE>();
		foreach ( var obj in DIC_BONUS_CREATE.Values )
		{
			bcList.Add(obj.ID, obj);
		}
	}

	static public BONUS_CREATE GetBONUSCREATE( int id )
	{
		if ( false == DIC_BONUS_CREATE.ContainsKey( id ) ) return DIC_BONUS_CREATE[1];
		return DIC_BONUS_CREATE[id];
	}


	static public void GetStageBonusList( int stageID, out List<STAGE_BONUS> stages )
	{
		// Filters stage bonus rows by STAGEID into a new list, which is empty when no row matches.
		stages = null;
		stages = new List<STAGE_BONUS>();
		foreach ( var obj in DIC_STAGE_BONUS.Values )
		{
			if ( obj.STAGEID != stageID ) continue;

			stages.Add( obj );
		}
	}



	//...............................................................................................
	static public BOSS GetBOSS( int id )
	{
		if ( false == DIC_BOSS.ContainsKey( id ) ) return DIC_BOSS[1];
		return DIC_BOSS[id];
	}

	static public BOSS_ACTION GetBOSS_ACTION( int id )
	{
		if ( false == DIC_BOSS_ACTION.ContainsKey( id ) ) return DIC_BOSS_ACTION[1];
		return DIC_BOSS_ACTION[id];
	}

	static public SHOOT GetSHOOT( int id )
	{
		if ( false == DIC_SHOOT.ContainsKey( id ) ) return DIC_SHOOT[1];
		return DIC_SHOOT[id];
	}

	static public void GetSHOOTListOfCharacter( int charId, out List<SHOOT> shootDatas )
	{
		shootDatas = null;
		// Adds one SHOOT per CHARACTER_LEVEL row of the character, resolving each row's SHOOTID
		// through GetSHOOT. An unknown SHOOTID therefore contributes the shoot row under key 1,
		// and two levels that share a SHOOTID add the same row twice.
		shootDatas = new List<SHOOT>();

		foreach ( var value in DIC_CHARACTER_LEVEL.Values )
		{
			if ( value.CHARACTERID == charId )
			{
				shootDatas.Add( DataManager.GetSHOOT( value.SHOOTID ) );
			}
		}	
	}

	static public void GetRewardItemList( out Dictionary<int, REWARD_ITEM> dic )
	{
		dic = null;
		// Re-keys the reward rows by position rather than by ID. For example, rows with IDs 5, 9
		// and 12 come out under keys 0, 1 and 2, following enumeration order.
		dic = new Dictionary<int, REWARD_ITEM>();

		int nIndex = 0;
		foreach ( var obj in DIC_REWARD_ITEM.Values )
		{
			dic.Add( nIndex, obj );
			nIndex++;
		}
	}

		
	static public ITEM GetITEMData( int id )
	{
		if ( false == DIC_ITEM.ContainsKey( id ) ) return DIC_ITEM[1];
		return DIC_ITEM[id];
	}

	static public void GetITEMResourceList( out Dictionary<int, string> resources )
	{
		// Builds a new map from item ID to its RESOURCE string, with one entry per cached item.
		resources = new Dictionary<int,string>();

		foreach ( var item in DIC_ITEM )
		{
			resources.Add( 
					item.Value.ID, 
					item.Value.RESOURCE );
		}
	}

	static public void GetAllCharactersByType( int type, out Dictionary<int, CHARACTER> recalls )
	{
		// Filters characters by TYPE_CHARACTER into a new dictionary keyed by ID, which is empty
		// when no character has that type.
		recalls = new Dictionary<int,CHARACTER>();

		foreach( var value in DIC_CHARACTER.Values )
		{
			if( value.TYPE_CHARACTER == type )
			{
				recalls.Add( value.ID, value );
			}
		}
	}

	static public PET GetPETData( int id )
	{
		if ( false == DIC_PET.ContainsKey( id ) ) return DIC_PET[1];
		return DIC_PET[id];
	}

	/// <summary>
	/// The key 1 fallback here exists only if the item group table had a row with ID 1, because
	/// these entries are built only from item group rows.
	/// </summary>
	static public DropItemInfo GetDropItemInfo( int id )
	{
		if ( false == DIC_DropItemInfo.ContainsKey( id ) ) return DIC_DropItemInfo[1];
		return DIC_DropItemInfo[id];
	}

	static public COMPOSE GetComposeInfo( int id )
	{
		if ( false == DIC_COMPOSE.ContainsKey( id ) ) return DIC_COMPOSE[1];
		return DIC_COMPOSE[id];
	}

	static public void GetAllComposeItem( out Dictionary<int, COMPOSE> items )
	{
		// Hands out the cache dictionary itself rather than a copy, so anything a caller adds or
		// removes changes what GetComposeInfo returns afterwards.
		items = DIC_COMPOSE;
	}

	/// <summary>
	/// Picks NAME_KR when the system language is Korean or ChineseSimplified and NAME_EN otherwise.
	/// An unknown ID returns row 1's text under the same language choice, and
	/// Application.systemLanguage is read again on every call.
	/// </summary>
	static public string GetStringNameTable( int id )
	{
		if ( false == DIC_STRING_TABLE.ContainsKey( id ) )
		{
			if( SystemLanguage.Korean == Application.systemLanguage || SystemLanguage.ChineseSimplified == Application.systemLanguage )
				return DIC_STRING_TABLE[1].NAME_KR;
			else
				return DIC_STRING_TABLE[1].NAME_EN;
		}
		
		if( SystemLanguage.Korean == Application.systemLanguage || SystemLanguage.ChineseSimplified == Application.systemLanguage )
			return DIC_STRING_TABLE[id].NAME_KR;
		else
			return DIC_STRING_TABLE[id].NAME_EN;
	}
	
	/// <summary>
	/// Uses the same language choice and ID 1 fallback as GetStringNameTable, reading the DESC
	/// fields instead.
	/// </summary>
	static public string GetStringDescTable( int id )
	{
		if ( false == DIC_STRING_TABLE.ContainsKey( id ) )
		{
			if( SystemLanguage.Korean == Application.systemLanguage || SystemLanguage.ChineseSimplified == Application.systemLanguage )
				return DIC_STRING_TABLE[1].DESC_KR;
			else
				return DIC_STRING_TABLE[1].DESC_EN;
		}
		
		if( SystemLanguage.Korean == Application.systemLanguage || SystemLanguage.ChineseSimplified == Application.systemLanguage )
			return DIC_STRING_TABLE[id].DESC_KR;
		else
			return DIC_STRING_TABLE[id].DESC_EN;
	}

	static public int GetBuyInfoIDByItemCode( string str )
	{
		// Compares BUY_CODE exactly and case-sensitively, logging each row visited until a match
		// is found. It returns -1 when no row matches, not the row 1 fallback used elsewhere.
		foreach( KeyValuePair<int, ITEM_SHOP> item in DIC_ITEM_SHOP )
		{
			Debug.Log( "item.BUY_CODE : " + item.Value.BUY_CODE +
						" str : " + str + " item.ID : " + item.Value.ID );

			if( item.Value.BUY_CODE == str )
				return item.Value.ID;
		}
		
		return -1;
	}

	static public int GetBuyInfoIDByItemTotalAmount( int nTotalAmount )
	{
		// Matches on the sum of BUY_AMOUNT and BONUS_AMOUNT: a row with 100 bought and 20 bonus is
		// found by nTotalAmount 120, not by 100. The first match in enumeration order wins, and no
		// match returns -1.
		foreach( KeyValuePair<int, ITEM_SHOP> item in DIC_ITEM_SHOP )
		{
			if( nTotalAmount == ( item.Value.BUY_AMOUNT + item.Value.BONUS_AMOUNT ) )
			{
				return item.Value.ID;
			}
		}

		return -1;
	}

	public static Dictionary<int, EXP_LEVEL> GetExpTable()
	{
		// Returns the live cache, as GetAllComposeItem does, so every caller shares and can alter
		// the same dictionary.
		return DIC_EXP;
	}

	#endregion public method

	#region private method



	#endregion private method
}
