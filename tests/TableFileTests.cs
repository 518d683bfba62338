/*
 * Loads the table file shipped under BinaryData/Table through Loader and checks for Success and a
 * few known rows. These are a character with ID 1, a shop entry with buy code gold01, and string
 * 96 with distinct, non-empty Korean and English text. The assembly attribute turns off xUnit's
 * parallel running for every test class, since all of them share UserData.Instance, PlayerPrefs
 * and Engine flags.
 */
using Table;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableFileTests
{
	[Fact]
	public void ShippedTableFileReadsBackThroughTheLoader()
	{
		CHARACTER[] ch = null; MISSION[] mi = null; EXP_LEVEL[] ex = null; CHARACTER_LEVEL[] cl = null; CHARACTER_HP[] chp = null;
		MONSTER[] mo = null; STAGE[] st = null; MON_CREATE[] mc = null; MON_ACTION[] ma = null; BOSS_CREATE[] bc = null;
		BONUS_CREATE[] bo = null; STAGE_BONUS[] sb = null; BOSS[] bs = null; BOSS_ACTION[] ba = null; SHOOT[] sh = null;
		ITEM_SHOP[] shop = null; ITEM[] it = null; PET[] pe = null; ITEM_GROUP[] ig = null; STRING_TABLE[] str = null;
		COMPOSE[] co = null; REWARD_ITEM[] re = null;

		// LoadBinaryFile fills each array through its ref parameter and returns a status string
		// that must read Success.
		string result = new Loader().LoadBinaryFile("BinaryData/Table", ref ch, ref mi, ref ex, ref cl, ref chp, ref mo, ref st,
			ref mc, ref ma, ref bc, ref bo, ref sb, ref bs, ref ba, ref sh, ref shop, ref it, ref pe, ref ig, ref str, ref co, ref re);

		Assert.Equal("Success", result);
		Assert.Contains(ch, c => c.ID == 1);
		Assert.Contains(shop, s => s.BUY_CODE == "gold01");
		STRING_TABLE quit = System.Array.Find(str, s => s.ID == 96);
		Assert.False(string.IsNullOrEmpty(quit.DESC_KR));
		Assert.False(string.IsNullOrEmpty(quit.DESC_EN));
		Assert.NotEqual(quit.DESC_KR, quit.DESC_EN);
	}
}
