/*
 * Implements IGPAchievement over Unity's Social API: reports full progress for an achievement id
 * and opens the platform's achievements screen.
 */
using UnityEngine;

public class AndroidAchievement : IGPAchievement
{
	private bool login;

	public AndroidAchievement()
	{
	}

	public void Init()
	{
	}

	public void ShowAchievement(string id)
	{
		// 100 unlocks the achievement on the platform.
		Social.ReportProgress(id, 100.0, success => { });
	}

	public void ShowAllAchievement()
	{
		Social.ShowAchievementsUI();
	}

	public bool isLogin()
	{
		return login;
	}
}
