using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using renbezo.levelmaker;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace renbezo.levelmaker
{
    /// <summary>
    /// 可交互物品
    /// </summary>
    [SelectionBase]
    public class LevelItem : MonoBehaviour
    {
        public bool enableDrawLine;
        [SerializeField]
        InteractItem _data = new InteractItem();
        [SerializeField]
        IIParam_Collider _param_Collider = new IIParam_Collider();
        [SerializeField]
        IIParam_Move _param_Move = new IIParam_Move();
        [SerializeField]
        IIParam_Camera _param_Camera = new IIParam_Camera();
        [SerializeField]
        bool enableMove;
        [SerializeField]
        bool enableCamera;
        [SerializeField]
        bool enableCollider = true;
        [HideInInspector]
        public GameObject child = null;
        Color pathColor = new Color32(0, 255, 255, 255);

        string[] wallNames = new string[]
        {
             "GG_LeftDown"
            ,"GG_RightDown"
            ,"GG_UpLeft"
            ,"GG_UpRight"
        };
        /// <summary>
        /// 返回父物体LevelMaker
        /// </summary>
        public LevelMaker LMParent
        {
            get
            {
                LevelMaker lm = null;
                if (transform.parent)
                {
                    lm = transform.parent.GetComponent<LevelMaker>();
                }
                if (lm == null)
                {
                    lm = LevelMaker.Instances;
                }
                return lm;
            }
        }
        private void Awake()
        {
            WriteParams();
        }

        public bool pathVisible
        {
            get
            {
                return this.enableMove;
            }
        }
        public InteractItem InnerData
        {
            get
            {
                WriteParams();
                return _data;
            }
            set
            {
                _data = value;
                ReadParams();
            }
        }

        /// <summary>
        /// 将数据写入InteractItem
        /// </summary>
        void WriteParams()
        {
            _data.position = LMParent.transform.InverseTransformPoint(transform.position);
            _data.rotation = transform.rotation.eulerAngles;
            _data.scale = transform.lossyScale;
            _data.parameters.Clear();
            if (enableCollider)
            {
                _data.parameters.Add(_param_Collider);
            }
            if (enableMove)
            {
                _data.parameters.Add(_param_Move);
            }
            if (enableCamera)
            {
                _data.parameters.Add(_param_Camera);
            }
            OnWriteSimpleData();
        }

        /// <summary>
        /// 将InteractItem中的数据读取到LevelItem中
        /// </summary>
        void ReadParams()
        {
            transform.position = LMParent.transform.TransformPoint(_data.position);
            transform.rotation = Quaternion.Euler(_data.rotation);
            transform.localScale = _data.scale;
            if (resName != string.Empty)
            {
                LoadItem(resName);
            }
            else if (child)
            {
                DestroyImmediate(child);
            }
            gameObject.name = _data.type.ToString();
            enableCollider = false;
            enableMove = false;
            enableCamera = false;
            foreach (var p in _data.parameters)
            {
                if (p is IIParam_Collider)
                {
                    _param_Collider = p as IIParam_Collider;
                    if (_param_Collider.colliderType == IIParam_Collider.ColliderType.Box || _param_Collider.colliderType == IIParam_Collider.ColliderType.Auto)
                    {
                        if (_param_Collider.colliderType == IIParam_Collider.ColliderType.Auto)
                        {
                            var bounds = Utility.GetBounds(gameObject);
                            _param_Collider.center = bounds.center;
                            _param_Collider.size = bounds.size;
                            if (_param_Collider.size.x < 0.01f)
                            {
                                _param_Collider.size.x = 0.5f;
                            }
                        }
                        var c = this.AddMissingComponent<BoxCollider>();
                        c.center = _param_Collider.center;
                        c.size = _param_Collider.size;
                    }
                    else if (_param_Collider.colliderType == IIParam_Collider.ColliderType.Sphere)
                    {
                        var c = this.AddMissingComponent<SphereCollider>();
                        c.center = _param_Collider.center;
                        c.radius = _param_Collider.radius;
                    }
                    else if (_param_Collider.colliderType == IIParam_Collider.ColliderType.Mesh)
                    {
                        var c = this.AddMissingComponent<MeshCollider>();
                        c.sharedMesh = Utility.CombineMeshes(gameObject, transform.worldToLocalMatrix);
                    }
                    enableCollider = true;
                }
                else if (p is IIParam_Move)
                {
                    _param_Move = p as IIParam_Move;
                    enableMove = true;
                }
                else if (p is IIParam_Camera)
                {
                    _param_Camera = p as IIParam_Camera;
                    enableCamera = true;
                }
            }
            if (!enableCollider)
            {
                Destroy(transform.GetComponent<Collider>());
            }
            OnReadSimpleData();
        }

        private T AddMissingComponent<T>() where T : Collider
        {
            var c = gameObject.GetComponent<Collider>();
            if (GetComponent<Collider>() == null)
            {
                c = gameObject.AddComponent<T>();
            }
            else if (c.GetType() != typeof(T))
            {
                Destroy(GetComponent<Collider>());
                c = gameObject.AddComponent<T>();
            }
            return c as T;
        }

        /// <summary>
        /// 读取读取LevelItem，更新其中的InteractItem
        /// </summary>
        public void UpdateData()
        {
            WriteParams();
            InnerData = _data;
        }

        /// <summary>
        /// 对应的资源名
        /// </summary>
        public string resName
        {
            get
            {
                return _data.type.ToString();
            }
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="name">资源名</param>
        public void LoadItem(string name)
        {
            if (!LMParent)
            {
                return;
            }
            if (string.IsNullOrEmpty(name) || name == InteractItemType.None.ToString())
            {
                return;
            }
            LMParent.downloadHelper.LoadItem(name, (GameObject prefab) =>
             {
                 if (child)
                 {
                     DestroyImmediate(child);
                 }
                 if (prefab == null)
                 {
                     return;
                 }
                 GameObject go = Instantiate(prefab);
                 go.transform.parent = transform;
                 go.transform.localPosition = Vector3.zero;
                 go.transform.localScale = prefab.transform.localScale;
                 go.transform.localRotation = prefab.transform.localRotation;
                 child = go;
             });
        }

        /// <summary>
        /// 本地空间坐标
        /// </summary>
        public Vector3[] LocalPoints
        {
            get
            {
                var ps = new Vector3[_param_Move.points.Count];
                for (int i = 0; i < _param_Move.points.Count; i++)
                {
                    ps[i] = transform.TransformPoint(_param_Move.points[i]);
                }
                return ps;
            }
            set
            {
                if (value.Length == _param_Move.points.Count)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        _param_Move.points[i] = transform.InverseTransformPoint(value[i]);
                    }
                }
            }
        }

        public void SetLocalPoint(int idx, Vector3 v3)
        {
            if (idx < _param_Move.points.Count)
            {
                _param_Move.points[idx] = transform.InverseTransformPoint(v3);
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (pathVisible && _param_Move.points.Count > 1)
            {
                var ps = LocalPoints;
                for (int i = 0; i < ps.Length - 1; i++)
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawLine(ps[i], ps[i + 1]);
                }
            }
            BoxCollider box = GetComponent<Collider>() as BoxCollider;
            if (box != null)
            {
                Gizmos.color = new Color(0, 0, 0, 0.2f);
                Gizmos.matrix = transform.localToWorldMatrix;
                Gizmos.DrawCube(box.center, box.size);
            }
            OnItemDraw(_data);
        }

        void OnItemDraw(InteractItem data)
        {
            if (!enableDrawLine)
            {
                return;
            }
        }

        /// <summary>
        /// 根据simpleData还原子物体状态
        /// </summary>
        void OnReadSimpleData()
        {
            if (_data.type == InteractItemType.Wall || _data.type == InteractItemType.NoBorderWall)
            {
                if (!string.IsNullOrEmpty(_data.simpleData3))
                {
                    try
                    {
                        SimpleData sd = new SimpleData { positions = new Vector3[wallNames.Length] };
                        JsonUtility.FromJsonOverwrite(_data.simpleData3, sd);
                        for (int i = 0; i < wallNames.Length; i++)
                        {
                            var trans = Helper.FindChildByName(transform, wallNames[i]);
                            if (trans == null)
                            {
                                return;
                            }
                            trans.position = sd.positions[i];
                        }
                    }
                    catch (Exception)
                    {
                        _data.simpleData3 = string.Empty;
                        Debug.Log("simpleData3已重置");
                    }
                }
            }
            else if (_data.type == InteractItemType.ColorBox)
            {
                try
                {
                    MeshRenderer mr = Helper.FindChildByName(transform, "S03_Box01").GetComponent<MeshRenderer>();
                    MeshRenderer mr2 = Helper.FindChildByName(transform, "S03_Box01_Light").GetComponent<MeshRenderer>();
                    string[] ss = _data.simpleData3.Split(',');
                    Color32 color = new Color32(0, 0, 0, 255);
                    byte.TryParse(ss[0], out color.r);
                    byte.TryParse(ss[1], out color.g);
                    byte.TryParse(ss[2], out color.b);
                    byte.TryParse(ss[3], out color.a);
                    mr.material.color = color;
                    mr2.material.SetColor("_TintColor", color);
                }
                catch (Exception)
                {
                    _data.simpleData3 = string.Empty;
                    Debug.Log("simpleData3已重置");
                }
            }
            else if (_data.type == InteractItemType.Star || _data.type == InteractItemType.Star2)
            {
                var p = 0f;
                try
                {
                    Transform tran = Helper.FindChildByName(transform, "Network_Point");
                    float.TryParse(_data.simpleData2, NumberStyles.Float, CultureInfo.InvariantCulture, out p);
                    tran.localPosition = new Vector3(0, p, 0);
                }
                catch (Exception)
                {
                    _data.simpleData2 = string.Empty;
                    Debug.Log("simpleData2已重置");
                }
                try
                {
                    Transform tran = Helper.FindChildByName(transform, "Network_Point_Mirror");
                    if (!string.IsNullOrEmpty(_data.simpleData3))
                    {
                        var list = this._data.simpleData3.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToList();
                        tran.localPosition = new Vector3(list[0], list[1], list[2]);
                    }
                    else
                    {
                        tran.localPosition = new Vector3(0, -p, 0);
                    }
                }
                catch (Exception)
                {
                    Debug.Log("simpleData3已重置");
                    _data.simpleData3 = string.Empty;
                }
            }
        }

        /// <summary>
        /// 将子物体状态写入simpleData
        /// </summary>
        void OnWriteSimpleData()
        {
            if (_data.type == InteractItemType.Wall || _data.type == InteractItemType.NoBorderWall)
            {
                SimpleData sd = new SimpleData { positions = new Vector3[wallNames.Length] };
                for (int i = 0; i < wallNames.Length; i++)
                {
                    var trans = Helper.FindChildByName(transform, wallNames[i]);
                    if (trans == null)
                    {
                        return;
                    }
                    sd.positions[i] = trans.position;
                }
                _data.simpleData3 = JsonUtility.ToJson(sd);
            }
        }
    }
}
