/// <summary>
/// Achievement contract: initialise, show one by id or all, and check login.
/// </summary>
public interface IGPAchievement
{
	void Init();

	void ShowAchievement(string id);

	void ShowAllAchievement();

	bool isLogin();
}
