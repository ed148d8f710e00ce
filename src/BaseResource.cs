/// <summary>
/// A resource shared by reference count: the first Lock creates it, the last Unlock destroys it.
/// The id is its Resources path.
/// </summary>
public abstract class BaseResource
{
	private readonly string _id;
	private bool _created;
	private int _locks;

	public BaseResource(string id)
	{
		_id = id;
	}

	public string id
	{
		get { return _id; }
	}

	public bool Created
	{
		get { return _created; }
	}

	public void Lock()
	{
		if (!_created)
			_created = OnCreate();
		_locks++;
	}

	/// <summary>
	/// A group may be unloaded without having been loaded, so an unlocked resource is left alone.
	/// </summary>
	public void Unlock()
	{
		if (_locks == 0)
			return;
		_locks--;
		if (_locks == 0 && _created)
		{
			OnDestroy();
			_created = false;
		}
	}

	protected abstract bool OnCreate();

	protected abstract void OnDestroy();

	public abstract void Reset();
}
