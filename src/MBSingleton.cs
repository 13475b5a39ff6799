/*
 * Gives each subclass type T one shared instance. Instance returns the registered one, finds one
 * in the scene, or creates a new GameObject holding T.
 */
using UnityEngine;

[RequireComponent (typeof(DontDestroy))]
public abstract class MBSingleton <T> : MonoBehaviour where T : MonoBehaviour {
    
    private static T m_Instance;
    private static bool isQuit = false;

    protected MBSingleton () {}

    
    public static T Instance {
        get {
            // After application quit this returns null rather than creating an object during
            // teardown.
            if(isQuit)
            {
                return null;
            }

            if (m_Instance == null) 
            {
                m_Instance = FindObjectOfType(typeof (T)) as T;
                if (m_Instance == null) {
                    m_Instance = new GameObject ("Singleton of " + typeof (T).ToString (),  
                                                 typeof (T)).GetComponent<T>();
                }
            }

            return m_Instance;
        }
    }

    public virtual void Awake() {
        if (m_Instance == null) {
            // The first Awake claims the slot; later instances leave it unchanged.
            m_Instance = this as T;
        }
    }
    public virtual void OnDestroy()
    {
    }

    public virtual void OnApplicationQuit()
    {
        m_Instance = null;
        isQuit = true;
    }
}
