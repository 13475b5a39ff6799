/*
 * Holds an interact item's camera-effect settings and stores them sparsely. SerializeTable writes
 * a key only when its field differs from its default. DeserializeTable reads only the keys that
 * are present, so a missing key leaves the field as it was. The defaults in the field
 * initializers, the skip checks in SerializeTable and the comparisons in IsDefault all describe
 * the same default state, so changing one default means changing all three. Enum fields are stored
 * by their names.
 */
using System.Collections;
using UnityEngine;

namespace renbezo.levelmaker
{
	[System.Serializable]
	public class IIParam_Camera : InteractItemParam
	{
		/// <summary>
		/// Written with ToString, so saved data depends on the member names rather than their
		/// order.
		/// </summary>
		public enum CameraMode
		{
			ZoomIn,
			ZoomOut,
			ChangePostion,
			ChangeAngle,
			PathMove,
            SetWorldCam,
            DontFollow,
            AlwaysFollow,
		}
        /// <summary>
        /// Also written by name, like CameraMode.
        /// </summary>
        public enum TweenMethod
        {
            Linear,
            Square,
            Random,
            EaseIn,
            EaseOut,
            EaseInEaseOut,
            EaseInStrong,
            EaseOutStrong,
            EaseInEaseOutStrong,
            BackInEaseOut,
            EaseInBackOut,
            BackInBackOut,
            Triangle,
            Parabolic,
            Bell,
            Sine
        }
		public CameraMode cameraMode = CameraMode.ZoomIn;
		public float delay = 0f;
		public float duration = 0f;
		public float fadeTime = 0f;
        public float revertTime = 0;
		public Vector3 targetPos = Vector3.zero;
		public Vector3 targetRot = Vector3.zero;
		public float zoomDis = 0;
        public TweenMethod method = TweenMethod.Linear;

		/// <summary>
		/// Copies each field onto the base clone; the Vector3 fields are structs and copy by value.
		/// </summary>
		public override object Clone(){
			IIParam_Camera ii = base.Clone () as IIParam_Camera;
			ii.cameraMode = this.cameraMode;
			ii.delay = this.delay;
			ii.duration = this.duration;
			ii.fadeTime = this.fadeTime;
            ii.revertTime = this.revertTime;
			ii.targetPos = this.targetPos;
			ii.targetRot = this.targetRot;
			ii.zoomDis = this.zoomDis;
            ii.method = this.method;
			return ii;
		}
				
		public override bool IsDefault 
		{
            get {
                return
                    this.cameraMode == CameraMode.ZoomIn &&
                    this.delay == 0 &&
                    this.duration == 0 &&
                    this.fadeTime == 0 &&
                    this.revertTime == 0 &&
                    this.targetPos.IsDefault() &&
                    this.targetRot.IsDefault() &&
                    this.zoomDis == 0 &&
                    this.method == TweenMethod.Linear;
            }
		}

        public override Hashtable SerializeTable()
        {
            Hashtable t = base.SerializeTable();
            // Each default value is omitted, e.g. delay 0 writes nothing while duration 1.5 writes
            // "duration": 1.5.
            if (this.cameraMode != CameraMode.ZoomIn)
                t["cameraMode"] = this.cameraMode.ToString();
            if (this.delay != 0)
                t["delay"] = this.delay;
            if (this.duration != 0)
                t["duration"] = this.duration;
            if (this.fadeTime != 0)
                t["fadeTime"] = this.fadeTime;
            if (this.revertTime != 0)
                t["revertTime"] = this.revertTime;
            // A vector is written when any component is nonzero, e.g. (0, 2, 0) is stored but (0,
            // 0, 0) is not.
            if (this.targetPos.x != 0 || this.targetPos.y != 0 || this.targetPos.z != 0)
                t["targetPos"] = Vector3Extend.SerializeTable(this.targetPos);
            if (this.targetRot.x != 0 || this.targetRot.y != 0 || this.targetRot.z != 0)
                t["targetRot"] = Vector3Extend.SerializeTable(this.targetRot);
            if (this.zoomDis != 0)
                t["zoomDis"] = this.zoomDis;
            if(this.method != TweenMethod.Linear)
                t["method"] = this.method.ToString();
            return t;
        }

        /// <summary>
        /// Fills this instance in place and returns it. Keys that are absent keep the current
        /// values, so reading into a fresh instance gives the defaults. Numbers go through ToString
        /// before parsing, so they read the same whether the decoder produced a number or a string.
        /// </summary>
        public override InteractItemParam DeserializeTable(Hashtable data)
        {
            base.DeserializeTable(data);
            if (data.ContainsKey("cameraMode"))
                this.cameraMode = Utility.StringToEnum<CameraMode>(data["cameraMode"].ToString());
            if (data.ContainsKey("delay"))
                this.delay = Utility.StringToSingle(data["delay"].ToString());
            if (data.ContainsKey("duration"))
                this.duration = Utility.StringToSingle(data["duration"].ToString());
            if (data.ContainsKey("fadeTime"))
                this.fadeTime = Utility.StringToSingle(data["fadeTime"].ToString());
            if (data.ContainsKey("revertTime"))
                this.revertTime = Utility.StringToSingle(data["revertTime"].ToString());
            if (data.ContainsKey("targetPos"))
                this.targetPos = Vector3Extend.DeserializeTable(new Vector3(), data["targetPos"] as Hashtable);
            if (data.ContainsKey("targetRot"))
                this.targetRot = Vector3Extend.DeserializeTable(new Vector3(), data["targetRot"] as Hashtable);
            if (data.ContainsKey("zoomDis"))
                this.zoomDis = Utility.StringToSingle(data["zoomDis"].ToString());
            if (data.ContainsKey("method"))
                this.method = Utility.StringToEnum<TweenMethod>(data["method"].ToString());
            return this;
        }

	}
}
