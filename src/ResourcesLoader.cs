/*
 * Merges the resource ids of every queued group into one de-duplicated set, then a Unity coroutine
 * walks it, locking each resource that exists and updating a fractional progress value. Add groups
 * with AddGroup before starting Load; the callback fires once progress is set to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourcesLoader
{
    public delegate void OnLoadComplete();

    private ResourcesManager _rm;

    private float _progress;
    private HashSet<string> _groupsToLoad = new HashSet<string>();

    public ResourcesLoader(ResourcesManager rm)
    {
        _rm = rm;
    }

    public void AddGroup(string group)
    {
        _groupsToLoad.Add(group);
    }
	
    public IEnumerator Load(OnLoadComplete onLoadComplete)
    {
        _progress = 0;
		HashSet<string> resources = new HashSet<string>();
		
		foreach(string group in _groupsToLoad) {
			resources.UnionWith(_rm.GroupResources(group));
		}
		
		int loadedRes = 0;
		
		int totalRes = resources.Count;
		
        yield return new WaitForEndOfFrame();
        foreach(string id in resources) {

			BaseResource res = _rm.ResourceExist(id);
			// Only found resources not yet created cost a frame; created or missing ids advance
			// without yielding.
			bool needWait = res!= null && !res.Created;
			
			if (res != null) {			
				res.Lock();
			}
			
			loadedRes++;
			
			if (needWait) {
				yield return new WaitForEndOfFrame();
			}
        	
			// With 4 ids, the third gives 3/4 = 0.75.
			_progress = (float)loadedRes / (float)totalRes;
        }
        // Set exactly so Loaded, which compares with ==, turns true even for an empty set.
        _progress = 1;
        if (onLoadComplete != null)
            onLoadComplete();
    }

    public float Progress
    {
        get
        {
            return _progress;
        }
    }

    public bool Loaded
    {
        get
        {
            return Progress == 1;
        }
    }
}
