/*
 * Tags a class or enum with a display label and sort index; GetSMClassDict fills ClassType with
 * the tagged type and orders its results by Index.
 */
using System;

namespace renbezo.storymaker
{
    /// <summary>
    /// StoryMaker特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class
        | AttributeTargets.Enum)]
    public class SMClassAttribute : Attribute
    {
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// 显示序号
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// class类型
        /// </summary>
        public Type ClassType { get; set; }

        /// <summary>
        /// Both values are fixed at construction; only ClassType is settable afterward.
        /// </summary>
        public SMClassAttribute(string desc, int idx)
        {
            Description = desc;
            Index = idx;
        }
    }
}
