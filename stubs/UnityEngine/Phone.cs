// Stand-in of the phone: the Java bridge (AndroidJavaClass, AndroidJavaObject). It answers
// com.unity3d.player.UnityPlayer.currentActivity and its getPackageManager; no app package is
// installed, so getPackageInfo throws.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the Java bridge: only UnityPlayer.currentActivity and that activity's
    /// getPackageManager answer, while getPackageInfo and every other call throw
    /// AndroidJavaException.
    /// </summary>
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (className == "android.app.Activity" && methodName == "getPackageManager")
            {
                return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
            }
            if (className == "android.content.pm.PackageManager" && methodName == "getPackageInfo")
            {
                throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " in " + className);
        }

        public virtual T GetStatic<T>(string fieldName)
        {
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }

        /// <summary>
        /// Empty here; in Unity, Dispose releases the Java object's reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string name;

        public AndroidJavaClass(string className) : base(className)
        {
            name = className;
        }

        public override T GetStatic<T>(string fieldName)
        {
            if (name == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            }
            return base.GetStatic<T>(fieldName);
        }
    }
}
