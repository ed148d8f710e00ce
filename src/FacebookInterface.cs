/*
 * A scene singleton that forwards initialization, login, logout and notifications to a
 * FacebookController and puts profile pictures onto UI Images and SpriteRenderers. An id maps to a
 * FacebookEntity: MYSELF or the player's own id gives myself, and any other id is looked up in
 * friends. A cached sprite is assigned at once; otherwise the target is queued under the entity id
 * and a coroutine downloads the picture, then fills every live target still waiting on that id.
 * Awake sets Instance and creates the collections, so it must run before any other call.
 */
using Facebook;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FacebookInterface : MonoBehaviour
{
	private static FacebookInterface _instance;

	public FacebookController facebookController;

	public List<FacebookEntity> friends;

	public FacebookEntity myself = new FacebookEntity();

	public static string MYSELF = "myself";

	private Dictionary<Image, string> queue;

	private Dictionary<SpriteRenderer, string> queueSR;

	public static FacebookInterface Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
		facebookController = new FacebookController();
		friends = new List<FacebookEntity>();
		myself = new FacebookEntity();
		queue = new Dictionary<Image, string>();
		queueSR = new Dictionary<SpriteRenderer, string>();
	}

	public void Initialize()
	{
		facebookController.Initialize();
	}

	public void Login()
	{
		facebookController.Login();
	}

	public void LoadImage(string id, Image loadIn)
	{
		if (id == MYSELF || id == myself.Id)
		{
			LoadImage(myself, loadIn);
		}
		else
		{
			LoadImage(GetEntityById(id), loadIn);
		}
	}

	public void LoadImage(string id, SpriteRenderer loadIn)
	{
		if (id == MYSELF || id == myself.Id)
		{
			LoadImage(myself, loadIn);
		}
		else
		{
			LoadImage(GetEntityById(id), loadIn);
		}
	}

	public void LoadImage(FacebookEntity person, Image loadIn)
	{
		if (person == null)
		{
			return;
		}
		Debug.Log("\nTrying to open image: " + person.Id);
		if (person.Image == null)
		{
			// Keying by target means a later request for the same Image replaces its pending id,
			// so only the newest person ends up shown there.
			queue[loadIn] = person.Id;
			// A coroutine starts on every request, but DoLoadImage does nothing if this person's
			// download is already running, so the queued target waits for that one.
			StartCoroutine(DoLoadImage(person));
		}
		else
		{
			// Dropping any pending entry stops an older download from overwriting this sprite
			// later.
			queue.Remove(loadIn);
			loadIn.sprite = person.Image;
		}
	}

	public void LoadImage(FacebookEntity person, SpriteRenderer loadIn)
	{
		if (person == null)
		{
			return;
		}
		Debug.Log("\nTrying to open image: " + person.Id);
		if (person.Image == null)
		{
			queueSR[loadIn] = person.Id;
			StartCoroutine(DoLoadImageSR(person));
		}
		else
		{
			queueSR.Remove(loadIn);
			loadIn.sprite = person.Image;
			// SpriteRenderer targets are scaled to 0.9 in x and y, both here and after a download.
			loadIn.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		}
	}

	private IEnumerator DoLoadImage(FacebookEntity person)
	{
		if (!person.isLoading)
		{
			person.isLoading = true;
			WWW url = new WWW(person.ImageUrl);
			yield return url;
			if (url.texture != null)
			{
				try
				{
					// The sprite takes a 128 by 128 region from the texture's lower-left corner,
					// pivoted at its center.
					person.Image = Sprite.Create(url.texture, new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));
					List<Image> toDelete = new List<Image>();
					foreach (KeyValuePair<Image, string> pair in queue)
					{
						if (pair.Value == person.Id && !(pair.Key == null))
						{
							pair.Key.sprite = person.Image;
							toDelete.Add(pair.Key);
						}
					}
					// Removal happens after the loop because changing a Dictionary while
					// enumerating it throws.
					foreach (Image delete in toDelete)
					{
						queue.Remove(delete);
					}
				}
				catch (Exception ex)
				{
					// Clearing the flag lets a later request retry the download.
					person.isLoading = false;
					EventAnalysis.flurryController.Events(EventAnalysis._Track_Exc, "why", "load image", "msg", ex.Message);
				}
			}
			else
			{
				person.isLoading = false;
			}
		}
	}

	private IEnumerator DoLoadImageSR(FacebookEntity person)
	{
		if (!person.isLoadingSR)
		{
			person.isLoadingSR = true;
			WWW url = new WWW(person.ImageUrl);
			yield return url;
			if (url.texture != null)
			{
				try
				{
					person.Image = Sprite.Create(url.texture, new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));
					List<SpriteRenderer> toDelete = new List<SpriteRenderer>();
					foreach (KeyValuePair<SpriteRenderer, string> pair in queueSR)
					{
						if (pair.Value == person.Id && !(pair.Key == null))
						{
							pair.Key.sprite = person.Image;
							pair.Key.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
							toDelete.Add(pair.Key);
						}
					}
					foreach (SpriteRenderer delete in toDelete)
					{
						queueSR.Remove(delete);
					}
				}
				catch (Exception ex)
				{
					person.isLoadingSR = false;
					EventAnalysis.flurryController.Events(EventAnalysis._Track_Exc, "why", "load sprite", "msg", ex.Message);
				}
			}
			else
			{
				person.isLoadingSR = false;
			}
		}
	}

	internal void Logout()
	{
		facebookController.Logout();
	}

	public FacebookEntity GetEntityById(string id)
	{
		// Returns null when no friend matches, which the LoadImage overloads treat as nothing to
		// load.
		return friends.Find((FacebookEntity x) => x.Id == id);
	}

	public void SendNotifications(string ids)
	{
		facebookController.SendNotifications(ids);
	}
}
