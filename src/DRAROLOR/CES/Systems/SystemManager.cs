using com.lordazo.DRAROLOR.Core;

namespace com.lordazo.DRAROLOR.CES.Systems
{
	/// <summary>
	/// Runs the systems of an entity world in array order. SystemsActiveOnly lists the systems
	/// that are told about activated entities, SystemsLate those that also run late in the frame.
	/// </summary>
	public class SystemManager
	{
		public EntitySystem[] Systems { get; set; }
		public ActiveSystem[] SystemsActiveOnly { get; set; }
		public IEntitySystemLate[] SystemsLate { get; set; }

		/// <summary>
		/// True once every system has rebuilt its cache of entities.
		/// </summary>
		public bool AllSystemsRecached
		{
			get
			{
				if (Systems != null)
				{
					for (int i = 0; i < Systems.Length; i++)
					{
						if (!Systems[i].IsCached)
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		public void Update()
		{
			if (Systems == null)
			{
				return;
			}

			for (int i = 0; i < Systems.Length; i++)
			{
				Systems[i].Process();
			}
		}

		public void LateUpdate()
		{
			if (SystemsLate == null)
			{
				return;
			}

			for (int i = 0; i < SystemsLate.Length; i++)
			{
				SystemsLate[i].ProcessLate();
			}
		}

		public void Enable()
		{
			if (Systems == null)
			{
				return;
			}

			for (int i = 0; i < Systems.Length; i++)
			{
				Systems[i].Enable();
			}
		}

		/// <summary>
		/// Systems marked AlwaysEnabled stay enabled.
		/// </summary>
		public void Disable()
		{
			if (Systems == null)
			{
				return;
			}

			for (int i = 0; i < Systems.Length; i++)
			{
				if (!Systems[i].AlwaysEnabled)
				{
					Systems[i].Disable();
				}
			}
		}

		public void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState)
		{
			if (Systems == null)
			{
				return;
			}

			for (int i = 0; i < Systems.Length; i++)
			{
				Systems[i].PlayStateChanged(prevState, newState);
			}
		}

		public void OnDrawGizmos()
		{
			if (Systems == null)
			{
				return;
			}

			for (int i = 0; i < Systems.Length; i++)
			{
				Systems[i].OnDrawGizmos();
			}
		}
	}
}
