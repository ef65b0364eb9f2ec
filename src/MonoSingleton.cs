/*
 * Publishes each subclass through a static Instance set in Awake, so the last one to wake wins.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
	public static T Instance { get; protected set; }

	protected virtual void Awake()
	{
		Instance = this as T;
	}
}
