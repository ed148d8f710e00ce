using System;
using System.Collections.Generic;

/// <summary>
/// What the game server told the client: the friends playing (with their level scores) and the
/// player's messages. The sign-in sequence fills it in three steps (start, friends, unlocks) and
/// reports each finished step through onStartInitializeSuccess.
/// </summary>
public static class ServerData
{
	public static List<ServerEntity> serverEntities = new List<ServerEntity>();

	public static List<MessageEntity> messageEntities = new List<MessageEntity>();

	public static event Action<int> onStartInitializeSuccess;

	/// <summary>
	/// Applies the session and balance of a start reply; as a SaveBalance callback it applies the
	/// new balance.
	/// </summary>
	public static void StartGame(JSONObject obj)
	{
		if (obj.HasField("sid"))
		{
			Main.user.lastLoginId = obj["sid"].str;
		}
		if (obj.HasField("coins"))
		{
			Main.user.ruby = (int)obj["coins"].n;
		}
	}

	/// <summary>
	/// Keeps the messages of the start reply (step 1).
	/// </summary>
	public static void AddNotified(JSONObject obj)
	{
		messageEntities.Clear();
		if (obj.HasField("messages"))
		{
			foreach (JSONObject item in obj["messages"].list)
			{
				MessageEntity entity = new MessageEntity();
				entity.id = (int)item["id"].n;
				entity.sid = item["sid"].str;
				entity.item = (int)item["item"].n;
				entity.type = (int)item["type"].n;
				entity.text = item["text"].str;
				entity.value = (int)item["value"].n;
				messageEntities.Add(entity);
			}
		}
		Main.user.messages = messageEntities.Count;
		Done(1);
	}

	/// <summary>
	/// Keeps the friends of a GetFriends reply (step 2).
	/// </summary>
	public static void AddFriends(JSONObject obj)
	{
		serverEntities.Clear();
		if (obj.HasField("friends"))
		{
			foreach (JSONObject item in obj["friends"].list)
			{
				ServerEntity entity = new ServerEntity();
				entity.sid = item["sid"].str;
				foreach (JSONObject score in item["levels"].list)
				{
					ServerEntity.Level level = new ServerEntity.Level();
					level.scores = (long)score.n;
					entity.levelsHistory.Add(level);
				}
				entity.sended.life = item["sended_life"].b;
				serverEntities.Add(entity);
			}
		}
		Done(2);
	}

	/// <summary>
	/// Counts the friends who answered the unlock request towards the locked episode (step 3).
	/// </summary>
	public static void AddUnlockUsers(JSONObject obj)
	{
		if (obj.HasField("list"))
		{
			foreach (JSONObject sid in obj["list"].list)
			{
				Map.Instance.AddUnlock(sid.str);
			}
		}
		Done(3);
	}

	/// <summary>
	/// Friends who have finished the level (their scores hold an entry for it).
	/// </summary>
	public static List<ServerEntity> GetEntitiesByLevelOver(int level)
	{
		List<ServerEntity> list = new List<ServerEntity>();
		foreach (ServerEntity entity in serverEntities)
		{
			if (entity.levelsHistory.Count >= level)
			{
				list.Add(entity);
			}
		}
		return list;
	}

	public static ServerEntity GetEntityById(string id)
	{
		foreach (ServerEntity entity in serverEntities)
		{
			if (entity.sid == id)
			{
				return entity;
			}
		}
		return null;
	}

	/// <summary>
	/// A friend who has finished exactly this many levels, or null.
	/// </summary>
	public static ServerEntity GetEntityByLevel(int level)
	{
		foreach (ServerEntity entity in serverEntities)
		{
			if (entity.levelsHistory.Count == level)
			{
				return entity;
			}
		}
		return null;
	}

	/// <summary>
	/// Callback for calls whose reply needs nothing done.
	/// </summary>
	public static void test(JSONObject obj)
	{
	}

	private static void Done(int step)
	{
		if (onStartInitializeSuccess != null)
		{
			onStartInitializeSuccess(step);
		}
	}
}
