// Stand-in for the game's own server (the backend that ServerAPI/Http in src/ talk to): not rebuilt.
// A small HTTP listener on loopback answering exactly the POST requests ServerAPI sends (JSON body
// with the player's "sid" and the call's values; JSON reply with "coins", the player's ruby balance).
// It serves the friends' pictures (a blank one at avatars/<id>.bmp) to the sign-in stand-in's
// profile. It keeps the players' ruby balances and level scores, the messages between players (lives sent,
// coins, requests for a life or an unlock), the lives sent each day and the friends who answered an
// unlock request in a state file (StatePath, beside the save), written after each answer, and the
// tracking events in memory. When there is no state file yet, the seed (GameServer/players.json
// beside the program) gives the local player's balance, the sign-in stand-in's friends with their
// progress and a few messages for the local player; the state file has the seed's shape.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public static class GameServer
{
	private class Player
	{
		public string sid;
		public int coins;
		public List<long> levels = new List<long>();
		// Friends who answered this player's request to unlock an episode.
		public List<string> unlockHelpers = new List<string>();
	}

	private class Message
	{
		public int id;
		public string to;
		public string from;
		public int type;
		public int item;
		public int value;
		public string text;
	}

	/// <summary>
	/// Setting: the seed file read by Start when there is no state file.
	/// </summary>
	public static string SeedPath = Path.Combine(AppContext.BaseDirectory, "GameServer", "players.json");

	/// <summary>
	/// Setting: the state file, read by Start when it exists (else the seed is) and written after
	/// each answer.
	/// </summary>
	public static string StatePath = Path.Combine(AppContext.BaseDirectory, "GameServer", "state.json");

	/// <summary>
	/// Every request answered, as "Method {body}", in order.
	/// </summary>
	public static List<string> Requests = new List<string>();

	private static readonly object sync = new object();
	private static HttpListener listener;
	private static string baseUrl;
	private static Dictionary<string, Player> players = new Dictionary<string, Player>();
	private static List<Message> messages = new List<Message>();
	// "from>to>day of year": a life sent that day.
	private static HashSet<string> livesSent = new HashSet<string>();
	private static int nextMessageId;
	private static readonly byte[] picture = BlankPicture();

	/// <summary>
	/// The running server's base URL ("http://127.0.0.1:port/").
	/// </summary>
	public static string Url
	{
		get { return baseUrl; }
	}

	/// <summary>
	/// Starts listening on 127.0.0.1 (a free port when port is 0) with the kept state and returns the
	/// base URL ("http://127.0.0.1:port/"), the value for ServerAPI.ServerUrl. When already running
	/// it returns the running server's URL.
	/// </summary>
	public static string Start(int port = 0)
	{
		lock (sync)
		{
			if (listener != null)
			{
				return baseUrl;
			}
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			baseUrl = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			Load(File.Exists(StatePath) ? StatePath : SeedPath);
			HttpListener running = listener;
			Task.Run(() => Listen(running));
			return baseUrl;
		}
	}

	/// <summary>
	/// What the server keeps for a player: "coins N; levels a,b,...; inbox id:type:from ...".
	/// </summary>
	public static string State(string sid)
	{
		lock (sync)
		{
			Player player;
			if (!players.TryGetValue(sid, out player))
			{
				player = new Player();
			}
			List<string> inbox = new List<string>();
			foreach (Message message in messages)
			{
				if (message.to == sid)
				{
					inbox.Add(message.id + ":" + message.type + ":" + message.from);
				}
			}
			return "coins " + player.coins + "; levels " + string.Join(",", player.levels) + "; inbox " + string.Join(" ", inbox);
		}
	}

	public static void Stop()
	{
		lock (sync)
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
		}
	}

	private static void Load(string path)
	{
		players = new Dictionary<string, Player>();
		messages = new List<Message>();
		livesSent = new HashSet<string>();
		Requests = new List<string>();
		nextMessageId = 1;
		if (!File.Exists(path))
		{
			return;
		}
		JsonNode seed = JsonNode.Parse(File.ReadAllText(path));
		foreach (JsonNode item in seed["players"].AsArray())
		{
			Player player = new Player();
			player.sid = (string)item["sid"];
			player.coins = (int)item["coins"];
			foreach (JsonNode score in item["levels"].AsArray())
			{
				player.levels.Add((long)score);
			}
			foreach (JsonNode helper in item["unlockHelpers"].AsArray())
			{
				player.unlockHelpers.Add((string)helper);
			}
			players[player.sid] = player;
		}
		foreach (JsonNode item in seed["messages"].AsArray())
		{
			AddMessage((string)item["from"], (string)item["to"], (int)item["type"], (int)item["item"], (int)item["value"], (string)item["text"]);
			messages[messages.Count - 1].id = (int)item["id"];
		}
		nextMessageId = (int)seed["nextMessageId"];
		foreach (JsonNode sent in seed["livesSent"].AsArray())
		{
			livesSent.Add((string)sent);
		}
	}

	/// <summary>
	/// Writes the state file in the seed's shape.
	/// </summary>
	private static void Save()
	{
		JsonArray all = new JsonArray();
		foreach (Player player in players.Values)
		{
			JsonObject item = new JsonObject();
			item["sid"] = player.sid;
			item["coins"] = player.coins;
			item["levels"] = new JsonArray(player.levels.ConvertAll(score => (JsonNode)score).ToArray());
			item["unlockHelpers"] = new JsonArray(player.unlockHelpers.ConvertAll(helper => (JsonNode)helper).ToArray());
			all.Add(item);
		}
		JsonArray inbox = new JsonArray();
		foreach (Message message in messages)
		{
			JsonObject item = new JsonObject();
			item["id"] = message.id;
			item["from"] = message.from;
			item["to"] = message.to;
			item["type"] = message.type;
			item["item"] = message.item;
			item["value"] = message.value;
			item["text"] = message.text;
			inbox.Add(item);
		}
		JsonObject state = new JsonObject();
		state["players"] = all;
		state["messages"] = inbox;
		state["nextMessageId"] = nextMessageId;
		state["livesSent"] = new JsonArray(new List<string>(livesSent).ConvertAll(sent => (JsonNode)sent).ToArray());
		File.WriteAllText(StatePath, state.ToJsonString());
	}

	private static async Task Listen(HttpListener running)
	{
		while (running.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await running.GetContextAsync().ConfigureAwait(false);
			}
			catch (Exception)
			{
				return;
			}
			Answer(context);
		}
	}

	private static void Answer(HttpListenerContext context)
	{
		string method = context.Request.Url.AbsolutePath.Trim('/');
		if (method.StartsWith("avatars/"))
		{
			lock (sync)
			{
				Requests.Add(method);
			}
			Reply(context, 200, "image/bmp", picture);
			return;
		}
		string body;
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
		{
			body = reader.ReadToEnd();
		}
		JsonObject reply;
		lock (sync)
		{
			Requests.Add(method + " " + body);
			JsonObject request = body.Length > 0 ? JsonNode.Parse(body) as JsonObject : null;
			reply = request == null ? null : Handle(method, request);
			// A server stopped (by the quit) keeps nothing more.
			if (reply != null && listener != null)
			{
				Save();
			}
		}
		Reply(context, reply == null ? 404 : 200, "application/json", Encoding.UTF8.GetBytes(reply == null ? "{\"error\":\"unknown request\"}" : reply.ToJsonString()));
	}

	private static void Reply(HttpListenerContext context, int status, string type, byte[] bytes)
	{
		context.Response.StatusCode = status;
		context.Response.ContentType = type;
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	/// <summary>
	/// A white 128x128 bitmap (BMP: the file and info headers, then rows of 24-bit pixels).
	/// </summary>
	private static byte[] BlankPicture()
	{
		byte[] bytes = new byte[54 + 128 * 128 * 3];
		using (BinaryWriter writer = new BinaryWriter(new MemoryStream(bytes)))
		{
			writer.Write(Encoding.ASCII.GetBytes("BM"));
			writer.Write(bytes.Length);
			writer.Write(0);
			writer.Write(54);
			writer.Write(40);
			writer.Write(128);
			writer.Write(128);
			writer.Write((short)1);
			writer.Write((short)24);
		}
		for (int i = 54; i < bytes.Length; i++)
		{
			bytes[i] = 255;
		}
		return bytes;
	}

	private static JsonObject Handle(string method, JsonObject request)
	{
		string sid = Text(request, "sid");
		if (method == "Track")
		{
			JsonObject ok = new JsonObject();
			ok["result"] = "ok";
			return ok;
		}

		Player player = GetPlayer(sid, method == "StartGame" ? Number(request, "coins") : 0);
		JsonObject reply = new JsonObject();
		switch (method)
		{
		case "StartGame":
			reply["sid"] = sid;
			JsonArray inbox = new JsonArray();
			foreach (Message message in messages)
			{
				if (message.to == sid)
				{
					JsonObject entry = new JsonObject();
					entry["id"] = message.id;
					entry["sid"] = message.from;
					entry["item"] = message.item;
					entry["type"] = message.type;
					entry["text"] = message.text;
					entry["value"] = message.value;
					inbox.Add(entry);
				}
			}
			reply["messages"] = inbox;
			break;
		case "GetFriends":
			JsonArray friends = new JsonArray();
			foreach (string friendId in Text(request, "sids").Split(','))
			{
				Player friend;
				if (friendId != sid && players.TryGetValue(friendId, out friend))
				{
					JsonObject entry = new JsonObject();
					entry["sid"] = friend.sid;
					JsonArray levels = new JsonArray();
					foreach (long score in friend.levels)
					{
						levels.Add(score);
					}
					entry["levels"] = levels;
					entry["sended_life"] = livesSent.Contains(LifeKey(sid, friend.sid));
					friends.Add(entry);
				}
			}
			reply["friends"] = friends;
			break;
		case "GetUnlock":
			JsonArray helpers = new JsonArray();
			foreach (string helper in player.unlockHelpers)
			{
				helpers.Add(helper);
			}
			reply["list"] = helpers;
			break;
		case "SyncCoin":
			break;
		case "SaveBalance":
			// Delta 0: the device has already paid and sends the balance it is left with.
			int delta = Number(request, "delta");
			player.coins = delta == 0 ? Number(request, "coins") : player.coins + delta;
			break;
		case "SaveLevelProgress":
			string[] scores = Text(request, "levels").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < scores.Length; i++)
			{
				long score = long.Parse(scores[i]);
				if (i < player.levels.Count)
				{
					player.levels[i] = Math.Max(player.levels[i], score);
				}
				else
				{
					player.levels.Add(score);
				}
			}
			break;
		case "BuyItems":
			// The device has already paid; the balance it is left with is kept.
			player.coins = Number(request, "coins");
			break;
		case "SendNotified":
			int type = Number(request, "type");
			int sent = 0;
			JsonObject list = JsonNode.Parse(Text(request, "list")) as JsonObject;
			foreach (JsonNode to in list["list"].AsArray())
			{
				string target = (string)to;
				if (string.IsNullOrEmpty(target) || target == sid)
				{
					continue;
				}
				if (type == 0)
				{
					AddMessage(sid, target, 5, 0, 0, string.Empty);
				}
				else if (type == 1)
				{
					AddMessage(sid, target, 1, 0, 0, string.Empty);
				}
				else if (type == 2)
				{
					SendLife(sid, target);
				}
				sent++;
			}
			reply["sent"] = sent;
			break;
		case "AcceptGift":
			int id = Number(request, "id");
			Message accepted = messages.Find(m => m.id == id && m.to == sid);
			if (accepted != null)
			{
				messages.Remove(accepted);
				if (accepted.type == 5)
				{
					// A request for a life is answered with a life.
					SendLife(sid, accepted.from);
				}
				else if (accepted.type == 1)
				{
					Player asker = GetPlayer(accepted.from, 0);
					if (!asker.unlockHelpers.Contains(sid))
					{
						asker.unlockHelpers.Add(sid);
					}
				}
			}
			break;
		case "UnlockForFriend":
			// The helpers' answers have been used to open the episode.
			player.unlockHelpers.Clear();
			break;
		default:
			return null;
		}
		reply["coins"] = player.coins;
		return reply;
	}

	private static Player GetPlayer(string sid, int startCoins)
	{
		Player player;
		if (!players.TryGetValue(sid, out player))
		{
			player = new Player();
			player.sid = sid;
			player.coins = startCoins;
			players[sid] = player;
		}
		return player;
	}

	private static void SendLife(string from, string to)
	{
		AddMessage(from, to, 2, 0, 1, string.Empty);
		livesSent.Add(LifeKey(from, to));
	}

	private static string LifeKey(string from, string to)
	{
		return from + ">" + to + ">" + DateTime.UtcNow.DayOfYear;
	}

	private static void AddMessage(string from, string to, int type, int item, int value, string text)
	{
		Message message = new Message();
		message.id = nextMessageId++;
		message.from = from;
		message.to = to;
		message.type = type;
		message.item = item;
		message.value = value;
		message.text = text ?? string.Empty;
		messages.Add(message);
	}

	private static string Text(JsonObject request, string name)
	{
		JsonNode value = request[name];
		return value == null ? string.Empty : value.ToString();
	}

	private static int Number(JsonObject request, string name)
	{
		JsonNode value = request[name];
		return value == null ? 0 : (int)value;
	}
}
