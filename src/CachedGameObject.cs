/*
 * Wraps one pooled instance of a PrefabResource's prefab and keeps it alive across scene loads.
 * Free hands it back to its owning resource's free list, and Reset moves it back to its idle pose.
 */
using UnityEngine;

public class CachedGameObject
{
	public CachedGameObject(PrefabResource prefab_)
	{
		prefab = prefab_;
		
		if( prefab.prefab == null )
		{
			WDebug.Log("prefub is null: id = " + prefab.id);
		}
		// New objects spawn at (0, 0, -100) with no rotation, the same pose that Reset restores.
		_obj = GameObject.Instantiate(prefab.prefab, Vector3.back * 100.0f, Quaternion.identity) as GameObject;
		GameObject.DontDestroyOnLoad(_obj);
	}
	
	/// <summary>
	/// Adopts an existing object instead of spawning one. RegisterInCache resets it right after
	/// this.
	/// </summary>
	public CachedGameObject(PrefabResource prefab_, GameObject obj )
	{
		prefab = prefab_;
		_obj = obj;
		GameObject.DontDestroyOnLoad(_obj);
	}

	public GameObject	obj			{		get { return _obj;}		}
	public readonly PrefabResource 	prefab;


	public void		Free()
	{
		prefab.FreeObject(this);
	}
	
	public void		Reset()
	{
		_obj.transform.position  = Vector3.back * 100.0f;
		_obj.transform.rotation = Quaternion.identity;
		
	}
	
	 GameObject _obj;
}
