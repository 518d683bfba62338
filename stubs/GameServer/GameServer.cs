// Stand-in for the game's server and its asset-bundle host: HTTP on loopback only (HttpListener on 127.0.0.1).
// POST /<call> takes form fields (UserID plus the call's parameters) and answers JSON: {"ResultCode":n,
// "ResultReference":"..."} for commands, {"List":[{...}]} for lists (dates "yyyy-MM-dd HH:mm:ss").
// GET /AND_GP/<bundle> or /IOS_AS/<bundle> answers a zip built from the bundle list (bundles.txt).
// Each user's state is kept in memory; prices and amounts come from the game's table file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Web;
using Table;

public partial class GameServer : IDisposable
{
	// Result codes (the client checks 0, 2002, 2004, 2006 and RC_AUTH_USER_TRANS).
	public const int RC_OK = 0, RC_BAD_REQUEST = 1000, RC_NEED_UPDATE = 2001, RC_VERSION_CURRENT = 2002, RC_ALREADY = 2003,
		RC_REPEATED = 2004, RC_NOT_ENOUGH = 2006, RC_NOT_FOUND = 2007, RC_NOT_ALLOWED = 2008, RC_AUTH_USER_TRANS = 2010;
	// ITEM_SHOP.PAY_TYPE and TARGET_TYPE (as the table's shop sheet has them): 1 star coin (cash), 2 gold. Any other
	// pay type (0) is a store purchase, paid only by a wallet record of its product the client reported (RecordUserWallet,
	// accepted only for an order the store marked paid: MarkPaid).
	public const int TYPE_CASH = 1, TYPE_GOLD = 2;

	// Settings; read when a user is made or a call is answered.
	public string CurrentVersion = "1.0.0";
	public int StartGold = 1000, StartCash = 10, ReviewRewardCash = 10, MaxWitchLevel = 30, StagesPerLevel = 6;
	/// <summary>Pieces every new user starts with: item id to count.</summary>
	public Dictionary<int, int> StartItems = new Dictionary<int, int>();
	/// <summary>Table file (default: Resources/BinaryData/Table.bytes of the engine stand-in) and bundle list
	/// (default: bundles.txt beside this assembly); both are read by Start.</summary>
	public string TablePath, BundleListPath;
	public int Port { get; private set; }
	/// <summary>A test's own hook: given the call's name, an answer in place of the stand-in's own (null: the stand-in
	/// answers); a throw fails the call with HTTP 500, as a lost connection or a broken server shows to the client.</summary>
	public Func<string, object> Answer;

	static readonly JsonSerializerOptions sJson = new JsonSerializerOptions { IncludeFields = true, Converters = { new DateConverter() } };
	readonly object mLock = new object();
	HttpListener mListener;
	List<string[]> mBundles = new List<string[]>();

	public GameServer(string tablePath = null, string bundleListPath = null)
	{
		TablePath = tablePath ?? Path.Combine(UnityEngine.Engine.ResourcesPath ?? "Resources", "BinaryData", "Table.bytes");
		BundleListPath = bundleListPath ?? Path.Combine(AppContext.BaseDirectory, "bundles.txt");
	}

	/// <summary>Listens on http://127.0.0.1:port/; port 0 picks a free one (see Port).</summary>
	public void Start(int port = 0)
	{
		LoadTables(File.ReadAllBytes(TablePath));
		mBundles = File.ReadAllLines(BundleListPath).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
			.Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToList();
		for (int tries = 0; mListener == null; tries++)
		{
			int p = port != 0 ? port : FreePort();
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
			try { listener.Start(); }
			catch (HttpListenerException) when (port == 0 && tries < 5) { listener.Close(); continue; }
			mListener = listener;
			Port = p;
		}
		new Thread(Loop) { IsBackground = true, Name = "GameServer" }.Start(mListener);
	}

	public void Stop()
	{
		if (mListener == null) return;
		mListener.Close();
		mListener = null;
	}

	public void Dispose() { Stop(); }

	static int FreePort()
	{
		var t = new TcpListener(IPAddress.Loopback, 0);
		t.Start();
		int p = ((IPEndPoint)t.LocalEndpoint).Port;
		t.Stop();
		return p;
	}

	void Loop(object state)
	{
		var listener = (HttpListener)state;
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); } catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
		}
	}

	void Serve(HttpListenerContext ctx)
	{
		byte[] body = null;
		string type = "application/json";
		try
		{
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).Trim('/');
			if (ctx.Request.HttpMethod == "GET" && (path.StartsWith("AND_GP/") || path.StartsWith("IOS_AS/")))
			{
				body = Bundle(path.Substring(7));
				type = "application/zip";
			}
			else if (ctx.Request.HttpMethod == "POST")
			{
				string form;
				using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) form = r.ReadToEnd();
				lock (mLock)
				{
					object answer = (Answer != null ? Answer(path) : null) ?? Call(path, HttpUtility.ParseQueryString(form));
					if (answer != null) body = JsonSerializer.SerializeToUtf8Bytes(answer, sJson);
				}
			}
			if (body == null) ctx.Response.StatusCode = 404;
		}
		catch (Exception e)
		{
			ctx.Response.StatusCode = 500;
			body = Encoding.UTF8.GetBytes(e.Message);
			type = "text/plain";
		}
		try
		{
			ctx.Response.ContentType = type;
			if (body != null) ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
		catch (Exception) { }
	}

	/// <summary>A list line is "name version entry...". An entry "file.ext=a,b" has the lines a and b as its
	/// content (a .prefab's "childPath|TypeName" lines); "file.ext=@table" carries the table file.</summary>
	byte[] Bundle(string name)
	{
		string[] line = mBundles.FirstOrDefault(b => b[0] == name);
		if (line == null) return null;
		var ms = new MemoryStream();
		using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			foreach (string entry in line.Skip(2))
			{
				int eq = entry.IndexOf('=');
				string content = eq < 0 ? "" : entry.Substring(eq + 1);
				byte[] data = content == "@table" ? File.ReadAllBytes(TablePath) : Encoding.UTF8.GetBytes(content.Replace(',', '\n'));
				using (var s = zip.CreateEntry(eq < 0 ? entry : entry.Substring(0, eq)).Open()) s.Write(data, 0, data.Length);
			}
		return ms.ToArray();
	}

	class DateConverter : JsonConverter<DateTime>
	{
		public override DateTime Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) { throw new NotSupportedException(); }
		public override void Write(Utf8JsonWriter w, DateTime v, JsonSerializerOptions o)
		{
			w.WriteStringValue(v.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
		}
	}

	// ...tables...
	CHARACTER[] mCharacter;
	EXP_LEVEL[] mExp;
	CHARACTER_LEVEL[] mCharLevel;
	CHARACTER_HP[] mCharHP;
	STAGE[] mStage;
	ITEM_SHOP[] mShop;
	ITEM[] mItem;
	PET[] mPet;
	COMPOSE[] mCompose;
	REWARD_ITEM[] mReward;
	int mMaxStage;

	void LoadTables(byte[] bytes)
	{
		MISSION[] mission = null; MONSTER[] monster = null; MON_CREATE[] monCreate = null; MON_ACTION[] monAction = null;
		BOSS_CREATE[] bossCreate = null; BONUS_CREATE[] bonusCreate = null; STAGE_BONUS[] stageBonus = null; BOSS[] boss = null;
		BOSS_ACTION[] bossAction = null; SHOOT[] shoot = null; ITEM_GROUP[] itemGroup = null; STRING_TABLE[] strings = null;
		if (!new Loader().LoadBinaryFile(bytes, ref mCharacter, ref mission, ref mExp, ref mCharLevel, ref mCharHP, ref monster,
				ref mStage, ref monCreate, ref monAction, ref bossCreate, ref bonusCreate, ref stageBonus, ref boss, ref bossAction,
				ref shoot, ref mShop, ref mItem, ref mPet, ref itemGroup, ref strings, ref mCompose, ref mReward))
			throw new InvalidDataException("The table file cannot be read: " + TablePath);
		mMaxStage = mStage.Length > 0 ? mStage.Max(s => s.STAGEID) : 1;
	}

	/// <summary>The row with the id, else null (an unknown id is answered RC_NOT_FOUND).</summary>
	static T Row<T>(T[] rows, Func<T, bool> match) where T : class
	{
		return rows.FirstOrDefault(match);
	}
	ITEM ItemRow(int id) { return Row(mItem, r => r.ID == id); }
	PET PetRow(int id) { return Row(mPet, r => r.ID == id); }
}
