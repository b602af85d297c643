/*
 * Generic MonoBehaviour base that exposes one static Instance per subclass. A non-persistent
 * object overwrites Instance on every Awake. A persistent one keeps the first instance, destroys
 * later copies and survives scene loads.
 */
using UnityEngine;

public class Singleton<TInstance> : MonoBehaviour where TInstance : Singleton<TInstance>
{
    public static TInstance Instance;
    public bool IsPersistant;

    public virtual void Awake()
    {
        if (IsPersistant)
        {
            if (!Instance)
            {
                Instance = this as TInstance;
            }
            else
            {
                Destroy(transform.gameObject);
            }
            DontDestroyOnLoad(transform.gameObject);
        }
        else Instance = this as TInstance;
    }
}
