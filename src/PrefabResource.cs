/*
 * Loads a prefab from Resources by id and pools its instances in two lists, free and used.
 * UseObject takes a free instance, creating one when none is free, and moves it to used.
 * FreeObject moves it back, and Reset frees and re-parks every used instance. Destroying the
 * resource destroys every instance in both lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PrefabResource : BaseResource
{
	public PrefabResource ( string id ) : base(id)
	{
	}
	
	#region implemented abstract members of BaseResource
	
	protected override bool OnCreate ()
	{
		_prefab = Resources.Load(id);
		
		// Creation fails when Resources.Load finds nothing for the id.
		return _prefab != null;
	}

	protected override void OnDestroy ()
	{
		foreach( var obj in _freeObjects )
		{
			GameObject.Destroy(obj.obj);
		}
		foreach( var obj in _usedObjects )
		{
			GameObject.Destroy(obj.obj);
		}
	
		_freeObjects.Clear();
		_usedObjects.Clear();
		_prefab = null;
	}
	
	public override void		Reset()
	{
		// Setting Resetable to false leaves both lists and all poses untouched.
		if(  !Resetable )
			return;
		
		// Walks backward because Free removes each object from _usedObjects during the loop.
		for( int i = _usedObjects.Count -1; i >= 0; --i )
		{
			CachedGameObject obj = _usedObjects[i];
			obj.Free();
			obj.Reset();
		}
		foreach(var obj in _freeObjects)
		{
			obj.Reset();
		}
	}
	

	#endregion


	public UnityEngine.Object		prefab
	{
		get
		{
			return _prefab;
		}
	}
	
	public CachedGameObject 	UseObject()
	{
		CachedGameObject obj = null;
			
		if( _freeObjects.Count == 0 )
		{
			InstantiateObject();
		}
		
		if( _freeObjects.Count > 0 )
		{
			// Takes the last free object, so the most recently freed or instantiated one is reused
			// first.
			obj = _freeObjects[_freeObjects.Count - 1];
			_freeObjects.RemoveAt(_freeObjects.Count - 1);
		}
		
		if( obj != null )
		{
			_usedObjects.Add(obj);
		}
		return obj;
		
	}
	
	public void		FreeObject(CachedGameObject obj)
	{
		// Objects that are not in use, such as a second Free on the same object, are ignored, so
		// none enters the free list twice.
		if( _usedObjects.Remove(obj) )
		{
			_freeObjects.Add(obj);
		}
	}
	
	public void		InstantiateObject()
	{
		CachedGameObject obj = new CachedGameObject(this);
		_freeObjects.Add(obj);
	}
	
	public void		RegisterInCache(GameObject obj_)
	{
		// Before the resource is created, the object is not pooled at all.
		if( Created )
		{
			CachedGameObject obj = new CachedGameObject(this, obj_);
			obj.Reset();
			_freeObjects.Add(obj);
		}
	}
	
	/// <summary>
	/// Only idle instances are destroyed; used ones stay tracked.
	/// </summary>
	public void		ClearFreeObjects()
	{
		foreach(var obj in _freeObjects)
		{
			GameObject.Destroy(obj.obj);
		}
		_freeObjects.Clear();
	}
	
	public bool Resetable
	{
		get
		{
			return _resetable;
		}
		set
		{
			_resetable = value;
		}
	}
	
	UnityEngine.Object _prefab = null;
	
	List<CachedGameObject> _freeObjects = new List<CachedGameObject>();
	List<CachedGameObject> _usedObjects = new List<CachedGameObject>();
	
	bool _resetable = true;
}
