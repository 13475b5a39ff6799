/*
 * Reflection helpers for the story editor and runtime: reading DescriptionAttribute labels off
 * enum fields, listing concrete action classes tagged with SMClassAttribute in index order, and
 * creating an object by type name with constructor arguments. The last is how SMTimeLine turns
 * each action into its executor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace renbezo.storymaker
{
    /// <summary>
    /// StoryMaker工具集合
    /// </summary>
    public class SMTools
    {
        /// <summary>
        /// 获取枚举类型的描述
        /// 和DescriptionAttribute配合使用
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            Type type = value.GetType();
            // Enum.GetName is null for a value with no named member, such as a combined flag
            // value, and the result is then an empty string.
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    DescriptionAttribute attr =
                        Attribute.GetCustomAttribute(field,
                        typeof(DescriptionAttribute)) as
                        DescriptionAttribute;
                    if (attr != null)
                    {
                        return attr.Description;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取枚举类型所有描述
        /// </summary>
        public static string[] GetEnumDescriptions(Type type)
        {
            string[] names = Enum.GetNames(type);
            // Entries stay parallel to Enum.GetNames order; a member without a description is left
            // null here, not empty.
            string[] rtn = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    DescriptionAttribute attr =
                        Attribute.GetCustomAttribute(field,
                        typeof(DescriptionAttribute)) as
                        DescriptionAttribute;

                    if (attr != null)
                    {
                        rtn[i] = attr.Description;
                    }
                }
            }
            return rtn;
        }

        /// <summary>
        /// 获取StoryMakerClass特性中标记的类型
        /// </summary>
        /// <param name="classType">基类型</param>
        /// <returns>描述,类型</returns>
        public static Dictionary<string, Type> GetSMClassDict(Type classType)
        {
            Dictionary<string, Type> rtn = new Dictionary<string, Type>();
            List<SMClassAttribute> list = new List<SMClassAttribute>();
            //获取当前应用程序域中，所有程序集中的所有类型
            var assemblys = AppDomain.CurrentDomain.GetAssemblies();
            for (int j = 0; j < assemblys.Length; j++)
            {
                var types = assemblys[j].GetTypes();
                for (int i = 0; i < types.Length; i++)
                {
                    Type t = types[i];
                    //筛选出继承父类，并且去除抽象类
                    if (t.IsSubclassOf(classType) && !t.IsAbstract)
                    {
                        //获取当前类型定义的SMClassAttribute特性
                        object[] objs = t.GetCustomAttributes(
                            typeof(SMClassAttribute), false);
                        if (objs != null && objs.Length > 0)
                        {
                            SMClassAttribute attr = (SMClassAttribute)objs[0];
                            // The tagged type is stored on the attribute so sorting carries type
                            // and label together.
                            attr.ClassType = t;
                            list.Add(attr);
                        }
                    }
                }
            }
            // For SMAction, Index 1 to 9 orders Born, Animation, Move, Rotate, Audio, CameraFocus,
            // CameraMove, Particle, Talk.
            list.Sort(delegate (SMClassAttribute x, SMClassAttribute y)
            {
                return x.Index.CompareTo(y.Index);
            });

            for (int i = 0; i < list.Count; i++)
            {
                // Two tagged classes with the same Description make Add throw ArgumentException.
                rtn.Add(list[i].Description, list[i].ClassType);
            }
            return rtn;
        }

        /// <summary>
        /// 根据类型名字创建对象实例
        /// </summary>
        public static T CreateObjectByFullName<T>(string classFullName, params object[] param)
        {
            try
            {
                // Only the assembly holding this class is searched; a name not found there gives
                // default, null for reference types.
                Type type = System.Reflection.Assembly.GetExecutingAssembly().GetType(classFullName);
                if (type == null)
                {
                    return default(T);
                }
                // Activator picks the constructor matching the argument types; a missing
                // constructor or one that throws is logged below and yields default instead of
                // propagating.
                return (T)System.Activator.CreateInstance(type, param);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return default(T);
            }

        }
    }
}
