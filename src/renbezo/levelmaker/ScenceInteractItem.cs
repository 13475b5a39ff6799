/*
 * Component on each interact object placed in the scene. Assigning InnerData sets the transform,
 * builds a collider from the item's IIParam_Collider, sets the layer and attaches a control
 * component found by reflection. Trigger and collision events, when the item's mode allows touch,
 * work out which side was touched and SendMessage to the other object; ScenceInteractReceiver
 * handles those messages. ChangeItemType strips and rebuilds the object for a new type, and
 * FallToEarth finds the ground under a point.
 */
using DG.Tweening.Plugins;
using UnityEngine;

namespace renbezo.levelmaker
{
    public class ScenceInteractItem : MonoBehaviour
    {
        public enum TouchSide { None, Up, Down, Forward, Back, Right, Left }
        public TouchSide touchSide;
        public Vector3 colliderSize = Vector3.one;
        public bool autoRecycle = true;

        [SerializeField]
        private InteractItem _data = new InteractItem();

        private void CalcSide(Transform other)
        {
            // Direction from this item to a point 0.3 units above the other object, in this item's
            // local space, normalized to a unit vector.
            Vector3 tV = transform.InverseTransformPoint(other.position + Vector3.up*0.3f).normalized;

            // Each threshold is the cosine of the angle from an axis to the box's edge. With
            // colliderSize (1, 1, 1) each is cos(45°) ≈ 0.707. With (2, 1, 4), maxUDCos =
            // cos(atan(4)) ≈ 0.243, so Up covers about 76° around the up axis.
            var maxUDCos = Mathf.Cos(Mathf.Atan(colliderSize.z/colliderSize.y));
            var maxFBCos = Mathf.Cos(Mathf.Atan(colliderSize.y/colliderSize.z));
            var maxRLCos = Mathf.Cos(Mathf.Atan(colliderSize.y/colliderSize.x));
            // Checked in the order up/down, forward/back, right/left. If no test passes, touchSide
            // keeps its previous value.
            if (Vector3.Dot(tV, Vector3.up) > maxUDCos)
                touchSide = TouchSide.Up;
            else if (Vector3.Dot(tV, Vector3.down) > maxUDCos)
                touchSide = TouchSide.Down;
            else if (Vector3.Dot(tV, Vector3.forward) > maxFBCos)
                touchSide = TouchSide.Forward;
            else if (Vector3.Dot(tV, Vector3.back) > maxFBCos)
                touchSide = TouchSide.Back;
            else if (Vector3.Dot(tV, Vector3.right) > maxRLCos)
                touchSide = TouchSide.Right;
            else if (Vector3.Dot(tV, Vector3.left) > maxRLCos)
                touchSide = TouchSide.Left;
        }

        /// <summary>
        /// The setter order matters. The transform is set before the collider so a mesh collider is
        /// built in the new pose, and the controller comes last so Begin sees fully applied data.
        /// Position is set in world space, while rotation and scale are local.
        /// </summary>
        public InteractItem InnerData
        {
            get { return _data; }
            set
            {
                _data = value;
                transform.position = _data.position;
                transform.localRotation = Quaternion.Euler(_data.rotation);
                transform.localScale = _data.scale;
                SetCollider();
                NGUITools.SetLayer(gameObject, LayerDefine_C.ScenceInteract);
                SetController();
            }
        }

        public void SetCollider()
        {
            // Items without a collider parameter get no collider here.
            var colliderParam = _data.GetParam<IIParam_Collider>();
            if (colliderParam == null)
                return;

            IIParam_Collider.ColliderType cType =
                colliderParam.colliderType == IIParam_Collider.ColliderType.Default ? IIParam_Collider.ColliderType.Box : colliderParam.colliderType;

            if (cType == IIParam_Collider.ColliderType.Mesh)
            {
                // AddMissingComponent reuses an existing collider, so reassigning InnerData
                // updates it instead of stacking a new one.
                var meshCollider = NGUITools.AddMissingComponent<MeshCollider>(gameObject);
                meshCollider.sharedMesh = Utility.CombineMeshes(gameObject, transform.worldToLocalMatrix);
                meshCollider.isTrigger = colliderParam.isTrigger;
            }
            else if (cType == IIParam_Collider.ColliderType.Box)
            {
                var boxCollider = NGUITools.AddMissingComponent<BoxCollider>(gameObject);
                boxCollider.center = colliderParam.center;
                boxCollider.size = colliderParam.size;
                // Only the box branch updates colliderSize; sphere and mesh items keep whatever
                // value CalcSide used before.
                colliderSize = boxCollider.size;
                boxCollider.isTrigger = colliderParam.isTrigger;
            }
            else if (cType == IIParam_Collider.ColliderType.Sphere)
            {
                var sphereCollider = NGUITools.AddMissingComponent<SphereCollider>(gameObject);
                sphereCollider.center = colliderParam.center;
                sphereCollider.radius = colliderParam.radius;
                sphereCollider.isTrigger = colliderParam.isTrigger;
            }
        }

        void SetController()
        {
            InteractItemType cType = InnerData.type;
            // The class is found by name, e.g. a type value Foo looks up
            // renbezo.levelmaker.Foo_Control. Without an assembly name, Type.GetType searches only
            // the calling assembly and mscorlib.
            System.Type sType = System.Type.GetType("renbezo.levelmaker." + cType.ToString() + "_Control");
            if (sType == null)
            {
                Debug.LogWarning("Not Find Class Define:" + cType.ToString());
                return;
            }
            // An existing control is reused, so each InnerData assignment calls Begin again on the
            // same component.
            SIIControlBase control = gameObject.GetComponent(sType) as SIIControlBase;
            if (control == null)
            {
                control = gameObject.AddComponent(sType) as SIIControlBase;
            }
            control.Begin(this);
        }

        public void ChangeItemType(InteractItemType itemType, int modelId = -1)
        {
            // Hands the object back to the pool, then strips it down to this component and its
            // Transform.
            AssetPoolingBase<InteractAssetManager>.Instance.RecycleSII(this, false);

            var components = gameObject.GetComponents<Component>();
            foreach (var c in components)
            {
                if (c.GetType() != typeof(ScenceInteractItem) && c.GetType() != typeof(Transform))
                {
                    // DestroyImmediate is used because Destroy is deferred to the end of the
                    // frame, and the old colliders and controls would still be found by
                    // AddMissingComponent and GetComponent when InnerData is reassigned below.
                    DestroyImmediate(c);
                }
            }

            // Keeps the old position, rotation and scale and adds a default collider parameter,
            // which SetCollider builds as a Box.
            var ii = new InteractItem();
            ii.type = itemType;
            ii.displayName = "金币";
            ii.position = InnerData.position;
            ii.rotation = InnerData.rotation;
            ii.scale = InnerData.scale;
            ii.AddParam<IIParam_Collider>();
            InnerData = ii;
        }

        /// <summary>
        /// Sends the same message as a touch, but without calling CalcSide, so touchSide is not
        /// updated.
        /// </summary>
        public void InteractWith(GameObject go)
        {
            if (go != null)
                go.SendMessage("OnCloseToScenceInteractItem", this, SendMessageOptions.DontRequireReceiver);
        }

        void OnTriggerEnter(Collider other)
        {
            // A null item or mode Touch counts the same as TouchAndTap, so items with no mode set
            // still react to touch.
            if (InnerData == null || InnerData.mode == InteractItem.InteractModel.Touch || InnerData.mode == InteractItem.InteractModel.TouchAndTap)
            {
                CalcSide(other.transform);
                other.SendMessage("OnCloseToScenceInteractItem", this, SendMessageOptions.DontRequireReceiver);
            }
        }
        void OnTriggerExit(Collider other)
        {
            // No side is calculated on exit; touchSide keeps the value from the last entry.
            if (InnerData == null || InnerData.mode == InteractItem.InteractModel.Touch || InnerData.mode == InteractItem.InteractModel.TouchAndTap)
            {
                other.SendMessage("OnFarAwayScenceInteractItem", this, SendMessageOptions.DontRequireReceiver);
            }

        }

        void OnCollisionEnter(Collision other)
        {
            // Same handling as the trigger events, but the message goes to the colliding
            // GameObject.
            if (InnerData == null || InnerData.mode == InteractItem.InteractModel.Touch || InnerData.mode == InteractItem.InteractModel.TouchAndTap)
            {
                CalcSide(other.transform);
                other.gameObject.SendMessage("OnCloseToScenceInteractItem", this, SendMessageOptions.DontRequireReceiver);
            }
        }

        void OnCollisionExit(Collision other)
        {
            if (InnerData == null || InnerData.mode == InteractItem.InteractModel.Touch || InnerData.mode == InteractItem.InteractModel.TouchAndTap)
            {
                other.gameObject.SendMessage("OnFarAwayScenceInteractItem", this, SendMessageOptions.DontRequireReceiver);
            }
        }
        /// <summary>
        /// 检测下方高度并返回是否成功，下方要有碰撞
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool FallToEarth(ref Vector3 pos)
        {
            RaycastHit hit;
            // Casts 50 units down from 3 units above pos. pos is changed only when true is
            // returned.
            if (Physics.Raycast(pos + Vector3.up * 3f, -Vector3.up, out hit, 50f))
            {
                // If the ray lands on this item itself, a second cast from that hit point gives
                // the surface below the item instead of its top.
                if (hit.transform == transform)
                {
                    if (Physics.Raycast(hit.point, -Vector3.up, out hit, 50f))
                    {
                        pos = hit.point;
                        return true;
                    }
                    return false;
                }
                pos = hit.point;
                return true;
            }
            return false;

        }
    }
}
