/*
 * Lazily resolves one component of type T: the first one found in loaded scenes, with an error
 * logged if there are several, or else one on a new object that is hidden and not saved.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : Component
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            // Unity's null check also treats a destroyed component as null, so a destroyed
            // instance is looked up again.
            if (_instance == null)
            {
                T[] instances = FindObjectsOfType(typeof(T)) as T[];

                if (instances.Length > 0)
                {
                    _instance = instances[0];
                }

                if (instances.Length > 1)
                {
                    Debug.LogError("There is more than one " + typeof(T).Name + " in the scene.");
                }

                if (_instance == null)
                {
                    GameObject gameObject = new GameObject();
                    gameObject.hideFlags = HideFlags.HideAndDontSave;
                    _instance = gameObject.AddComponent<T>();
                }
            }

            return _instance;
        }
    }
}
