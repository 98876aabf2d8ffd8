using UnityEngine;

/// <summary>
/// Base of the managers that live once and across scenes. GetInstance finds the live T when first
/// asked (null while there is none); Awake keeps the object when a scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
