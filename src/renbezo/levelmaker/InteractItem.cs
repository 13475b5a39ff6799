using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace renbezo.levelmaker
{
    /// <summary>
    /// 基本交互物属性
    /// </summary>
    [Serializable]
    public class InteractItem : IDataCell, ICloneable
    {
        /// <summary>
        /// 交互物类型，自定义，与资源库对应
        /// </summary>
        public InteractItemType type = InteractItemType.None;
        /// <summary>
        /// 模型id
        /// </summary>
        public int modelId = 0;
        /// <summary>
        /// 显示名称，从资源库读取，以id索引
        /// </summary>
        public string displayName = string.Empty;
        /// <summary>
        /// 交互物位置
        /// </summary>
        public Vector3 position = new Vector3();
        /// <summary>
        /// 旋转
        /// </summary>
        public Vector3 rotation = new Vector3();
        /// <summary>
        /// 缩放
        /// </summary>
        public Vector3 scale = new Vector3();
        /// <summary>
        /// 模式
        /// </summary>
        public InteractModel mode = InteractModel.Touch;
        public string simpleData = string.Empty;
        public string simpleData2 = string.Empty;
        public string simpleData3 = string.Empty;
        /// <summary>
        /// 参数列表
        /// </summary>
        public List<InteractItemParam> parameters = new List<InteractItemParam>();

        public enum InteractModel
        {
            /// <summary>
            /// 触碰，完美冲刺状态下有效
            /// </summary>
            Touch,
            /// <summary>
            /// 点击，正常状态下有效
            /// </summary>
            Tap,
            /// <summary>
            /// 触碰和点击
            /// </summary>
            TouchAndTap,
        }
        public object Clone()
        {
            InteractItem ii = new InteractItem();
            ii.type = this.type;
            ii.modelId = this.modelId;
            ii.displayName = this.displayName;
            ii.position = this.position;
            ii.rotation = this.rotation;
            ii.scale = this.scale;
            ii.mode = this.mode;
            ii.simpleData = this.simpleData;
            ii.simpleData2 = this.simpleData2;
            ii.simpleData3 = this.simpleData3;
            ii.parameters = new List<InteractItemParam>();
            this.parameters.ForEach((InteractItemParam p) =>
            {
                ii.parameters.Add(p.Clone() as InteractItemParam);
            });
            return ii;
        }

        public override Hashtable SerializeTable()
        {
            Hashtable ht = new Hashtable();
            if (type != InteractItemType.None)
            {
                ht["type"] = type.ToString();
            }
            if (modelId != 0)
            {
                ht["modelId"] = modelId;
            }
            if (displayName != string.Empty)
            {
                ht["displayName"] = displayName;
            }
            if (position.x != 0f || position.y != 0f || position.z != 0f)
            {
                ht["position"] = position.SerializeTable();
            }
            if (rotation.x != 0f || rotation.y != 0f || rotation.z != 0f)
            {
                ht["rotation"] = rotation.SerializeTable();
            }
            if (scale.x != 0f || scale.y != 0f || scale.z != 0f)
            {
                ht["scale"] = scale.SerializeTable();
            }
            if (mode != InteractModel.Touch)
            {
                ht["mode"] = mode.ToString();
            }
            if (simpleData != string.Empty)
            {
                ht["simpleData"] = simpleData;
            }
            if (simpleData2 != string.Empty)
            {
                ht["simpleData2"] = simpleData2;
            }
            if (simpleData3 != string.Empty)
            {
                ht["simpleData3"] = simpleData3;
            }
            ht["parameters"] = this.SerializeParams();
            return ht;
        }

        protected override IDataCell Deserialize(string json)
        {
            Hashtable _table = MiniJSON_ForLM.JsonDecode(json) as Hashtable;
            if (_table.ContainsKey("type"))
            {
                type = Utility.StringToEnum(_table["type"].ToString(), InteractItemType.None);
            }
            if (_table.ContainsKey("modelId"))
            {
                modelId = Utility.StringToInt32(_table["modelId"].ToString());
            }
            if (_table.ContainsKey("displayName"))
            {
                displayName = Utility.StringToString(_table["displayName"].ToString());
            }
            if (_table.ContainsKey("position"))
            {
                position = position.DeserializeTable(_table["position"] as Hashtable);
            }
            if (_table.ContainsKey("rotation"))
            {
                rotation = rotation.DeserializeTable(_table["rotation"] as Hashtable);
            }
            if (_table.ContainsKey("scale"))
            {
                scale = scale.DeserializeTable(_table["scale"] as Hashtable);
            }
            if (_table.ContainsKey("mode"))
            {
                mode = Utility.StringToEnum(_table["mode"].ToString(), InteractModel.Touch);
            }
            if (_table.ContainsKey("simpleData"))
            {
                simpleData = Utility.StringToString(_table["simpleData"].ToString());
            }
            if (_table.ContainsKey("simpleData2"))
            {
                simpleData2 = Utility.StringToString(_table["simpleData2"].ToString());
            }
            if (_table.ContainsKey("simpleData3"))
            {
                simpleData3 = Utility.StringToString(_table["simpleData3"].ToString());
            }
            if (_table.ContainsKey("parameters"))
            {
                this.parameters = this.DeserializeParams(_table["parameters"] as ArrayList);
            }
            return this;
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetParam<T>() where T : InteractItemParam
        {
            foreach (var p in this.parameters)
            {
                if (p is T)
                {
                    return p as T;
                }
            }
            return null;
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T AddParam<T>() where T : InteractItemParam, new()
        {
            var p = this.GetParam<T>();
            if (p == null)
            {
                p = new T();
                this.parameters.Add(p);
            }
            return p;
        }

        /// <summary>
        /// 移除参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool RemoveParam<T>() where T : InteractItemParam
        {
            var p = this.GetParam<T>();
            if (p == null)
            {
                return false;
            }
            this.parameters.Remove(p);
            return true;
        }

        private ArrayList SerializeParams()
        {
            ArrayList list = new ArrayList();
            foreach (var p in this.parameters)
            {
                list.Add(p.SerializeTable());
            }
            return list;
        }

        private List<InteractItemParam> DeserializeParams(ArrayList list)
        {
            List<InteractItemParam> dp = new List<InteractItemParam>();
            if (list != null)
            {
                foreach (Hashtable item in list)
                {
                    var p = new InteractItemParam().DeserializeTable(item);
                    var param = Utility.CreateInteractItemParam(p.paramType);
                    dp.Add(param.DeserializeTable(item));
                }
            }
            return dp;
        }
    }

    /// <summary>
    /// 有参交互物属性
    /// </summary>
    [Serializable]
    public class InteractItemParam : IDataCell, ICloneable
    {
        public string paramType;
        public string innerJson;
        public InteractItemParam()
        {
            paramType = this.GetType().Name;
        }
        public virtual object Clone()
        {
            var clone = Utility.CreateInteractItemParam(paramType);
            // A parameter made in code was never deserialized, so it has no JSON to copy.
            return innerJson == null ? clone : clone.Deserialize(innerJson);
        }
        public override Hashtable SerializeTable()
        {
            Hashtable ht = new Hashtable();
            ht["paramType"] = paramType;
            return ht;
        }
        protected override IDataCell Deserialize(string json)
        {
            Hashtable _table = MiniJSON_ForLM.JsonDecode(json) as Hashtable;
            this.DeserializeTable(_table);
            return this;
        }
        public virtual InteractItemParam DeserializeTable(Hashtable data)
        {
            this.innerJson = MiniJSON_ForLM.JsonEncode(data);
            if (data.ContainsKey("paramType"))
            {
                this.paramType = Utility.StringToString(data["paramType"].ToString());
            }
            return this;
        }
    }
}
