/*
 * Holds the collider settings an interact item uses to build its physics collider. It uses the
 * same sparse storage as the other parameter classes: defaults are left out when writing, and
 * missing keys keep the current values when reading. ScenceInteractItem.SetCollider reads these
 * fields, and it builds a Box collider when colliderType is Default.
 */
using System.Collections;
using UnityEngine;

namespace renbezo.levelmaker
{
    [System.Serializable]
    public class IIParam_Collider : InteractItemParam
    {
        public enum ColliderType
        {
            /// <summary>
            /// Auto shares this value, so both names give the same member.
            /// </summary>
            Default,
            /// <summary>
            /// The level editor's name for Default: its box is fitted to the renderers.
            /// </summary>
            Auto = Default,
            Box,
            Sphere,
            Mesh,
        }
        /// <summary>
        /// These defaults must match the checks in IsDefault and SerializeTable.
        /// </summary>
        public ColliderType colliderType = ColliderType.Default;
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.zero;
        public float radius = 0;
        /// <summary>
        /// Defaults to true, so only a false value gets written.
        /// </summary>
        public bool isTrigger = true;
        public override object Clone()
        {
            var result = base.Clone() as IIParam_Collider;
            result.colliderType = this.colliderType;
            result.center = this.center;
            result.size = this.size;
            result.radius = this.radius;
            result.isTrigger = this.isTrigger;
            return result;
        }

        public override bool IsDefault
        {
            get 
                { return 
                    this.colliderType == ColliderType.Default && 
                    this.center.IsDefault() && 
                    this.size.IsDefault() &&
                    this.radius == 0 &&
                    isTrigger == true;
                }
        }

        public override Hashtable SerializeTable()
        {
            Hashtable t = base.SerializeTable();
            if (this.colliderType != ColliderType.Default)
                t["colliderType"] = this.colliderType.ToString();
            if (this.center.x != 0 || this.center.y != 0 || this.center.z != 0)
                t["center"] = Vector3Extend.SerializeTable(this.center);
            if (this.size.x != 0 || this.size.y != 0 || this.size.z != 0)
                t["size"] = Vector3Extend.SerializeTable(this.size);
            if (this.radius != 0)
                t["radius"] = this.radius;
            // Written only when false, e.g. "isTrigger": false; a missing key leaves the current
            // value, which is true on a fresh instance.
            if (this.isTrigger != true)
                t["isTrigger"] = this.isTrigger;
            return t;
        }

        public override InteractItemParam DeserializeTable(Hashtable data)
        {
            base.DeserializeTable(data);

            if (data.ContainsKey("colliderType"))
                this.colliderType = Utility.StringToEnum<ColliderType>(data["colliderType"].ToString());
            if (data.ContainsKey("center"))
                this.center = Vector3Extend.DeserializeTable(new Vector3(), data["center"] as Hashtable);
            if (data.ContainsKey("size"))
                this.size = Vector3Extend.DeserializeTable(new Vector3(), data["size"] as Hashtable);
            if (data.ContainsKey("radius"))
                this.radius = Utility.StringToSingle(data["radius"].ToString());
            if (data.ContainsKey("isTrigger"))
                this.isTrigger = Utility.StringToBoolean(data["isTrigger"].ToString());

            return this;
        }
    }

}
