/*
 * Lazy shared instance of a plain class, created through Activator on first read; T needs a public
 * parameterless constructor.
 */
using UnityEngine;

public class Singleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)System.Activator.CreateInstance(typeof(T));
            }
            return instance;
        }
    }
}
