/*
 * Stores per-entity animator parameter values (floats, ints, triggers and bools) in reusable
 * lists, and sets IsDirty whenever a stored value is added, changed or removed. ApplyDefault must
 * run before the float, int and trigger setters do anything: it creates or empties the four lists
 * and sets IsCreated, which those setters check before touching a list. Floats and ints are
 * matched by name alone. Triggers are matched by the name and "who" pair. Bools are matched by
 * name and record which caller currently owns them.
 */
using System;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.DRAROLOR.CES.Components {
	public struct MecanimComponent : IDefaultValueComponent {
		public bool isNotPausable;//We shouldn't pause that entities
		public bool doNotCull;//Prevent end game culling
		public int armedState;

		public bool IsDirty {
			get;
			set;
		}

		public float UpdateTime {
			get;
			set;
		}

		public bool IsCreated {
			get;
			set;
		}

		public bool DoNotCullRuntime {
			get;
			set;
		}

		public ReuseList<SimpleKeyValue<string, float>> Floats {
			get;
			set;
		}

		public ReuseList<SimpleKeyValue<string, int>> Ints {
			get;
			set;
		}

		public ReuseList<SimpleKeyValue<string, string>> Triggers {
			get;
			set;
		}

		public ReuseList<MecanimBoolStruct> Bools {
			get;
			set;
		}


		public override bool Equals(object obj) {
			if (obj == null || GetType() != obj.GetType()) {
				return false;
			}
			MecanimComponent type = (MecanimComponent)obj;
			return true;
		}

		public static bool operator ==(MecanimComponent c1,
		                          MecanimComponent c2) {
			return c1.Equals(c2);
		}
		
		public static bool operator !=(MecanimComponent c1,
		                          MecanimComponent c2) {
			return !c1.Equals(c2);
		}

		public override string ToString() {
			String result = String.Empty;
			return result;
		}

		/// <summary>
		/// On first use, each list is created with the capacities passed here (8,8 or 4,4); later
		/// calls use ClearIndexes so the existing storage is reused. It also resets
		/// DoNotCullRuntime, then sets IsCreated so the setters start working.
		/// </summary>
		public void ApplyDefault(int entityIndex = -1) {
			if (Triggers == null) {
				Triggers = new ReuseList<SimpleKeyValue<string, string>>(8, 8);
			} else {
				Triggers.ClearIndexes();
			}
			if (Floats == null) {
				Floats = new ReuseList<SimpleKeyValue<string, float>>(4, 4);
			} else {
				Floats.ClearIndexes();
			}
			if (Ints == null) {
				Ints = new ReuseList<SimpleKeyValue<string, int>>(8, 8);
			} else {
				Ints.ClearIndexes();
			}
			if (Bools == null) {
				Bools = new ReuseList<MecanimBoolStruct>(4, 4);
			} else {
				Bools.ClearIndexes();
			}
			DoNotCullRuntime = false;

			IsCreated = true;
		}
		
		public void SetFloat(string name, float value) {
			if (!IsCreated) {
				return;
			}
			// Scans linearly for the first entry with the same key and overwrites its value in
			// place; otherwise fills a fresh slot from AddNewIndex. IsDirty is set in both cases,
			// even when the stored value is unchanged.
			for (int i = 0; i < Floats.Total; ++i) {
				if (Floats.InnerList[i].Key == name) {
					Floats.InnerList[i].Value = value;
					IsDirty = true;
					return;
				}
			}
			int index = Floats.AddNewIndex();
			Floats.InnerList[index].Key = name;
			Floats.InnerList[index].Value = value;
			IsDirty = true;
		}

		public void SetInteger(string name, int value, bool clearBools = false) {
			if (!IsCreated) {
				return;
			}
			// Works the same way as SetFloat: it updates the first entry with a matching name, or
			// appends a new entry when none matches.
			for (int i = 0;i < Ints.Total; ++i) {
				if (Ints.InnerList[i].Key == name) {
					Ints.InnerList[i].Value = value;
					IsDirty = true;
					return;
				}
			}
			int index = Ints.AddNewIndex();
			Ints.InnerList[index].Key = name;
			Ints.InnerList[index].Value = value;
			IsDirty = true;
		}

		public void ResetTrigger(string name, string who) {
			if (!IsCreated) {
				return;
			}
			// FindTriggerIndex returns -1 when no name and who pair matches. IsDirty changes only
			// when RemoveIndexAt reports true.
			if (Triggers.RemoveIndexAt(FindTriggerIndex(name, who))) {
				IsDirty = true;
			}
		}

		public void SetTrigger(string name, string who) {
			if (!IsCreated) {
				return;
			}
			// If the same name and who pair is already queued, the call returns without marking
			// dirty. The same name from two different callers gives two separate entries.
			int index = FindTriggerIndex(name, who);
			if (index >= 0) {
				return;
			}
			index = Triggers.AddNewIndex();
			Triggers.InnerList[index].Key = name;
			Triggers.InnerList[index].Value = who;
			IsDirty = true;
		}

		/// <summary>
		/// A true value always wins and takes ownership. A false value clears the bool only when
		/// whoOwner matches the current owner. Example: A sets "Run" true, then B sets it false,
		/// which is ignored; A then sets it false and it clears. A name not seen before gets a new
		/// entry with the given value, even if that value is false.
		/// </summary>
		public void SetBool(string boolName, string whoOwner, bool value) {
			int index = -1;
			for (int i = 0; i < Bools.Total; ++i) {
				if (Bools[i].BoolParam == boolName) {
					index = i;
					break;
				}
			}
			if (index < 0) {
				index = Bools.AddNewIndex();
				Bools.InnerList[index].BoolParam = boolName;
				Bools.InnerList[index].WhoOwner = whoOwner;
				Bools.InnerList[index].Value = value;
				IsDirty = true;
			} else if (!value && Bools.InnerList[index].WhoOwner == whoOwner) {
				Bools.InnerList[index].Value = false;
				IsDirty = true;
			} else if (value) {
				Bools.InnerList[index].Value = true;
				Bools.InnerList[index].WhoOwner = whoOwner;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Returns the index of the first entry where both the name and who match, or -1 when none
		/// does.
		/// </summary>
		private int FindTriggerIndex(string name, string who) {
			int index = -1;
			for (int i = 0; i < Triggers.Total; ++i) {
				if (Triggers[i].Key == name && Triggers[i].Value == who) {
					index = i;
					break;
				}
			}
			return index;
		}
	}
}
