/*
 * Holds a story data asset and a resource file name, with no behaviour of its own.
 */
using UnityEngine;

namespace renbezo.storymaker
{ 
    public class StoryMaker : MonoBehaviour
    {
        public SMAssets data;
       
        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName ="Story-1-1";
    }

}
