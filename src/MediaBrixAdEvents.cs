/// <summary>
/// Callbacks for ad lifecycle events, each given a zone string except OnStarted.
/// </summary>
public interface MediaBrixAdEvents
{
	void OnStarted(string statusText);

	void OnAdRewardConfirmation(string zone);

	void OnAdUnavailable(string zone);

	void OnAdClosed(string zone);

	void OnAdReady(string zone);

	void OnAdShown(string zone);
}
