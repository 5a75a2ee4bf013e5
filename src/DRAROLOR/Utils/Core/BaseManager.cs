using UnityEngine;

namespace com.lordazo.DRAROLOR.Utils.Core
{
	/// <summary>
	/// Base of the scene managers. The Unity messages are public and virtual so subclasses can
	/// extend them and call the base; Initialize is the hook a subclass calls once it is set up.
	/// </summary>
	public class BaseManager : MonoBehaviour
	{
		public virtual void Awake()
		{
		}

		public virtual void Start()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void LateUpdate()
		{
		}

		protected virtual void Initialize()
		{
		}
	}
}
