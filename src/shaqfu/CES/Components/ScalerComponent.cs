using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Vectors;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Scales an entity from ScaleFrom to ScaleTo over time seconds (Timer counts down). scaleFrom
	/// and scaleTo are "x;y;z"; disabled keeps it still until a "Scaler" mod starts it with
	/// ApplyCustom. InvertScale plays the last scaling backwards.
	/// </summary>
	public struct ScalerComponent : IDefaultValueComponent
	{
		public float time;
		public string scaleFrom;
		public string scaleTo;
		public bool disabled;

		public bool IsCreated { get; set; }
		public bool IsDisabled { get; set; }
		public bool IsInverted { get; set; }
		public float Timer { get; set; }
		public Vector3 ScaleFrom { get; set; }
		public Vector3 ScaleTo { get; set; }
		public Vector3 OrigScale { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			ScaleFrom = string.IsNullOrEmpty(scaleFrom) ? Vector3.zero : VectorUtils.ParseStrToVec3(scaleFrom);
			ScaleTo = string.IsNullOrEmpty(scaleTo) ? Vector3.zero : VectorUtils.ParseStrToVec3(scaleTo);
			Timer = time;
			IsDisabled = disabled;
			IsInverted = false;
			IsCreated = true;
		}

		/// <summary>
		/// Scales from from to to, remembering from as the original scale.
		/// </summary>
		public void ApplyCustom(Vector3 from, Vector3 to)
		{
			OrigScale = from;
			ScaleFrom = from;
			ScaleTo = to;
			Timer = time;
			IsInverted = false;
		}

		public void InvertScale()
		{
			Vector3 from = ScaleFrom;
			ScaleFrom = ScaleTo;
			ScaleTo = from;
			Timer = time;
			IsInverted = true;
		}
	}
}
