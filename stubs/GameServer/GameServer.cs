// Stand-in for the game's server (the host game-server.example): an in-process server that the
// start registers with the WWW stand-in. It reads the "request" form field and answers each path
// in the shape the game reads: login and logout (status codes), saved progress per social id and
// per device, a gift handed out once per player, Tapjoy rewards, and the analytics events,
// exceptions and logs it records. An unknown path answers with the game's error shape.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GameServer
{
	public const string Host = "game-server.example";
	private const int Ok = 200, SocialIdNotFound = 1001, OtherDevice = 1003, ChooseProgress = 1005;

	/// <summary>The progress saved for a player: "social:&lt;id&gt;" or "device:&lt;id&gt;".</summary>
	public readonly Dictionary<string, string> Progress = new Dictionary<string, string>();
	/// <summary>The device each signed-in social id plays on.</summary>
	public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
	/// <summary>Diamonds of Tapjoy offers waiting for a player, by Tapjoy user (device) id.</summary>
	public readonly Dictionary<string, int> TapjoyRewards = new Dictionary<string, int>();
	public readonly List<string> Events = new List<string>();
	public readonly List<JObject> Exceptions = new List<JObject>();
	public readonly List<string> Logs = new List<string>();
	private readonly HashSet<string> _giftsGiven = new HashSet<string>();

	/// <summary>Diamonds every player gets once as a gift.</summary>
	public int WelcomeGift = 10;

	public static GameServer Current { get; private set; }

	/// <summary>A new server, answering for its host from now on.</summary>
	public static GameServer Start()
	{
		Current = new GameServer();
		WWW.RegisterHost(Host, Current.Handle);
		return Current;
	}

	public string Handle(string url, WWWForm form)
	{
		var path = new Uri(url).AbsolutePath.Trim('/');
		string json;
		var request = form.fields.TryGetValue("request", out json) ? JObject.Parse(json) : new JObject();
		var social = (string)request["social_id"] ?? "";
		var device = (string)request["device_id"] ?? "";
		var player = social.Length > 0 ? "social:" + social : "device:" + device;
		Debug.Log("Game server: " + path + " for " + player);
		switch (path)
		{
			case "game/user/login1": return Login(social, device, (int?)request["use_progress"] ?? 0);
			case "game/user/logout":
				Sessions.Remove(social);
				return Answer(Ok, "logged out", Saved("device:" + device));
			case "game/user/getprogress1":
				return JsonConvert.SerializeObject(new { progress = new { progress = Saved(player) ?? "", is_tap_joy_reward = false }, is_tap_joy_reward = Pending(device) > 0 });
			case "game/user/saveprogress1":
				var progress = (string)request.SelectToken("progress.progress") ?? "";
				Progress[player] = progress;
				Progress["device:" + device] = progress;
				return JsonConvert.SerializeObject(new { status = Ok });
			case "game/user/getgifts":
				var gifts = _giftsGiven.Add(player) && WelcomeGift > 0 ? new[] { new { diamonds = WelcomeGift } } : new object[0];
				return JsonConvert.SerializeObject(new { gifts });
			case "game/user/gettapjoyreward":
				var count = Pending(device);
				TapjoyRewards.Remove(device);
				return JsonConvert.SerializeObject(new { rewards = count > 0 ? new[] { new { Count = count.ToString() } } : new object[0] });
			case "analytic/event/send":
				Events.Add((string)request["data"] ?? "");
				return JsonConvert.SerializeObject(new { status = Ok });
			case "analytic/event/addexception":
				Exceptions.Add(new JObject { ["data"] = request["data"], ["IsException"] = (string)request["IsException"],
					["progress"] = request["progress"] == null ? null : request["progress"].ToString(Formatting.None),
					["DateEvent"] = DateTime.Now.ToString(), ["player"] = player });
				return JsonConvert.SerializeObject(new { status = Ok });
			case "analytic/event/sendlog":
				Logs.Add((string)request["data"] ?? "");
				return JsonConvert.SerializeObject(new { status = Ok });
			case "analytic/event/getexceptions":
				int records;
				int.TryParse((string)request["countrecords"], out records);
				return new JArray(Exceptions.Where(e => (string)e["player"] == player).Reverse().Take(records)
					.Select(e => new JObject(e.Properties().Where(p => p.Name != "player")))).ToString();
			default:
				return JsonConvert.SerializeObject(new { Error = "Unknown request " + path, Status = 404 });
		}
	}

	/// <summary>Tapjoy's server reports that a user earned diamonds with an offer.</summary>
	public void AddTapjoyReward(string tapjoyUserId, int diamonds)
	{
		TapjoyRewards[tapjoyUserId] = Pending(tapjoyUserId) + diamonds;
	}

	private int Pending(string device)
	{
		int count;
		return TapjoyRewards.TryGetValue(device, out count) ? count : 0;
	}

	private string Saved(string player)
	{
		string progress;
		return Progress.TryGetValue(player, out progress) && !string.IsNullOrEmpty(progress) ? progress : null;
	}

	private string Login(string social, string device, int useProgress)
	{
		if (social.Length == 0)
			return Answer(SocialIdNotFound, "social id not found", null);

		string other;
		if (useProgress == 0 && Sessions.TryGetValue(social, out other) && other != device)
			return Answer(OtherDevice, "login from other device", Saved("social:" + social));

		var remote = Saved("social:" + social);
		var local = Saved("device:" + device);
		if (useProgress == 0 && remote != null && local != null && remote != local)
			return Answer(ChooseProgress, "choose progress", remote);

		// Progress 1 keeps the device's own, any other choice (or no conflict) the account's.
		if (useProgress == 1 && local != null)
			Progress["social:" + social] = local;
		Sessions[social] = device;
		return Answer(Ok, "logged in", Saved("social:" + social) ?? local);
	}

	private static string Answer(int status, string message, string progress)
	{
		return JsonConvert.SerializeObject(new { status, message, time = DateTime.Now.ToString(), progress = new { progress = progress ?? "", is_tap_joy_reward = false } });
	}
}
