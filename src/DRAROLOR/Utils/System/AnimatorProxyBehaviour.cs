/*
 * Sits beside an Animator and turns its root-motion deltas into a velocity and a rotation that
 * other code reads, instead of applying them. It also counts named string events, which are reset
 * either at once or at the end of the frame, and it appends activate and deactivate requests to a
 * list. Init must run first, because until then no animator is known and OnAnimatorMove does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.lordazo.DRAROLOR.Utils.System
{
	[RequireComponent(typeof(Animator))]
	public class AnimatorProxyBehaviour : MonoBehaviour
	{
		private Animator animator;
		public List<string> removeEventList;
		public bool Ignore {
			get;
			set;
		}
		public Vector3 DeltaPosition = Vector3.zero;
		public Quaternion DeltaRotation = Quaternion.identity;
		public float SpeedMultiplier = 1;
		public Dictionary<string,int> EventsDict = new Dictionary<string, int>();
		public List< KeyValuePair<string, bool> > setActiveEvents = new List<KeyValuePair<string, bool>>();

		public bool ApplyRootMotion {
			get {
				if(null==animator)
				{
					return false;
				}
				return animator.applyRootMotion;
			}
			set{
				if(null==animator)
				{
					return;
				}
				animator.applyRootMotion = value;
			}
		}
		
		bool _inited = false;
		public void Init()
		{
			if (_inited) {
				return;
			}
			animator=GetComponent<Animator>();
			removeEventList = new List<string>();
			_inited = true;
		}
		
		/// <summary>
		/// Because this method is present, Unity does not apply root motion itself; the deltas are
		/// only stored here.
		/// </summary>
		public void OnAnimatorMove()
		{
			if(null==animator)
			{
				return;
			}
			if(UnityEngine.Time.deltaTime <=0)
			{
				return;
			}
			// Ignore drops the motion for one frame when the animator actually moved; LateUpdate
			// resets the flag.
			if (Ignore && (Vector3.zero != animator.deltaPosition)) {
				this.DeltaPosition = Vector3.zero;
				this.DeltaRotation = Quaternion.identity;
				return;
			}
			// Turns the frame's displacement into a speed; for example, 0.05 units in 0.02 s with
			// a multiplier of 1 gives 2.5 units per second.
			this.DeltaPosition = animator.deltaPosition*SpeedMultiplier/UnityEngine.Time.deltaTime;
			this.DeltaRotation = animator.deltaRotation;
		}
		
		public void LateUpdate()
		{
			Ignore = false;
			
			if(null!=removeEventList && removeEventList.Count >0)
			{
				foreach (var item in removeEventList) {
					ClearEvent(item);
				}
				removeEventList.Clear();
			}
		}

		public void Clear()
		{
			Init();
			this.DeltaPosition = Vector3.zero;
			this.DeltaRotation = Quaternion.identity;

			ClearAllEvents();
		}

		public void ClearAllEvents()
		{
			EventsDict.Clear ();
		}

		public void ClearEvent(string name)
		{
			if (!EventsDict.ContainsKey (name)) {
				return;
			}
			// The key is kept with a count of 0, so HasEvent returns false until the event fires
			// again.
			EventsDict [name] = 0;
		}

		public void DelayedClearEvent(string name)
		{
			if (null == removeEventList) {
				removeEventList = new List<string>();
			}
			// Queued names are reset in LateUpdate, after this frame's readers have checked them.
			removeEventList.Add (name);
		}

		public bool HasEvent(string name)
		{
			if (null == EventsDict || !EventsDict.ContainsKey (name)) {
				return false;
			}
			int count = EventsDict[name];
			return count>0;
		}

		public void OnStringEvent(string param)
		{
			if (!EventsDict.ContainsKey(param)) {
				EventsDict.Add (param, 0);
			}
			EventsDict [param]++;
		}

		public void OnActivateEvent(string param)
		{
			// This class only appends to this list; Clear does not empty it.
			setActiveEvents.Add(new KeyValuePair<string, bool>(param, true));
		}

		public void OnDeactivateEvent(string param)
		{
			setActiveEvents.Add(new KeyValuePair<string, bool>(param, false));
		}
	}
}
