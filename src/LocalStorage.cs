/*
 * Persists the player profile held in Main.user, plus each booster's count, as one JSON object
 * under the PlayerPrefs key "save". Save gathers the fields, writing timestamps as strings and
 * lists as JSON arrays, and can shift every character before storing. Load reads the key back and
 * accepts plain or shifted text through DeCrypt. It copies back only the fields that are present,
 * so absent fields keep their in-memory values. When the key does not exist, Load sets first-run
 * defaults instead. A key renamed on only one side is silently skipped on load.
 */
using System;
using System.Linq;
using UnityEngine;

internal class LocalStorage
{
	public static void Save(bool crypto = false)
	{
		AppUser user = Main.user;
		JSONObject jSONObject = new JSONObject();
		jSONObject.AddField("soundSettings", user.SoundSettings);
		jSONObject.AddField("musicSettings", user.MusicSettings);
		jSONObject.AddField("hasActiveSession", user.hasActiveSession);
		jSONObject.AddField("lives", user.lives);
		jSONObject.AddField("coins", user.coins);
		jSONObject.AddField("ruby", user.ruby);
		jSONObject.AddField("pays", user.Pays);
		jSONObject.AddField("date_Install", user.DateInstall.ToString());
		jSONObject.AddField("UnlockLocationTime", user.UnlockLocationTime);
		jSONObject.AddField("dateInstall", user.DayInstall);
		jSONObject.AddField("lastLogin", user.LastLogin);
		jSONObject.AddField("lastEnterGame", user.LastEnterGame);
		jSONObject.AddField("numberDaySendHelp", user.numberDaySendHelp);
		// These times are stored as strings, and Load reads them with int.Parse and no fallback,
		// so they must stay integer text.
		jSONObject.AddField("lastLivesAdd", user.lastLifeAddedTime.ToString());
		jSONObject.AddField("lastSpinWheel", user.lastSpinWheel.ToString());
		jSONObject.AddField("lastBonusAddedTime", user.lastBonusAddedTime.ToString());
		jSONObject.AddField("lastLoginTime", user.lastLoginTime.ToString());
		jSONObject.AddField("firstConnect", user.firstConnect);
		jSONObject.AddField("lastLoginId", user.lastLoginId);
		JSONObject levelsHistory = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; i < user.levelsHistory.Count; i++)
		{
			levelsHistory.Add((float)user.levelsHistory[i]);
		}
		jSONObject.AddField("levelsHistory", levelsHistory);
		JSONObject tutorial = new JSONObject(JSONObject.Type.ARRAY);
		for (int j = 0; j < user.tutorial.Count; j++)
		{
			tutorial.Add(user.tutorial[j]);
		}
		jSONObject.AddField("tutorial", tutorial);
		JSONObject unlockedEpisodes = new JSONObject(JSONObject.Type.ARRAY);
		for (int k = 0; k < user.unlockedEpisodes.Count; k++)
		{
			unlockedEpisodes.Add(user.unlockedEpisodes[k]);
		}
		jSONObject.AddField("unlockedEpisodes", unlockedEpisodes);
		JSONObject unlockedBoosters = new JSONObject(JSONObject.Type.ARRAY);
		for (int l = 0; l < user.unlockedBoosters.Count; l++)
		{
			unlockedBoosters.Add(user.unlockedBoosters[l]);
		}
		jSONObject.AddField("unlockedBoosters", unlockedBoosters);
		JSONObject boostersData = new JSONObject(JSONObject.Type.ARRAY);
		// Counts are written in Booster.list order and Load gives them back by index, so
		// reordering Booster.list moves saved counts to other boosters.
		for (int m = 0; m < Booster.list.Length; m++)
		{
			boostersData.Add(Booster.list[m].count);
		}
		jSONObject.AddField("boostersData", boostersData);
		// Both branches write the same key, so the last Save wins in either form; Load tells the
		// forms apart itself.
		if (!crypto)
		{
			PlayerPrefs.SetString("save", jSONObject.ToString());
		}
		else
		{
			PlayerPrefs.SetString("save", LocalStorage.EnCrypt(jSONObject.ToString()));
		}
	}

	public static void Load()
	{
		AppUser user = Main.user;
		// The text is read before the HasKey check. With no key, GetString yields an empty string,
		// which DeCrypt returns unchanged and which is then never parsed.
		string str = LocalStorage.DeCrypt(PlayerPrefs.GetString("save"));
		if (PlayerPrefs.HasKey("save"))
		{
			JSONObject jSONObject = new JSONObject(str, -2, false, false);
			// Each field is applied only if present, so a save with fewer fields leaves the other
			// user values as they are.
			if (jSONObject.HasField("soundSettings"))
			{
				user.SoundSettings = jSONObject["soundSettings"].b;
			}
			if (jSONObject.HasField("musicSettings"))
			{
				user.MusicSettings = jSONObject["musicSettings"].b;
			}
			if (jSONObject.HasField("pays"))
			{
				user.Pays = jSONObject["pays"].b;
			}
			if (jSONObject.HasField("lastLivesAdd"))
			{
				user.lastLifeAddedTime = int.Parse(jSONObject["lastLivesAdd"].str);
			}
			if (jSONObject.HasField("lastBonusAddedTime"))
			{
				user.lastBonusAddedTime = int.Parse(jSONObject["lastBonusAddedTime"].str);
			}
			if (jSONObject.HasField("lastLoginTime"))
			{
				user.lastLoginTime = int.Parse(jSONObject["lastLoginTime"].str);
			}
			if (jSONObject.HasField("lastSpinWheel"))
			{
				user.lastSpinWheel = int.Parse(jSONObject["lastSpinWheel"].str);
			}
			if (jSONObject.HasField("date_Install"))
			{
				// date_Install is normally seconds as integer text. Other text is parsed as a date
				// and turned into seconds since 1970-01-01, so "1970-01-02" gives 86400. Text that
				// neither form accepts throws from the catch block.
				try
				{
					user.DateInstall = int.Parse(jSONObject["date_Install"].str);
				}
				catch
				{
					user.DateInstall = (int)(DateTime.Parse(jSONObject["date_Install"].str) - new DateTime(1970, 1, 1)).TotalSeconds;
				}
			}
			if (jSONObject.HasField("lives"))
			{
				user.setLivesFromLocalStorage((int)jSONObject["lives"].n);
			}
			if (jSONObject.HasField("coins"))
			{
				user.coins = (int)jSONObject["coins"].n;
			}
			if (jSONObject.HasField("ruby"))
			{
				user.ruby = (int)jSONObject["ruby"].n;
			}
			if (jSONObject.HasField("UnlockLocationTime"))
			{
				user.UnlockLocationTime = (int)jSONObject["UnlockLocationTime"].n;
			}
			if (jSONObject.HasField("dateInstall"))
			{
				user.DayInstall = (int)jSONObject["dateInstall"].n;
			}
			if (jSONObject.HasField("lastLogin"))
			{
				user.LastLogin = (int)jSONObject["lastLogin"].n;
			}
			if (jSONObject.HasField("lastEnterGame"))
			{
				user.LastEnterGame = (int)jSONObject["lastEnterGame"].n;
			}
			if (jSONObject.HasField("numberDaySendHelp"))
			{
				user.numberDaySendHelp = (int)jSONObject["numberDaySendHelp"].n;
			}
			if (jSONObject.HasField("lastLoginId"))
			{
				user.lastLoginId = jSONObject["lastLoginId"].str;
			}
			if (jSONObject.HasField("levelsHistory"))
			{
				user.levelsHistory = jSONObject["levelsHistory"].list.ConvertAll<long>(new Converter<JSONObject, long>(LocalStorage.JSONObjectToLong));
			}
			if (jSONObject.HasField("boostersData"))
			{
				user.boostersData = jSONObject["boostersData"].list.ConvertAll<int>(new Converter<JSONObject, int>(LocalStorage.JSONObjectToInt));
			}
			// levelsHistory_MAIN replaces the levelsHistory read above and adds episode numbers.
			// For each level index i-1 found in episodeEndLevels, that entry's position plus one
			// is appended. With episodeEndLevels [9, 19] and 15 entries, index 9 matches and
			// episode 1 is added. This block must stay before the unlockedEpisodes read, which
			// replaces the whole list when that field exists.
			if (jSONObject.HasField("levelsHistory_MAIN"))
			{
				user.levelsHistory = jSONObject["levelsHistory_MAIN"].list.ConvertAll<long>(new Converter<JSONObject, long>(LocalStorage.JSONObjectToLong));
				for (int i = 1; i <= user.levelsHistory.Count; i++)
				{
					if (Map.Instance.episodeEndLevels.Contains(i - 1))
					{
						user.unlockedEpisodes.Add(Map.Instance.episodeEndLevels.IndexOf(i - 1) + 1);
					}
				}
			}
			if (jSONObject.HasField("unlockedEpisodes"))
			{
				user.unlockedEpisodes = jSONObject["unlockedEpisodes"].list.ConvertAll<int>(new Converter<JSONObject, int>(LocalStorage.JSONObjectToInt));
			}
			if (jSONObject.HasField("unlockedBoosters"))
			{
				user.unlockedBoosters = jSONObject["unlockedBoosters"].list.ConvertAll<int>(new Converter<JSONObject, int>(LocalStorage.JSONObjectToInt));
			}
			if (jSONObject.HasField("tutorial"))
			{
				user.tutorial = jSONObject["tutorial"].list.ConvertAll<int>(new Converter<JSONObject, int>(LocalStorage.JSONObjectToInt));
			}
			if (jSONObject.HasField("hasActiveSession"))
			{
				user.hasActiveSession = jSONObject["hasActiveSession"].b;
			}
			if (jSONObject.HasField("firstConnect"))
			{
				user.firstConnect = jSONObject["firstConnect"].b;
			}
			// Copies saved counts onto boosters by index, stopping at the shorter list, so
			// boosters beyond the saved data keep their counts. user.boostersData is replaced only
			// when its field exists; otherwise its earlier contents are applied.
			for (int j = 0; j < Booster.list.Length; j++)
			{
				if (user.boostersData.Count > j)
				{
					Booster.list[j].count = user.boostersData[j];
				}
			}
			FacebookInterface.Instance.myself.Id = Main.user.lastLoginId;
		}
		else
		{
			// With no saved key, Load reports an install, turns sound and music on, and fills
			// lives to maxLives.
			MeltaviaTrackingController.SendInstall();
			Main.user.SoundSettings = true;
			Main.user.MusicSettings = true;
			Main.user.lives = Main.user.maxLives;
		}
	}

	private static string EnCrypt(string str)
	{
		return LocalStorage.encr(str);
	}

	/// <summary>
	/// Text that JSONObject parses to a non-null value, or an empty string, is taken as plain;
	/// anything else is unshifted with decr.
	/// </summary>
	private static string DeCrypt(string str)
	{
		Debug.Log(str);
		JSONObject jSONObject = new JSONObject(str, -2, false, false);
		string result;
		if (!jSONObject.IsNull || str == string.Empty)
		{
			result = str;
		}
		else
		{
			result = LocalStorage.decr(str);
		}
		return result;
	}

	/// <summary>
	/// Adds 12 to each UTF-16 code unit, so 'a' (97) becomes 'm' (109). A code unit above 0xFFF3
	/// makes Convert.ToChar throw OverflowException.
	/// </summary>
	private static string encr(string str)
	{
		int shift = 12;
		string text = string.Empty;
		for (int i = 0; i < str.Length; i++)
		{
			text += Convert.ToChar(Convert.ToInt32(str[i]) + shift);
		}
		return text;
	}

	/// <summary>
	/// Subtracts 12 from each code unit, reversing encr; a code unit below 12 makes Convert.ToChar
	/// throw OverflowException.
	/// </summary>
	private static string decr(string str)
	{
		int shift = 12;
		string text = string.Empty;
		for (int i = 0; i < str.Length; i++)
		{
			text += Convert.ToChar(Convert.ToInt32(str[i]) - shift);
		}
		return text;
	}

	/// <summary>
	/// Casts the JSON number, truncating toward zero, so 3.7 gives 3; it serves as a ConvertAll
	/// converter, as does JSONObjectToLong.
	/// </summary>
	private static int JSONObjectToInt(JSONObject input)
	{
		return (int)input.n;
	}

	private static long JSONObjectToLong(JSONObject input)
	{
		return (long)input.n;
	}

	/// <summary>
	/// Overwrites the whole saved profile under the same key with the count as text.
	/// </summary>
	public static void TestSave(int count)
	{
		PlayerPrefs.SetString("save", count.ToString());
	}

	/// <summary>
	/// Returns the stored text as it is, without DeCrypt.
	/// </summary>
	public static string TestLoad()
	{
		return PlayerPrefs.GetString("save");
	}
}
