/*
 * Tracks resources by id and records them in named groups so a whole group can be locked or
 * unlocked at once. A stack of group names decides which group each requested prefab is recorded
 * in, and the constructor pushes the common group so the stack starts non-empty. Prefab creates or
 * reuses a resource and adds its id to the top group. LoadGroup and UnloadGroup then call Lock or
 * Unlock on each stored resource of one group.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesManagerGroup
{

	public readonly string name;
	public HashSet<string> resources = new HashSet<string>();


	public ResourcesManagerGroup(string name_ )
	{
		name = name_;
	}
}

public class ResourcesManager {

	// public properties:

	public static string CommonGroupName = "common";

	// private:........................................
	
	private List<string> _groupStack = new List<string>();
	private Dictionary<string, ResourcesManagerGroup> _groups = new Dictionary<string, ResourcesManagerGroup>();
	private Dictionary<string, BaseResource> _resources = new Dictionary<string, BaseResource>();

	
	// pulic methods:

	public ResourcesManager () 
	{
        PushGroup( CommonGroupName );
	}

	public void PushGroup( string name )
	{
		// Pushing a name that already exists keeps the ids it recorded before, so a group can be
		// re-entered.
		_groupStack.Add( name );

		ResourcesManagerGroup group;
		if( _groups.TryGetValue( name, out group ) == false )
		{
			_groups[name] = new ResourcesManagerGroup( name );
			return;
		}

	}

	public void PopGroup()
	{
		// Each pop needs a matching push; on an empty stack RemoveAt(-1) throws.
		_groupStack.RemoveAt( _groupStack.Count - 1 );
	}

	public void ClearGroup( string name )
	{
		ResourcesManagerGroup group = null;
		_groups.TryGetValue( name, out group );
		if( group == null ) return;
		// Only the id list is emptied; the resources stay in _resources and are not unlocked.
		group.resources.Clear();
	}

	public void LoadGroup( string name )
	{
		ResourcesManagerGroup group;
		if( _groups.TryGetValue( name, out group ) == false )
		{
			return;
		}

		foreach( var id in group.resources )
		{
			BaseResource resource;
			if( _resources.TryGetValue( id, out resource ) == false ) continue;
			if( resource == null ) continue;
			resource.Lock();
		}
	}

	public HashSet<string> GroupResources( string name )
	{
		ResourcesManagerGroup group;
		if( _groups.TryGetValue( name, out group ) == false )
		{
			return null;
		}

		if( group != null ) return group.resources;
		return null;
	}

	public void UnloadGroup( string name )
	{

		ResourcesManagerGroup group;
		if( _groups.TryGetValue( name, out group ) == false )
		{
			return;
		}
		
		foreach( var id in group.resources )
		{
			BaseResource resource;
			if( _resources.TryGetValue( id, out resource ) == false ) continue;
			if( resource == null ) continue;
			resource.Unlock();
		}
	}
	
	public BaseResource ResourceExist( string id )
	{
		BaseResource resource = null;
		_resources.TryGetValue( id, out resource );
		return resource;
	}

	public PrefabResource Prefab( string id )
	{
		PrefabResource res;
		BaseResource resource;
		if( _resources.TryGetValue( id, out resource ) )
		{
			if( resource != null )
			{
				// A stored entry of another type yields null here and nothing is recorded.
				res = resource as PrefabResource;
				if( res != null )
				{
					_groups[_groupStack[ _groupStack.Count - 1]].resources.Add( res.id );
				}
				return res;
			}
		}
		
		// Reached when the id is new or its stored entry is null; either way a fresh resource
		// takes the slot.
		res = new PrefabResource( id );
		_resources[ id ] = res;
		_groups[_groupStack[ _groupStack.Count - 1]].resources.Add( res.id );
		
		return res;
	}

	public void Reset()
	{
		foreach( var pair in _resources )
		{
			pair.Value.Reset();
		}
	}
}
