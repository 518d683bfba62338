// Table maker: reads one tab-separated sheet per table from tools/TableMaker/sheets (a header line of column names, then
// rows whose cells are in the order the row constructor reads them), builds each row with the table's own constructor
// and writes the 22 arrays with BinaryFormatter, in the order Table.Loader reads them, to Resources/BinaryData/Table.bytes.
// Run from the repository: dotnet run --project tools/TableMaker
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Table;

static class Program
{
	static string sSheetDir;

	// Cells stay strings: the constructors convert them (Convert.ToInt32 / Convert.ToString). Missing trailing cells are empty.
	static T[] Rows<T>(string table, Func<object[], T> make)
	{
		string[] lines = File.ReadAllLines(Path.Combine(sSheetDir, table + ".tsv"));
		int columns = lines[0].Split('\t').Length;
		return lines.Skip(1).Select((line, i) => (line, no: i + 2)).Where(l => l.line.Trim().Length > 0).Select(l =>
		{
			string[] cells = l.line.Split('\t');
			if (cells.Length > columns) throw new InvalidDataException(table + ".tsv line " + l.no + ": more cells than columns");
			try { return make(cells.Concat(Enumerable.Repeat(string.Empty, columns - cells.Length)).ToArray<object>()); }
			catch (Exception e) { throw new InvalidDataException(table + ".tsv line " + l.no + ": " + e.Message, e); }
		}).ToArray();
	}

	static int Main()
	{
		string root = Directory.GetCurrentDirectory();
		while (root != null && !Directory.Exists(Path.Combine(root, "tools", "TableMaker", "sheets")))
			root = Path.GetDirectoryName(root);
		if (root == null) { Console.Error.WriteLine("run from the repository (tools/TableMaker/sheets not found)"); return 1; }
		sSheetDir = Path.Combine(root, "tools", "TableMaker", "sheets");

		object[] tables =
		{
			Rows("CHARACTER", o => new CHARACTER(o)), Rows("MISSION", o => new MISSION(o)), Rows("EXP", o => new EXP_LEVEL(o)),
			Rows("CHARACTER_LEVEL", o => new CHARACTER_LEVEL(o)), Rows("CHARACTER_HP", o => new CHARACTER_HP(o)),
			Rows("MONSTER", o => new MONSTER(o)), Rows("STAGE", o => new STAGE(o)), Rows("MON_CREATE", o => new MON_CREATE(o)),
			Rows("MON_ACTION", o => new MON_ACTION(o)), Rows("BOSS_CREATE", o => new BOSS_CREATE(o)),
			Rows("BONUS_CREATE", o => new BONUS_CREATE(o)), Rows("STAGE_BONUS", o => new STAGE_BONUS(o)),
			Rows("BOSS", o => new BOSS(o)), Rows("BOSS_ACTION", o => new BOSS_ACTION(o)), Rows("SHOOT", o => new SHOOT(o)),
			Rows("ITEM_SHOP", o => new ITEM_SHOP(o)), Rows("ITEM", o => new ITEM(o)), Rows("PET", o => new PET(o)),
			Rows("ITEM_GROUP", o => new ITEM_GROUP(o)), Rows("STRING_TABLE", o => new STRING_TABLE(o)),
			Rows("COMPOSE", o => new COMPOSE(o)), Rows("REWARD_ITEM", o => new REWARD_ITEM(o)),
		};

		string outPath = Path.Combine(root, "Resources", "BinaryData", "Table.bytes");
		Directory.CreateDirectory(Path.GetDirectoryName(outPath));
		BinaryFormatter formatter = new BinaryFormatter();
		using (FileStream fs = File.Create(outPath))
		{
			foreach (object table in tables) formatter.Serialize(fs, table);
		}
		Console.WriteLine(outPath + ": " + string.Join(", ", tables.Select(t => ((Array)t).Length)) + " rows");
		return 0;
	}
}
