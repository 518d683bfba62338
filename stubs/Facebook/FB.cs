// Stand-in for the Facebook SDK (a sign-in service, not rebuilt). It signs in the identity a setting names and
// builds Graph-like answers only from that setting: WS_FB_USER = "id|name|email" (the player) and
// WS_FB_FRIENDS = "id|name|installed;..." (the friend list). Callbacks arrive at the next frame, like the SDK's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public FBResult(string text, string error = null, Texture2D texture = null) { Text = text; Error = error; Texture = texture; }
	public string Error { get; private set; }
	public string Text { get; private set; }
	public Texture2D Texture { get; private set; }
}

public static class FB
{
	/// <summary>The identity Login signs in: "id|name|email" (null or empty: login fails).</summary>
	public static string User { get; set; } = Environment.GetEnvironmentVariable("WS_FB_USER");
	/// <summary>The friend list: "id|name|installed;..." with installed true/false.</summary>
	public static string Friends { get; set; } = Environment.GetEnvironmentVariable("WS_FB_FRIENDS");

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";
	public static string AccessToken { get; private set; } = "";

	static int sRequestCount;
	static readonly JsonSerializerOptions sJson = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	static string[] Fields(string entry) { return (entry ?? "").Split('|').Select(s => s.Trim()).ToArray(); }
	static string Part(string[] f, int i) { return i < f.Length ? f[i] : ""; }
	static string[] Me { get { return Fields(User); } }
	static IEnumerable<string[]> FriendList
	{
		get { return (Friends ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(Fields); }
	}

	static void Deliver(string what, FBResult result, Facebook.FacebookDelegate cb)
	{
		Debug.Log("FB: " + what + " -> " + (result.Error != null ? "error " + result.Error : result.Texture != null ? "picture " + result.Texture.name : result.Text));
		if (cb != null) Engine.Post(() => cb(result));
	}

	static FBResult Fail(string error) { return new FBResult("", error); }

	/// <summary>
	/// Signs in at once as the User setting's id, with no login dialog as the Facebook SDK shows,
	/// and scope is only logged, never granted or checked.
	/// </summary>
	public static void Login(string scope, Facebook.FacebookDelegate cb)
	{
		string id = Part(Me, 0);
		if (id.Length == 0) { Deliver("Login(" + scope + ")", Fail("no identity set"), cb); return; }
		string token = "token-" + id;
		FBResult result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "user_id", id }, { "access_token", token } }, sJson));
		Debug.Log("FB: Login(" + scope + ") as " + id + " (" + Part(Me, 1) + ")");
		// The session starts when the answer arrives, as the SDK's does.
		Engine.Post(() =>
		{
			IsLoggedIn = true; UserId = id; AccessToken = token;
			if (cb != null) cb(result);
		});
	}

	public static void Logout()
	{
		Debug.Log("FB: Logout " + UserId);
		IsLoggedIn = false; UserId = ""; AccessToken = "";
	}

	/// <summary>
	/// Unlike the SDK, which sends POST and DELETE requests with their form data to the Graph API,
	/// method and formData are ignored here and every query is answered as a read.
	/// </summary>
	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate cb = null, Dictionary<string, string> formData = null)
	{
		Deliver("API " + method + " " + query, Answer(query ?? ""), cb);
	}

	static FBResult Answer(string query)
	{
		if (!IsLoggedIn) return Fail("not logged in");
		int q = query.IndexOf('?');
		string[] path = (q < 0 ? query : query.Substring(0, q)).Split('/', StringSplitOptions.RemoveEmptyEntries);
		string[] fields = q < 0 ? new string[0] : query.Substring(q + 1).Split('&')
			.Where(p => p.StartsWith("fields=")).SelectMany(p => p.Substring(7).Split(',')).Select(s => s.Trim()).ToArray();
		if (path.Length == 0 || path.Length > 2) return Fail("unsupported query");

		string id = path[0] == "me" ? UserId : path[0];
		string[] who = id == UserId ? Me : FriendList.FirstOrDefault(f => Part(f, 0) == id);
		if (who == null) return Fail("unknown id");

		if (path.Length == 2 && path[1] == "picture") return new FBResult("", null, new Texture2D { name = id });
		if (path.Length == 2 && path[1] == "friends" && id == UserId)
		{
			var data = FriendList.Select(f => new Dictionary<string, object> { { "id", Part(f, 0) }, { "name", Part(f, 1) }, { "installed", Part(f, 2) == "true" } }).ToList();
			return new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "data", data } }, sJson));
		}
		if (path.Length == 2) return Fail("unsupported query");

		var node = new Dictionary<string, object> { { "id", id } };
		if (fields.Length == 0 || fields.Contains("name")) node["name"] = Part(who, 1);
		if (fields.Contains("email") && id == UserId && Part(who, 2).Length > 0) node["email"] = Part(who, 2);
		return new FBResult(JsonSerializer.Serialize(node, sJson));
	}

	/// <summary>
	/// Answers at once with the given to list and a running request number instead of opening the
	/// SDK's request dialog; filters, excludeIds, maxRecipients and data are ignored.
	/// </summary>
	public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null, int? maxRecipients = null,
		string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		string what = "AppRequest \"" + title + "\" \"" + message + "\"";
		if (!IsLoggedIn) { Deliver(what, Fail("not logged in"), callback); return; }
		var answer = new Dictionary<string, object> { { "request", (++sRequestCount).ToString() }, { "to", to ?? new string[0] } };
		Deliver(what, new FBResult(JsonSerializer.Serialize(answer, sJson)), callback);
	}
}
