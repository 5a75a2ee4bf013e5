/*
 * Runs a coroutine that can hand back a result. The extension method wraps the caller's enumerator
 * in InternalRoutine and starts it on the given MonoBehaviour. The wrapper passes each yield on to
 * Unity, stores the first yielded object whose type is T, or stores an exception. Value returns
 * that result or rethrows the exception. CoroutineHolder lazily creates one host object that
 * persists across scene loads.
 */
using System.Collections;
using UnityEngine;

public class CoroutineHolder : MonoBehaviour {
	private static CoroutineHolder _instance;

	public static CoroutineHolder Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("CoroutineHolder");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<CoroutineHolder>();
			}

			return _instance;
		}
	}
}

public class GenericCoroutine<T> {
	private T returnVal;
	private System.Exception e;

	/// <summary>
	/// Before the routine finishes this returns default(T).
	/// </summary>
	public T Value {
		get {
			if (e != null)
				throw e;

			return this.returnVal;
		}
	}

	public Coroutine coroutine;

	public IEnumerator InternalRoutine(IEnumerator coroutine) {
		while (true) {
			try {
				if (!coroutine.MoveNext())
					break;
			} catch (System.Exception e) {
				this.e = e;
				break;
			}

			object yielded = coroutine.Current;
			// The exact type check means an instance of a subclass of T is passed on to Unity
			// instead of being captured.
			if (yielded != null && yielded.GetType() == typeof(T)) {
				this.returnVal = (T) yielded;
				yield break;
			} else {
				yield return coroutine.Current;
			}
		}
	}
}

public static class MonoBehaviorExt {
	public static GenericCoroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine) {
		GenericCoroutine<T> item = new GenericCoroutine<T>();
		item.coroutine = obj.StartCoroutine(item.InternalRoutine(coroutine));
		return item;
	}
}
