/// <summary>
/// Enums shared by several scripts.
/// </summary>
public enum eMsgBoxType { OK, YES_NO }

public enum eWSDirection { WSD_TORIGHT, WSD_TOLEFT, WSD_TOUP, WSD_TODOWN }

// What a finished WSTweenInstantTimer does with itself.
public enum FinishProc { None, DestroyComponent }

namespace DownloadHelpers
{
	// Values are MONSTER.TYPE.
	public enum eR2MobMovePatternType { AIR = 0, GROUND = 1 }
	// Values are MON_CREATE.START: the screen edge a monster enters from.
	public enum eR2MobMoveSpawnPosition { STOC_RIGHT = 0, STOC_TOP = 1, STOC_BOTTOM = 2, STOC_LEFT = 3 }
}

// Named only by a using directive (Table/Loader.cs); the tables live in Table.
namespace CharacterDB { }
