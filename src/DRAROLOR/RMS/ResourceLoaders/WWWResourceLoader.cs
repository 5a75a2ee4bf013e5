/*
 * A lazily created singleton MonoBehaviour that polls Unity WWW requests from Update. Load starts
 * a request at once and queues it. LoadWithDelay queues only the parameters, and a later Update
 * turns them into a real request. Update works only when more than delay seconds have passed since
 * its last pass. On each pass it reports completion, failure or progress to every queued callback,
 * and it disposes requests that have finished. Cancel removes a queued item by its key.
 */
namespace com.lordazo.DRAROLOR.RMS.ResourceLoaders
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using com.lordazo.DRAROLOR.Utils.Exceptions;
	using com.lordazo.DRAROLOR.CES.Model;
	using com.lordazo.DRAROLOR.RMS.ResourceLoaders;
	using com.lordazo.DRAROLOR;

	public class WWWResourceLoader : MonoBehaviour 
	{
		private static WWWResourceLoader _instance;
	
		/// <summary>
		/// When no instance exists yet, a new GameObject is created to carry this component. Awake
		/// also assigns _instance, so a component placed in a scene becomes the singleton too.
		/// </summary>
		public static WWWResourceLoader Instance
		{
			get
			{
				if (_instance == null) 
				{
					GameObject gameObject = new GameObject("WWWLoader");
					_instance = gameObject.AddComponent<WWWResourceLoader>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// The minimum number of real-time seconds between two polling passes in Update.
		/// </summary>
		public float delay = 0.1f;
		/// <summary>
		/// In seconds. An active request fails after this long. A delayed request waits longer than
		/// this before it starts, so with the default it starts after more than 20 seconds.
		/// </summary>
		public float timeout = 20.0f;

		private LinkedList<WaiterItem> waitList = new LinkedList<WaiterItem> ();
		private LinkedList<DelayItem> delaylist = new LinkedList<DelayItem>();

		private float lastTime;

		private void Awake()
		{
			_instance = this;
			DontDestroyOnLoad (gameObject);
		}

		// Use this for initialization
		void Start () 
		{
			lastTime = Time.realtimeSinceStartup;
		}

		public void Load(string name, string url, object data, EventHandler<WWWLoaderEventArgs> callbackDone)
		{
			url = url.StartsWith ("http") ? url : "http://" + url;
			WWW www = CreateWWW (url, data);
			WaiterItem item = new WaiterItem (){ key = name, target = www, time = Time.realtimeSinceStartup, callback = callbackDone};
			waitList.AddLast(item);
		}

		public void LoadWithDelay(string name, string url, object data, EventHandler<WWWLoaderEventArgs> callbackDone)
		{
			DelayItem item = new DelayItem (){key = name, url = url, request = data, time = Time.realtimeSinceStartup, callback = callbackDone};
			delaylist.AddLast (item);
		}

		/// <summary>
		/// Only the first item with a matching key is removed. The delayed list is searched only
		/// when nothing matched among the active requests. A cancelled active request is disposed,
		/// and its callback is never called.
		/// </summary>
		public void Cancel(string name)
		{
			if (waitList.Count > 0)
			{
				for(LinkedListNode<WaiterItem> node = waitList.First; node != null; node = node.Next)
				{
					if (node.Value.key == name)
					{
						waitList.Remove(node);
						node.Value.target.Dispose();
						return;
					}
				}
			}

			if (delaylist.Count > 0)
			{
				for(LinkedListNode<DelayItem> node = delaylist.First; node != null; node = node.Next)
				{
					if (node.Value.key == name)
					{
						delaylist.Remove(node);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Byte arrays and WWWForm data are posted. Any other data, including null, gives a plain
		/// GET. None of the callers here pass cache, so the AssetBundle branch also ends in a plain
		/// request.
		/// </summary>
		private WWW CreateWWW(string url, object data, bool cache = false, int version = 1)
		{
			WWW www;

			if (data is byte[]) 
			{
				www = new WWW (url, data as byte[]);
			} 
			else if (data is WWWForm) 
			{
				www = new WWW (url, data as WWWForm);
			} 
			else if (data is AssetBundle) 
			{
				if (cache == true) 
				{
					www = WWW.LoadFromCacheOrDownload (url, version);
				} 
				else 
				{
					www = new WWW (url);
				}
			} 
			else 
			{
				www = new WWW (url);
			}

			return www;
		}	

		public void Update()
		{
			if (WaitDelay ())
			{		
				// if wait
				if (delaylist.Count > 0)
				{
					DelayItem item;

					LinkedListNode<DelayItem> node  = delaylist.First;
					LinkedListNode<DelayItem> temp = node;
					while(node != null)
					{
						item = node.Value;
						// Next is saved before the node may be removed, so the walk can go on
						// after a removal.
						temp = node.Next;

						if (Mathf.Abs(Time.realtimeSinceStartup - item.time) > timeout)
						{
							delaylist.Remove(node);

							WWW www = CreateWWW(item.url, item.request);
							// The start time is reset, so the active-request timeout counts from
							// when the request is created, not from when it was queued.
							WaiterItem dest = new WaiterItem (){ key = item.key, target = www, time = Time.realtimeSinceStartup, callback = item.callback};
							waitList.AddLast(dest);
						}

						node = temp;
					}
				}

				if (waitList.Count > 0)
				{
					WaiterItem item;

					LinkedListNode<WaiterItem> node  = waitList.First;
					LinkedListNode<WaiterItem> temp = node;
					while(node != null)
					{
						item = node.Value;
						temp = node.Next;

						// if complete
						if (item.target.isDone == true)
						{
							waitList.Remove(node);
							
							if (item.callback != null)
							{
								item.callback(this, new WWWLoaderEventArgs(item.key, item.target));
							}

							item.target.Dispose();
						}
						// if timeout or error
						else if (Mathf.Abs(Time.realtimeSinceStartup - item.time) > timeout || !string.IsNullOrEmpty(item.target.error))
						{
							if (!string.IsNullOrEmpty(item.target.error))
							{
								ErrorManager.Instance.ThrowError(new Error(ErrorTypes.RMS, LogLevels.Error, item.target.error, true, false));
							}

							waitList.Remove(node);
							item.target.Dispose();
							
							if (item.callback != null)
							{
								item.callback(this, new WWWLoaderEventArgs(item.key, null, true));
							}
						}
						// if progress
						else if (item.callback != null)
						{
							// Still running: progress is sent on every polling pass, so the
							// callback fires about once every delay seconds.
							item.callback(this, new WWWLoaderEventArgs(item.key, null, false, item.target.progress));
						}
							
						node = temp;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns true at most once every delay seconds and moves lastTime forward each time it
		/// does. Mathf.Abs guards against time going backwards.
		/// </summary>
		private bool WaitDelay()
		{
			float now = Time.realtimeSinceStartup;
			
			if (Mathf.Abs(now - lastTime) > delay)
			{
				lastTime = now;
				return true;
			}
			else
			{
				return false;
			}
		}

		private class WaiterItem
		{
			public string key;
			public WWW target;
			public float time;
			public EventHandler<WWWLoaderEventArgs> callback;
		}

		private class DelayItem
		{
			public string key;
			public string url;
			public object request;
			public float time;
			public EventHandler<WWWLoaderEventArgs> callback;
		}
	}
}
