/*
 * Gathers the colliders that Unity reports to this object's trigger enter, exit and stay callbacks
 * into three reusable lists. LateUpdate marks the lists for clearing and resets a step counter.
 * The next FixedUpdate clears them and counts one step, and the callbacks record only while that
 * count is at most 1. As a result, the lists hold the contacts of the first physics step after
 * each LateUpdate. Init must run before any callback fires, because it creates the lists.
 */
using UnityEngine;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.DRAROLOR.CES.Systems
{
	public class ProxyBehaviour : MonoBehaviour
	{
		public ReuseList<Collider> triggersEnter;
		public ReuseList<Collider> triggersExit;
		public ReuseList<Collider> triggersStay;
		private int maxCap = 64;
		
		bool _inited = false;
		public bool IsEnabled{
			get;
			set;
		}
		private float FixedUpdatesCount{
			get;
			set;
		}
		private bool NeedClear{
			get;
			set;
		}

		public void Init()
		{
			if (_inited) {
				return;
			}
			triggersEnter = new ReuseList<Collider>(maxCap, maxCap);
			triggersExit = new ReuseList<Collider>(maxCap, maxCap);
			triggersStay = new ReuseList<Collider>(maxCap, maxCap);
			NeedClear = false;
			FixedUpdatesCount = 0;
			IsEnabled = true;
			_inited = true;
		}
		
		private void FixedUpdate()
		{
			// Clearing waits for the next fixed step, so the lists keep their contents through
			// Update and LateUpdate; in a frame with no fixed step they keep the previous
			// contacts.
			if(NeedClear)
			{
				Clear();
				NeedClear = false;
			}
			FixedUpdatesCount ++;
		}
		
		void LateUpdate()
		{
			if (!IsEnabled) {
				return;
			}
			NeedClear = true;
			FixedUpdatesCount = 0;
		}
		
		private void OnTriggerEnter(Collider collider)
		{
			if (!IsEnabled) {
				return;
			}
			// Unity raises trigger callbacks after each FixedUpdate, so the first step of a frame
			// runs with count 1 and is recorded, while a second step in the same frame runs with
			// count 2 and is dropped.
			if(FixedUpdatesCount >1)
			{
				return;
			}
			triggersEnter.InnerList[triggersEnter.AddNewIndex()] = collider;
		}
		
		private void OnTriggerExit(Collider collider)
		{
			if (!IsEnabled) {
				return;
			}
			if(FixedUpdatesCount >1)
			{
				return;
			}
			triggersExit.InnerList[triggersExit.AddNewIndex()]= collider;
		}
		
		private void OnTriggerStay(Collider collider)
		{
			if (!IsEnabled) {
				return;
			}
			if(FixedUpdatesCount >1)
			{
				return;
			}
			triggersStay.InnerList[triggersStay.AddNewIndex()]= collider;
		}

		public void Clear()
		{
			// Init returns at once once it has run, so Clear can be called first without losing
			// lists.
			Init();
			triggersEnter.ClearIndexes();
			triggersStay.ClearIndexes();
			triggersExit.ClearIndexes();
			NeedClear=false;
		}
	}
}
