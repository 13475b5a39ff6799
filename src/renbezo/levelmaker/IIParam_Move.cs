/*
 * Holds an interact item's path movement: a loop mode, a total time, a list of points and a
 * parallel list of per-segment strings. Unlike the other parameter classes, points and pointParams
 * are always written, even when empty. Clone builds new lists so the copy shares no list with the
 * source. DeserializeTable appends to the existing lists instead of replacing them, so it expects
 * an instance whose lists are empty. LMClientMethod.Move turns these values into an iTween path
 * move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace renbezo.levelmaker
{
	[System.Serializable]
	public class IIParam_Move : InteractItemParam
	{
		public enum MoveModel
		{
			Once,
			Loop,
			Pingpong,
        }
		public MoveModel moveMode = MoveModel.Once;
		public float costTime = 0f;
        public List<Vector3> points = new List<Vector3>();
        public List<string> pointParams = new List<string>();//每段移动路径的特殊技能

        public override object Clone()
        {
			IIParam_Move ii = base.Clone () as IIParam_Move;
            ii.moveMode = this.moveMode;
            ii.costTime = this.costTime;
            ii.points = new List<Vector3>();
            this.points.ForEach((p) => { ii.points.Add(p); });
            ii.pointParams = new List<string>();
            this.pointParams.ForEach((p) => { ii.pointParams.Add(p); });
			return ii;
        }
				
		public override bool IsDefault 
		{
            // pointParams plays no part here; only the mode, the time and an empty point list
            // count.
            get { return this.moveMode == MoveModel.Once && this.costTime == 0 && this.points.Count == 0; }
		}

        public override Hashtable SerializeTable()
        {
            Hashtable t = base.SerializeTable();
            if (this.moveMode != MoveModel.Once)
                t["moveMode"] = this.moveMode.ToString();
            if (this.costTime != 0)
                t["costTime"] = this.costTime;

            List<Hashtable> pList = new List<Hashtable>();
            foreach (Vector3 pos in this.points)
            {
                pList.Add(Vector3Extend.SerializeTable(pos));
            }
            // Each point is written as a vector table inside an ArrayList, giving a JSON array of
            // objects.
            t["points"] = new ArrayList(pList);

            List<string> psList = new List<string>();
            foreach (string s in this.pointParams)
            {
                psList.Add(s);
            }
            t["pointParams"] = new ArrayList(psList);

            return t;
        }

        public override InteractItemParam DeserializeTable(Hashtable data)
        {
            base.DeserializeTable(data);
            
            if (data.ContainsKey("moveMode"))
                this.moveMode = Utility.StringToEnum<MoveModel>(data["moveMode"].ToString());
            if (data.ContainsKey("costTime"))
                this.costTime = Utility.StringToSingle(data["costTime"].ToString());
            // Points are added after any already in the list; reading into a populated instance
            // keeps the old points in front of the new ones.
            if (data.ContainsKey("points"))
            {
                ArrayList l = data["points"] as ArrayList;
                foreach (var item in l)
                {
                    Vector3 pos = Vector3Extend.DeserializeTable(new Vector3(), item as Hashtable);
                    this.points.Add(pos);
                }
            }
            if (data.ContainsKey("pointParams"))
            {
                ArrayList l = data["pointParams"] as ArrayList;
                foreach (var item in l)
                {
                    this.pointParams.Add(Utility.StringToString(item.ToString()));
                }
            }

            return this;
        }
    }
}
