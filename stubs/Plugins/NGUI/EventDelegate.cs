// Stand-in of NGUI: EventDelegate, the call that NGUI makes on an event (a method by name on a
// MonoBehaviour, or a callback set from code).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// A method by name on a target MonoBehaviour (serialized, so prefabs can wire it), with optional
/// arguments, or a callback set from code (not serialized, as in Unity).
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>
    /// An argument of the target method: the object itself, or its field or property named field.
    /// A GameObject given for a Component argument passes its component of that type.
    /// </summary>
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;

        public Parameter()
        {
        }

        internal object GetValue(Type expected)
        {
            object v = obj;
            if (obj != null && !string.IsNullOrEmpty(field))
            {
                v = ReadMember(obj, field);
                if (v == null && obj is GameObject go)
                {
                    foreach (var c in go.GetComponents<Component>())
                    {
                        v = ReadMember(c, field);
                        if (v != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (v is UnityEngine.Object uo && uo == null)
            {
                v = null;
            }
            if (v is GameObject g && typeof(Component).IsAssignableFrom(expected))
            {
                v = g.GetComponent(expected);
            }
            else if (v is Component c && expected == typeof(GameObject))
            {
                v = c.gameObject;
            }
            if (v == null && expected.IsValueType)
            {
                v = Activator.CreateInstance(expected);
            }
            return v;
        }

        static object ReadMember(object target, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var f = target.GetType().GetField(name, flags);
            if (f != null)
            {
                return f.GetValue(target);
            }
            var p = target.GetType().GetProperty(name, flags);
            return p != null && p.CanRead ? p.GetValue(target, null) : null;
        }
    }

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;

    /// <summary>
    /// Removed from its list after it runs once.
    /// </summary>
    public bool oneShot;

    [NonSerialized] Callback mCachedCallback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCachedCallback = call;
    }

    /// <summary>
    /// Has a callback, or a live target and a method name.
    /// </summary>
    public bool isValid
    {
        get { return mCachedCallback != null || mTarget != null && !string.IsNullOrEmpty(mMethodName); }
    }

    /// <summary>
    /// Runs the callback, or calls the method on the target (or, when the target lacks it, on the
    /// first other MonoBehaviour of the target's object that has it). Returns whether it ran.
    /// </summary>
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (!isValid)
        {
            return false;
        }
        MonoBehaviour receiver = mTarget;
        MethodInfo method = FindMethod(receiver.GetType());
        if (method == null)
        {
            foreach (var mb in mTarget.gameObject.GetComponents<MonoBehaviour>())
            {
                method = FindMethod(mb.GetType());
                if (method != null)
                {
                    receiver = mb;
                    break;
                }
            }
        }
        if (method == null)
        {
            Debug.LogError("EventDelegate: no method " + mMethodName + " on " + mTarget.name + " (" + mTarget.GetType().Name + ")");
            return false;
        }
        var ps = method.GetParameters();
        var args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            Type pt = ps[i].ParameterType;
            if (mParameters != null && i < mParameters.Length && mParameters[i] != null)
            {
                args[i] = mParameters[i].GetValue(pt);
            }
            else
            {
                args[i] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
            }
        }
        try
        {
            method.Invoke(receiver, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    MethodInfo FindMethod(Type type)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        int wanted = mParameters == null ? 0 : mParameters.Length;
        MethodInfo any = null;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var m in t.GetMethods(flags))
            {
                if (m.Name != mMethodName || m.IsGenericMethodDefinition)
                {
                    continue;
                }
                if (m.GetParameters().Length == wanted)
                {
                    return m;
                }
                if (any == null)
                {
                    any = m;
                }
            }
        }
        return any;
    }

    bool SameAs(EventDelegate other)
    {
        if (other == null)
        {
            return false;
        }
        if (mCachedCallback != null || other.mCachedCallback != null)
        {
            return mCachedCallback == other.mCachedCallback;
        }
        return ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName;
    }

    /// <summary>
    /// Runs every delegate of the list; an exception is logged and the rest still run; one-shot
    /// delegates are removed after they run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try
                {
                    del.Execute();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (i >= list.Count)
                {
                    break;
                }
                if (list[i] != del)
                {
                    continue;
                }
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            i++;
        }
    }

    /// <summary>
    /// Replaces the list's delegates with the callback.
    /// </summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    /// <summary>
    /// Adds a copy of the delegate unless the list already holds an equal one.
    /// </summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null)
        {
            return;
        }
        foreach (var d in list)
        {
            if (ev.SameAs(d))
            {
                return;
            }
        }
        var copy = new EventDelegate
        {
            mTarget = ev.mTarget,
            mMethodName = ev.mMethodName,
            mParameters = ev.mParameters,
            mCachedCallback = ev.mCachedCallback,
            oneShot = oneShot,
        };
        list.Add(copy);
    }
}
