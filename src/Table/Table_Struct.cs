/*
 * Defines read-only row types for game data tables such as missions, monsters, stages, bosses,
 * items and shop entries, each built from one row passed as a positional object array. Every
 * constructor reads fixed indexes and converts them with System.Convert, so the index order inside
 * the constructor, not the order of the field declarations, fixes the column layout. Fields are
 * readonly and set only in constructors, so a row never changes once built. DropItemInfo turns an
 * ITEM_GROUP row's semicolon lists into int arrays, and GameItem is a mutable holder for an item
 * ID and count.
 */
using UnityEngine;

namespace Table
{
	/// <summary>
	/// A struct, so each copy is an independent value; new MISSION() with no arguments does not
	/// call the params constructor but yields a value with every field zero.
	/// </summary>
	[System.Serializable]
	public struct MISSION
	{
		/// <summary>
		/// Reads columns 0 to 14 by index: fewer than 15 elements throws IndexOutOfRangeException,
		/// and extra elements are ignored. Convert.ToInt32 returns 0 for a null cell, parses
		/// strings (throwing FormatException on text like "1.5"), and rounds doubles to the nearest
		/// even number, so 2.5 becomes 2 and 3.5 becomes 4.
		/// </summary>
		public MISSION (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			START_LV = System.Convert.ToInt32 (obj [1]);
			START_BUDDY = System.Convert.ToInt32 (obj [2]);
			START_HERO = System.Convert.ToInt32 (obj [3]);
			START_STAGE = System.Convert.ToInt32 (obj [4]);
			START_MISSION = System.Convert.ToInt32 (obj [5]);
			TARGET_1ST = System.Convert.ToInt32 (obj [6]);
			TARGET_STAGE = System.Convert.ToInt32 (obj [7]);
			TARGET_LV = System.Convert.ToInt32 (obj [8]);
			REWARD_ITEM = System.Convert.ToInt32 (obj [9]);
			REWARD_GOLD = System.Convert.ToInt32 (obj [10]);
			REWARD_ROOM = System.Convert.ToInt32 (obj [11]);
			REWARD_POT = System.Convert.ToInt32 (obj [12]);
			REPEAT = System.Convert.ToInt32 (obj [13]);
			CLEAR = System.Convert.ToInt32 (obj [14]);
		}
	    public readonly int ID;
	    public readonly int START_LV;
	    public readonly int START_BUDDY;
	    public readonly int START_HERO;
	    public readonly int START_STAGE;
	    public readonly int START_MISSION;
	    public readonly int TARGET_1ST;
	    public readonly int TARGET_STAGE;
	    public readonly int TARGET_LV;
	    public readonly int REWARD_ITEM;
	    public readonly int REWARD_GOLD;
	    public readonly int REWARD_ROOM;
	    public readonly int REWARD_POT;
	    public readonly int REPEAT;
	    public readonly int CLEAR;
	};
    /// <summary>
    /// Three int columns; like MISSION it is a struct, so default(EXP_LEVEL) has ID, LEVEL and EXP
    /// all at zero.
    /// </summary>
    [System.Serializable]
    public struct EXP_LEVEL
    {
        /// <summary>
        /// Needs at least three elements; the same System.Convert rules as MISSION apply to each
        /// cell.
        /// </summary>
        public EXP_LEVEL(params object[] obj)
        {
            ID = System.Convert.ToInt32(obj[0]);
            LEVEL = System.Convert.ToInt32(obj[1]);
            EXP = System.Convert.ToInt32(obj[2]);
        }
        public readonly int ID;
        public readonly int LEVEL;
        public readonly int EXP;
    };
	/// <summary>
	/// Class rows are references, unlike the struct rows; new CHARACTER_LEVEL() with no arguments
	/// binds to this params constructor with an empty array and throws IndexOutOfRangeException at
	/// obj[0].
	/// </summary>
	[System.Serializable]
	public class CHARACTER_LEVEL
	{
		public CHARACTER_LEVEL (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			CHARACTERID = System.Convert.ToInt32 (obj [1]);
			LEVEL = System.Convert.ToInt32 (obj [2]);
			ITEM = System.Convert.ToInt32 (obj [3]);
			AMOUNT = System.Convert.ToInt32 (obj [4]);
            // Column 5 is the only column where this layout differs from CHARACTER_HP, which reads
            // the same index into HP.
            SHOOTID = System.Convert.ToInt32(obj[5]);
		}
	    public readonly int ID;
	    public readonly int CHARACTERID;
		public readonly int LEVEL;
		public readonly int ITEM;
		public readonly int AMOUNT;
        public readonly int SHOOTID;
	};

	/// <summary>
	/// Shares CHARACTER_LEVEL's first five columns in the same order, so a row array built for one
	/// fits the other up to index 4.
	/// </summary>
	[System.Serializable]
	public class CHARACTER_HP
	{
		public CHARACTER_HP (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			CHARACTERID = System.Convert.ToInt32 (obj [1]);
			LEVEL = System.Convert.ToInt32 (obj [2]);
			ITEM = System.Convert.ToInt32 (obj [3]);
			AMOUNT = System.Convert.ToInt32 (obj [4]);
            HP = System.Convert.ToInt32(obj[5]);
		}
		public readonly int ID;
		public readonly int CHARACTERID;
		public readonly int LEVEL;
		public readonly int ITEM;
		public readonly int AMOUNT;
        public readonly int HP;
	};

	[System.Serializable]
	public class SHOOT
	{
		/// <summary>
		/// Reads 20 columns, mixing ints and strings. Columns 13, 16, 17 and 18 go through
		/// Convert.ToString, which returns an empty string for a null cell, so those four fields
		/// are never null after construction.
		/// </summary>
		public SHOOT (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			TTYPE = System.Convert.ToInt32 (obj [1]);
			POWER = System.Convert.ToInt32 (obj [2]);
			SHOOT_TERM = System.Convert.ToInt32 (obj [3]);
			SHOOT_SPEED = System.Convert.ToInt32 (obj [4]);
			SHOOT_WAY = System.Convert.ToInt32 (obj [5]);
			ANGLE_WAY = System.Convert.ToInt32 (obj [6]);
			HOMING = System.Convert.ToInt32 (obj [7]);
			SIZE_X = System.Convert.ToInt32 (obj [8]);
			SIZE_Y = System.Convert.ToInt32 (obj [9]);
			EXPLOTION_RADIUS = System.Convert.ToInt32 (obj [10]);
			PIERCING = System.Convert.ToInt32 (obj [11]);
			// The lower-case field takes column 12; the name is kept as is, and callers must match
			// its casing.
			step_back = System.Convert.ToInt32 (obj [12]);
			RESOURCE = System.Convert.ToString (obj [13]);
			ROLL = System.Convert.ToInt32 (obj [14]);
			HIT_DELAY = System.Convert.ToInt32 (obj [15]);
			EFF_HIT = System.Convert.ToString (obj [16]);
			SOUND_HIT = System.Convert.ToString (obj [17]);
			RESOURCE_EXPLOTION = System.Convert.ToString (obj [18]);
			SPRITECOUNT = System.Convert.ToInt32 (obj [19]);
		}
	    public readonly int ID;
	    public readonly int TTYPE;
	    public readonly int POWER;
	    public readonly int SHOOT_TERM;
	    public readonly int SHOOT_SPEED;
	    public readonly int SHOOT_WAY;
	    public readonly int ANGLE_WAY;
	    public readonly int HOMING;
	    public readonly int SIZE_X;
	    public readonly int SIZE_Y;
	    public readonly int EXPLOTION_RADIUS;
	    public readonly int PIERCING;
	    public readonly int step_back;
	    public readonly string RESOURCE;
	    public readonly int ROLL;
	    public readonly int HIT_DELAY;
	    public readonly string EFF_HIT;
	    public readonly string SOUND_HIT;
	    public readonly string RESOURCE_EXPLOTION;
	    public readonly int SPRITECOUNT;
	};

	/// <summary>
	/// Sixteen columns; the strings sit at indexes 3, 13, 14 and 15, and every other index must
	/// hold something Convert.ToInt32 accepts.
	/// </summary>
	[System.Serializable]
	public class MONSTER
	{
		public MONSTER (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			TYPE = System.Convert.ToInt32 (obj [1]);
			LEVEL = System.Convert.ToInt32 (obj [2]);
			// An empty string rather than null when the cell is null, as with every
			// Convert.ToString field here.
			NAME_KR = System.Convert.ToString (obj [3]);
			HP = System.Convert.ToInt32 (obj [4]);
			POWER = System.Convert.ToInt32 (obj [5]);
			SIZE_X = System.Convert.ToInt32 (obj [6]);
			SIZE_Y = System.Convert.ToInt32 (obj [7]);
			POINT_BOSS = System.Convert.ToInt32 (obj [8]);
			POINT_RANK = System.Convert.ToInt32 (obj [9]);
			REWARD_ITEM = System.Convert.ToInt32 (obj [10]);
			STEP_BACK = System.Convert.ToInt32 (obj [11]);
			WEAPON = System.Convert.ToInt32 (obj [12]);
			RESOURCE = System.Convert.ToString (obj [13]);
			EFF_DEAD = System.Convert.ToString (obj [14]);
			SOUND_DEAD = System.Convert.ToString (obj [15]);
		}
		public readonly int ID;
		public readonly int TYPE;
		public readonly int LEVEL;
		public readonly string NAME_KR;
		public readonly int HP;
		public readonly int POWER;
		public readonly int SIZE_X;
		public readonly int SIZE_Y;
		public readonly int POINT_BOSS;
		public readonly int POINT_RANK;
		public readonly int REWARD_ITEM;
		public readonly int STEP_BACK;
		public readonly int WEAPON;
		public readonly string RESOURCE;
		public readonly string EFF_DEAD;
		public readonly string SOUND_DEAD;
	};

	/// <summary>
	/// Five int columns; the MON_CREATE and MON_ACTION fields are plain ints and the constructor
	/// does no lookup into the row types of the same name.
	/// </summary>
	[System.Serializable]
	public class STAGE
	{
		public STAGE (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			STAGEID = System.Convert.ToInt32 (obj [1]);
			MON_CREATE = System.Convert.ToInt32 (obj [2]);
			MON_ACTION = System.Convert.ToInt32 (obj [3]);
			TERM = System.Convert.ToInt32 (obj [4]);
		}

	    public readonly int ID;       //id
	    public readonly int STAGEID;
		public readonly int MON_CREATE;
		public readonly int MON_ACTION;
	    public readonly int TERM;        //생성되는 시작 시점
	};

	/// <summary>
	/// Eleven int columns. The paired MIN and MAX columns are copied exactly as given, so their
	/// relative order depends on the data alone.
	/// </summary>
	[System.Serializable]
	public class MON_CREATE
	{
		public MON_CREATE (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			MON = System.Convert.ToInt32 (obj [1]);
			START = System.Convert.ToInt32 (obj [2]);
			UINT_AMOUNT = System.Convert.ToInt32 (obj [3]);
			CREATE_TERM_MIN = System.Convert.ToInt32 (obj [4]);
			CREATE_TERM_MAX = System.Convert.ToInt32 (obj [5]);
			CREATE_Y_MIN = System.Convert.ToInt32 (obj [6]);
			CREATE_Y_MAX = System.Convert.ToInt32 (obj [7]);
			POINT_BOSS_ALLUNIT = System.Convert.ToInt32 (obj [8]);
			POINT_RANK_ALLUNIT = System.Convert.ToInt32 (obj [9]);
			REWARD_ITEM_ALLUNIT = System.Convert.ToInt32 (obj [10]);
		}
	    public readonly int ID;       //id
	    public readonly int MON;        //생성되는 몬스터 ID
		public readonly int START;
		public readonly int UINT_AMOUNT;
		public readonly int CREATE_TERM_MIN;
		public readonly int CREATE_TERM_MAX;
		public readonly int CREATE_Y_MIN;
		public readonly int CREATE_Y_MAX;
		public readonly int POINT_BOSS_ALLUNIT;
		public readonly int POINT_RANK_ALLUNIT;
		public readonly int REWARD_ITEM_ALLUNIT;
	};

	[System.Serializable]
	public class MON_ACTION
	{
		public MON_ACTION (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			SPEED = System.Convert.ToInt32 (obj [1]);
			// RANGE_MAX comes from column 2 and RANGE_MIN from column 3, the reverse of
			// BOSS_ACTION, which reads RANGE_MIN at column 1 and RANGE_MAX at column 2; the two
			// tables must be filled accordingly.
			RANGE_MAX = System.Convert.ToInt32 (obj [2]);
			RANGE_MIN = System.Convert.ToInt32 (obj [3]);
			STOP_TERM = System.Convert.ToInt32 (obj [4]);
			ASSULT_SPEED = System.Convert.ToInt32 (obj [5]);
			HOMING_TIME = System.Convert.ToInt32 (obj [6]);
			SHOOT_TERM = System.Convert.ToInt32 (obj [7]);
			SHOOT_DURATION = System.Convert.ToInt32 (obj [8]);
			EXPLOTION_X = System.Convert.ToInt32 (obj [9]);
			EXPLOTION_Y = System.Convert.ToInt32 (obj [10]);
		}
	    public readonly int ID;       //id
	    public readonly int SPEED;
		public readonly int RANGE_MAX;
		public readonly int RANGE_MIN;
		public readonly int STOP_TERM;
		public readonly int ASSULT_SPEED;
		public readonly int HOMING_TIME;
		public readonly int SHOOT_TERM;
		public readonly int SHOOT_DURATION;
		public readonly int EXPLOTION_X;
		public readonly int EXPLOTION_Y;
	};

	/// <summary>
	/// Seven int columns; the mixed-case names Stage, Type and time_countdown are kept as declared.
	/// </summary>
	[System.Serializable]
	public class BOSS_CREATE
	{
		// Boss_Excel
		public BOSS_CREATE (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			Stage = System.Convert.ToInt32 (obj [1]);
			Type = System.Convert.ToInt32 (obj [2]);
			CODITION_POINT = System.Convert.ToInt32 (obj [3]);
			BOSS = System.Convert.ToInt32 (obj [4]);
			time_countdown = System.Convert.ToInt32 (obj [5]);
			TIME_BONUS = System.Convert.ToInt32 (obj [6]);
		}
		public readonly int ID;      
		public readonly int Stage;       
		public readonly int Type;      
		public readonly int CODITION_POINT;
		public readonly int BOSS;
		public readonly int time_countdown;
		public readonly int TIME_BONUS;
	};
	/// <summary>
	/// Four int columns, each read at the same index as its declaration position.
	/// </summary>
	[System.Serializable]
	public class BONUS_CREATE
	{
		public BONUS_CREATE (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			CODITION_COMBO = System.Convert.ToInt32 (obj [1]);
			POINT_RANK = System.Convert.ToInt32 (obj [2]);
			REWARD_GOLD = System.Convert.ToInt32 (obj [3]);
		}
		public readonly int ID;      
		public readonly int CODITION_COMBO;       
		public readonly int POINT_RANK;
		public readonly int REWARD_GOLD;
	};
	/// <summary>
	/// Eleven int columns. UINT_AMOUNT, CREATE_TERM_MIN/MAX and CREATE_Y_MIN/MAX share names with
	/// MON_CREATE but sit three indexes later here, at 6 to 10 instead of 3 to 7.
	/// </summary>
	[System.Serializable]
	public class STAGE_BONUS
	{
		public STAGE_BONUS (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);
			STAGEID = System.Convert.ToInt32 (obj [1]);
			MON = System.Convert.ToInt32 (obj [2]);
			ITEMID = System.Convert.ToInt32 (obj [3]);
			MON_SPEEED = System.Convert.ToInt32 (obj [4]);
			TERM = System.Convert.ToInt32 (obj [5]);
			UINT_AMOUNT = System.Convert.ToInt32 (obj [6]);
			CREATE_TERM_MIN = System.Convert.ToInt32 (obj [7]);
			CREATE_TERM_MAX = System.Convert.ToInt32 (obj [8]);
			CREATE_Y_MIN = System.Convert.ToInt32 (obj [9]);
			CREATE_Y_MAX = System.Convert.ToInt32 (obj [10]);
		}
		public readonly int ID;      
		public readonly int STAGEID;       
		public readonly int MON;      
		public readonly int ITEMID;      
		public readonly int MON_SPEEED;      
		public readonly int TERM;      
		public readonly int UINT_AMOUNT;
		public readonly int CREATE_TERM_MIN;
		public readonly int CREATE_TERM_MAX;
		public readonly int CREATE_Y_MIN;      
		public readonly int CREATE_Y_MAX;      
	};

	/// <summary>
	/// Struct row of eight columns; default(ITEM_SHOP) has zero ints and null strings, whereas a
	/// constructed value has empty strings for null cells.
	/// </summary>
	[System.Serializable]
	public struct ITEM_SHOP
	{
	    public ITEM_SHOP(params object[] obj)
	    {
	        ID = System.Convert.ToInt32(obj[0]);
	        // Read as a string, so a numeric cell becomes its text form, for example 1001 becomes
	        // "1001".
	        BUY_CODE = System.Convert.ToString(obj[1]);
	        TARGET_TYPE = System.Convert.ToInt32(obj[2]);
	        BUY_AMOUNT = System.Convert.ToInt32(obj[3]);
	        PAY_TYPE = System.Convert.ToInt32(obj[4]);
	        PAY_AMOUNT = System.Convert.ToInt32(obj[5]);
	        // A string column between two int columns; a cell here is never parsed as a number.
	        PAY_AMOUNT_EN = System.Convert.ToString(obj[6]);
	        BONUS_AMOUNT = System.Convert.ToInt32(obj[7]);
	    }
	    public readonly int ID;       //id
	    public readonly string BUY_CODE;        //BUY CODE
	    public readonly int TARGET_TYPE;        //구매결과값의 type
	    public readonly int BUY_AMOUNT;        //구매결과값 수량
	    /// <summary>
	    /// Declared before PAY_TYPE but filled from column 6, after PAY_TYPE (4) and PAY_AMOUNT
	    /// (5); moving declarations does not change which column a field reads.
	    /// </summary>
	    public readonly string PAY_AMOUNT_EN;        //전 세계 기종 표기용?
	    public readonly int PAY_TYPE;        //결제 방식
	    public readonly int PAY_AMOUNT;        //일반 지불비용
	    public readonly int BONUS_AMOUNT;        //보너스 수량
	};


	/// <summary>
	/// Twenty-two columns, with strings at 2, 20 and 21. weapon01 has AMOUNT and rate columns while
	/// weapon02 has only a rate, so the layout is not symmetric.
	/// </summary>
	[System.Serializable]
	public class BOSS
	{
		public BOSS (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			LEVEL = System.Convert.ToInt32 (obj [1]);
			NAME_KR = System.Convert.ToString (obj [2]);
			HP = System.Convert.ToInt32 (obj [3]);
			POWER = System.Convert.ToInt32 (obj [4]);	
			SPEED = System.Convert.ToInt32 (obj [5]);
			FALLOW_y = System.Convert.ToInt32 (obj [6]);
			weapon01 = System.Convert.ToInt32 (obj [7]);
			weapon01_AMOUNT = System.Convert.ToInt32 (obj [8]);
			weapon01_rate = System.Convert.ToInt32 (obj [9]);
			weapon02 = System.Convert.ToInt32 (obj [10]);
			weapon02_rate = System.Convert.ToInt32 (obj [11]);
			boss_action = System.Convert.ToInt32 (obj [12]);
			action_rate = System.Convert.ToInt32 (obj [13]);
			action_term = System.Convert.ToInt32 (obj [14]);
			call_rate = System.Convert.ToInt32 (obj [15]);
			SIZE_X = System.Convert.ToInt32 (obj [16]);
			SIZE_Y = System.Convert.ToInt32 (obj [17]);
			POINT_RANK = System.Convert.ToInt32 (obj [18]);
			REWARD_ITEM = System.Convert.ToInt32 (obj [19]);
			RESOURCE = System.Convert.ToString (obj [20]);
			// The last column read; an array shorter than 22 elements fails here or earlier.
			RESOURCE_caution = System.Convert.ToString (obj [21]);
		}
		public readonly int ID;
		public readonly int LEVEL;     
		public readonly string NAME_KR;        //문자열
		public readonly int HP;       
		public readonly int POWER;
		public readonly int SPEED;
		public readonly int FALLOW_y;
		public readonly int weapon01;
		public readonly int weapon01_AMOUNT;
		public readonly int weapon01_rate;
		public readonly int weapon02;
		public readonly int weapon02_rate;
		public readonly int boss_action;
		public readonly int action_rate;
		public readonly int action_term;
		public readonly int call_rate;
		public readonly int SIZE_X;
		public readonly int SIZE_Y;
		public readonly int POINT_RANK;
		public readonly int REWARD_ITEM;
		public readonly string RESOURCE;
		public readonly string RESOURCE_caution;
	};

	/// <summary>
	/// Seven int columns.
	/// </summary>
	[System.Serializable]
	public class BOSS_ACTION
	{
		public BOSS_ACTION (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);	
			RANGE_MIN = System.Convert.ToInt32 (obj [1]);
			RANGE_MAX = System.Convert.ToInt32 (obj [2]);
			STOP_TERM = System.Convert.ToInt32 (obj [3]);
			ASSULT_SPEED = System.Convert.ToInt32 (obj [4]);
			HOMING_TIME = System.Convert.ToInt32 (obj [5]);
			RETURN_TERM = System.Convert.ToInt32 (obj [6]);
		}
		public readonly int ID;       //id
		public readonly int RANGE_MIN;
		public readonly int RANGE_MAX;
		public readonly int STOP_TERM;
		public readonly int ASSULT_SPEED;
		public readonly int HOMING_TIME;
		public readonly int RETURN_TERM;
	};

	/// <summary>
	/// Twenty columns, strings at indexes 1 and 19 and ints everywhere else.
	/// </summary>
	[System.Serializable]
	public class PET
	{
		// PET_Excel
		public PET (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);
			NAME_KR = System.Convert.ToString (obj [1]);
			TYPE = System.Convert.ToInt32 (obj [2]);
			USE_COUNTDOWN = System.Convert.ToInt32 (obj [3]);
			COUNTDOWN_ITEM = System.Convert.ToInt32 (obj [4]);
			COUNTDOWN_AMOUNT = System.Convert.ToInt32 (obj [5]);
			ACTION_ITEM = System.Convert.ToInt32 (obj [6]);
			ACTION_AMOUNT = System.Convert.ToInt32 (obj [7]);
			WEAPON = System.Convert.ToInt32 (obj [8]);
			PET_POWER = System.Convert.ToInt32 (obj [9]);
			PET_POWER_MAX = System.Convert.ToInt32 (obj [10]);
			POWER_ITEM = System.Convert.ToInt32 (obj [11]);
			POWER_AMOUNT = System.Convert.ToInt32 (obj [12]);
			SKILL_HP = System.Convert.ToInt32 (obj [13]);
			SKILL_HP_MAX = System.Convert.ToInt32 (obj [14]);
			SKILL_POWER = System.Convert.ToInt32 (obj [15]);
			SKILL_POWER_MAX = System.Convert.ToInt32 (obj [16]);
			SKILL_GOLDPLUS = System.Convert.ToInt32 (obj [17]);
			SKILL_GOLDPLUS_MAX = System.Convert.ToInt32 (obj [18]);
			RESOURCE = System.Convert.ToString (obj [19]);
		}

		// PET_Excel
		public readonly int ID;
		public readonly string NAME_KR;
		public readonly int TYPE;
		public readonly int USE_COUNTDOWN;
		public readonly int COUNTDOWN_ITEM;
		public readonly int COUNTDOWN_AMOUNT;
		public readonly int ACTION_ITEM;
		public readonly int ACTION_AMOUNT;
		public readonly int WEAPON;
		public readonly int PET_POWER;
		public readonly int PET_POWER_MAX;
		public readonly int POWER_ITEM;
		public readonly int POWER_AMOUNT;
		public readonly int SKILL_HP;
		public readonly int SKILL_HP_MAX;
		public readonly int SKILL_POWER;
		public readonly int SKILL_POWER_MAX;
		public readonly int SKILL_GOLDPLUS;
		public readonly int SKILL_GOLDPLUS_MAX;
		public readonly string RESOURCE;
	};

	/// <summary>
	/// Thirty columns, indexes 0 to 29, the widest row here; strings sit at 2 and 27 to 29.
	/// </summary>
	[System.Serializable]
	public class ITEM
	{
		/// <summary>
		/// Each FUNCTION_ column is read as an int, so a blank-but-non-null string cell throws
		/// FormatException rather than reading as zero.
		/// </summary>
		public ITEM (params object[] obj)
		{
			// ITEM_Excel
			ID = System.Convert.ToInt32 (obj [0]);
			TYPE = System.Convert.ToInt32 (obj [1]);
			NAME_KR = System.Convert.ToString (obj [2]);
			DEFAULT = System.Convert.ToInt32 (obj [3]);
			BUY_STARCOIN = System.Convert.ToInt32 (obj [4]);
			BUY_GOLD = System.Convert.ToInt32 (obj [5]);
			SELL_GOLD = System.Convert.ToInt32 (obj [6]);
			FUNCTION_GOLD = System.Convert.ToInt32 (obj [7]);
			FUNCTION_HP = System.Convert.ToInt32 (obj [8]);
			FUNCTION_LEVEL = System.Convert.ToInt32 (obj [9]);
			FUNCTION_TRANS = System.Convert.ToInt32 (obj [10]);
			FUNCTION_STOP = System.Convert.ToInt32 (obj [11]);
			FUNCTION_ALLKILL = System.Convert.ToInt32 (obj [12]);
			FUNCTION_SHIELD = System.Convert.ToInt32 (obj [13]);
			FUNCTION_MAGNET = System.Convert.ToInt32 (obj [14]);
			FUNCTION_INVINCIBLE = System.Convert.ToInt32 (obj [15]);
			FUNCTION_WITCH_NEW = System.Convert.ToInt32 (obj [16]);
			FUNCTION_MAX_HP = System.Convert.ToInt32 (obj [17]);
			FUNCTION_MAX_LEVEL = System.Convert.ToInt32 (obj [18]);
			FUNCTION_PET_OPEN = System.Convert.ToInt32 (obj [19]);
			FUNCTION_PET_OPENSUPER = System.Convert.ToInt32 (obj [20]);
			FUNCTION_PET_USE = System.Convert.ToInt32 (obj [21]);
			FUNCTION_PET_AT = System.Convert.ToInt32 (obj [22]);
			FUNCTION_PET_FALLOW = System.Convert.ToInt32 (obj [23]);
			APPLY_TIME = System.Convert.ToInt32 (obj [24]);
			SIZE_X = System.Convert.ToInt32 (obj [25]);
			SIZE_Y = System.Convert.ToInt32 (obj [26]);
			RESOURCE = System.Convert.ToString (obj [27]);
			EFF_RESOURCE = System.Convert.ToString (obj [28]);
			EFF_ITEMGET_RESOURCE = System.Convert.ToString (obj [29]);
		}
		/// <summary>
		/// Names only the value 2. TYPE is a plain int, so comparing it with this enum needs a cast
		/// such as (int)sItemType.IT_CONSUMABLE.
		/// </summary>
		public enum sItemType { IT_CONSUMABLE = 2 };
		// ITEM_Excel
		public readonly int ID;
		public readonly int TYPE;
		public readonly string NAME_KR;
		public readonly int DEFAULT;
		public readonly int BUY_STARCOIN;
		public readonly int BUY_GOLD;
		public readonly int SELL_GOLD;
		public readonly int FUNCTION_GOLD;
		public readonly int FUNCTION_HP;
		public readonly int FUNCTION_LEVEL;
		public readonly int FUNCTION_TRANS;
		public readonly int FUNCTION_STOP;
		public readonly int FUNCTION_ALLKILL;
		public readonly int FUNCTION_SHIELD;
		public readonly int FUNCTION_MAGNET;
		public readonly int FUNCTION_INVINCIBLE;
		public readonly int FUNCTION_WITCH_NEW;
		public readonly int FUNCTION_MAX_HP;
		public readonly int FUNCTION_MAX_LEVEL;
		public readonly int FUNCTION_PET_OPEN;
		public readonly int FUNCTION_PET_OPENSUPER;
		public readonly int FUNCTION_PET_USE;
		public readonly int FUNCTION_PET_AT;
		public readonly int FUNCTION_PET_FALLOW;
		public readonly int APPLY_TIME;
		public readonly int SIZE_X;
		public readonly int SIZE_Y;
		public readonly string RESOURCE;
		public readonly string EFF_RESOURCE;
		public readonly string EFF_ITEMGET_RESOURCE;
	};

	/// <summary>
	/// Keeps its list columns as raw strings; DropItemInfo splits them on semicolons into parallel
	/// int arrays.
	/// </summary>
	[System.Serializable]
	public class ITEM_GROUP
	{
		public ITEM_GROUP (params object[] obj)
		{
			ID = System.Convert.ToInt32 (obj [0]);
			// Convert.ToString turns a null cell into an empty string, and DropItemInfo then
			// throws FormatException when it parses that empty piece.
			ITEM = System.Convert.ToString (obj [1]);
			AMOUNT = System.Convert.ToString (obj [2]);
			RATE = System.Convert.ToString (obj [3]);
		}
		public readonly int ID;
		public readonly string ITEM;
		public readonly string AMOUNT;
		public readonly string RATE;
	};

	/// <summary>
	/// Not marked Serializable, unlike the row types; it holds a parsed view of one ITEM_GROUP row.
	/// </summary>
	public class DropItemInfo
	{
		/// <summary>
		/// Splits ITEM, AMOUNT and RATE on ';' and parses each piece. Example: ITEM "101;102",
		/// AMOUNT "1;5", RATE "70;30" gives ITEMs {101,102}, AMOUNTs {1,5}, RATEs {70,30}. A null
		/// ig throws NullReferenceException on the first access.
		/// </summary>
		public DropItemInfo (ITEM_GROUP ig)
		{
			ID = ig.ID;
			// Only the semicolon splits; "101,102" stays one piece and int.Parse throws
			// FormatException on it.
			char[] delimiterChars = { ';' };
			string[] astrItems = ig.ITEM.Split (delimiterChars);
			ITEMs = new int[astrItems.Length];
			int i = 0;
			foreach (string str in astrItems) {
				// int.Parse accepts surrounding spaces, so "101; 102" works, but a trailing ';'
				// leaves an empty last piece, as in "101;" giving {"101",""}, and that piece
				// throws FormatException.
				ITEMs [i++] = int.Parse (str);
			}
      
			// Each array is sized by its own piece count, so index i lines up across ITEMs,
			// AMOUNTs and RATEs only when all three strings hold the same number of entries.
			string[] astrAmount = ig.AMOUNT.Split (delimiterChars);
			AMOUNTs = new int[astrAmount.Length];
			int k = 0;
			foreach (string str in astrAmount) {
				AMOUNTs [k++] = int.Parse (str);
			}

			string[] astrRate = ig.RATE.Split (delimiterChars);
			RATEs = new int[astrRate.Length];
			int j = 0;
			foreach (string str in astrRate) {
				RATEs [j++] = int.Parse (str);
			}
		}
		/// <summary>
		/// Copied straight from the group row, so it matches ITEM_GROUP.ID.
		/// </summary>
		public readonly int ID;
		public readonly int[] ITEMs;
		public readonly int[] AMOUNTs;
		public readonly int[] RATEs;
	}
    
    
    /// <summary>
    /// Five columns giving a Korean and an English name and description for one ID.
    /// </summary>
    [System.Serializable]
    public class STRING_TABLE {
        public STRING_TABLE (params object[] obj)
        {
            ID = System.Convert.ToInt32 (obj [0]);	
            NAME_KR = System.Convert.ToString (obj [1]);
            DESC_KR = System.Convert.ToString (obj [2]);
            NAME_EN = System.Convert.ToString (obj [3]);
            DESC_EN = System.Convert.ToString (obj [4]);
        }
        public readonly int ID;       //id
        public readonly string NAME_KR;      
        public readonly string DESC_KR;
        public readonly string NAME_EN;    
        public readonly string DESC_EN;        
    };
    
    /// <summary>
    /// Six int columns; as a struct its default has every field zero.
    /// </summary>
    [System.Serializable]
    public struct REWARD_ITEM
    {
        public REWARD_ITEM(params object[] obj)
        {
            ID = System.Convert.ToInt32(obj[0]);
            CONDITION_INVITE = System.Convert.ToInt32(obj[1]);
            REWARD_ITEM_ID = System.Convert.ToInt32(obj[2]);
            ITEM_AMOUNT= System.Convert.ToInt32(obj[3]);
            GOLD = System.Convert.ToInt32(obj[4]);
            STARCOIN = System.Convert.ToInt32(obj[5]);
        }
        public readonly int ID;       //id
        public readonly int CONDITION_INVITE;
        public readonly int REWARD_ITEM_ID;
        public readonly int ITEM_AMOUNT;
        public readonly int GOLD;
        public readonly int STARCOIN;
    };
	
	/// <summary>
	/// Fifteen columns: four MATERIAL and COUNT pairs stored as separate fields, then RATE and COST
	/// as ints and RESOURCE and ATHERLIST as strings.
	/// </summary>
	[System.Serializable]
	public class COMPOSE
	{
	    public COMPOSE(params object[] obj)
	    {
	        ID = System.Convert.ToInt32(obj[0]);	
            ITEM_RESULT = System.Convert.ToInt32(obj[1]);
            NAME_KR = System.Convert.ToString(obj[2]);
            MATERIAL01 = System.Convert.ToInt32(obj[3]);
            COUNT01 = System.Convert.ToInt32(obj[4]);
            MATERIAL02 = System.Convert.ToInt32(obj[5]);
            COUNT02 = System.Convert.ToInt32(obj[6]);
            MATERIAL03 = System.Convert.ToInt32(obj[7]);
            COUNT03 = System.Convert.ToInt32(obj[8]);
            MATERIAL04 = System.Convert.ToInt32(obj[9]);
            COUNT04 = System.Convert.ToInt32(obj[10]);
            RATE = System.Convert.ToInt32(obj[11]);
            COST = System.Convert.ToInt32(obj[12]);
            RESOURCE = System.Convert.ToString(obj[13]);
            // Read as a raw string with no splitting here; any list structure inside it must be
            // parsed by its consumer.
            ATHERLIST = System.Convert.ToString(obj[14]);
	    }
		
		public readonly int ID;
		public readonly int ITEM_RESULT;
		public readonly string NAME_KR;
		public readonly int MATERIAL01;
        public readonly int COUNT01;
        public readonly int MATERIAL02;
        public readonly int COUNT02;
        public readonly int MATERIAL03;
        public readonly int COUNT03;
        public readonly int MATERIAL04;
        public readonly int COUNT04;
        public readonly int RATE;
		public readonly int COST;
		public readonly string RESOURCE;
		public readonly string ATHERLIST;
	};
};

/// <summary>
/// Declared outside the Table namespace; unlike the row types its fields are public and writable,
/// so a holder can change them after construction.
/// </summary>
public class GameItem
{
	/// <summary>
	/// Sets only the ID and amount; sItem keeps default(ITEM_SHOP), meaning zero ints and null
	/// strings, until a caller assigns it.
	/// </summary>
	public GameItem(int ID, int ItemAmount)
	{
		m_UID = ID;
		m_ItemAmount = ItemAmount;
	}
	public int m_UID;               // ID
	public int m_ItemAmount;        // 개수
	/// <summary>
	/// A struct field, so assigning it copies the ITEM_SHOP value, and later changes to the source
	/// do not show here.
	/// </summary>
	public Table.ITEM_SHOP sItem;
};
