/*
 * Generic MonoBehaviour base that keeps one instance of T alive across scene loads. Instance
 * returns the cached object or one obtained through FindSingleton. That object is either found in
 * the scene, loaded from a Resources prefab named by PrefabAttribute or the type name, or created
 * on a new GameObject. Awake keeps the first instance, marks it to survive loads and calls
 * OnAwake, while later copies destroy their GameObject.
 */
using UnityEngine;
using System;
using System.Reflection;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour 
{
	protected static T instance;

	public static T Instance 
	{
		get
		{
			if(instance == null)
			{
				instance = FindSingleton();
			}
			
			return instance;
		}
	}
	
	void Awake() 
	{
		if(instance == null) {
			//If I am the first instance, make me the Singleton
			instance = GetComponent<T>();
			DontDestroyOnLoad(gameObject);
			OnAwake();
		} else{
			//Singleton was already created
			Debug.LogWarning("Singleton for class " + typeof(T).ToString() + " already created. Destroying " + name);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Hook for subclasses, run only on the instance that Awake keeps.
	/// </summary>
	protected virtual void OnAwake()
	{


	}


	protected static T FindSingleton()
	{
		instance = FindObjectOfType<T>();
		
		if(instance == null)
		{
			Type type = typeof(T);
			
			bool hasPrefabAttribute = Attribute.IsDefined(type, typeof(PrefabAttribute));
			
			if(hasPrefabAttribute) 
			{
				PrefabAttribute prefabAttr = (PrefabAttribute)Attribute.GetCustomAttribute(type, typeof(PrefabAttribute));
				
				string prefabname = prefabAttr.Name;
				
				GameObject go = null;
				
				string typename = type.ToString();
				
				try
				{
					// An empty attribute name falls back to the type's full name as the resource
					// path.
					if(prefabname != string.Empty)
					{
						go = (GameObject)Instantiate(Resources.Load(prefabname, typeof(GameObject)));
					}
					else
					{
						go = (GameObject)Instantiate(Resources.Load(typename, typeof(GameObject)));	
					}
					
					go.name = type.ToString();
				}
				catch(Exception e)
				{
					Debug.LogError("could not instantiate prefab even though prefab attribute was set: " + e.Message + "\n" + e.StackTrace);
				}				
				
				return go.GetComponent<T>();
			}
			else
			{
				GameObject go = new GameObject(type.ToString());
				return go.AddComponent<T>();
			}
		}
		
		return instance;
	}
}
