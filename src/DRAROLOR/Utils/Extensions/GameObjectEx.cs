using UnityEngine;

namespace com.lordazo.DRAROLOR.Utils.Extensions
{
	/// <summary>
	/// Lookups of scene objects and of children by name.
	/// </summary>
	public static class GameObjectEx
	{
		/// <summary>
		/// The component T of the active scene object named goName, or null when there is no such
		/// object or it has no T.
		/// </summary>
		public static T Find<T>(string goName) where T : Component
		{
			GameObject go = GameObject.Find(goName);
			if (go == null)
			{
				return null;
			}

			return go.GetComponent<T>();
		}

		/// <summary>
		/// Depth-first search below parent for a transform named name; null when none is found.
		/// </summary>
		public static Transform FindInChildrenRecursively(this Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == name)
				{
					return child;
				}

				Transform found = FindInChildrenRecursively(child, name);
				if (found != null)
				{
					return found;
				}
			}

			return null;
		}
	}
}
