using UnityEngine;

/// <summary>
/// Base of the managers: Instance is the live object of T, or a new GameObject carrying T when
/// there is none. The managers keep themselves across scenes with DontDestroyOnLoad.
/// </summary>
public class BQSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
