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
	}

	public void ShowAllAchievement()
	{
	}

	public bool isLogin()
	{
		return login;
	}
}
