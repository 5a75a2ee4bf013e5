using com.lordazo.DRAROLOR.CES.Model;
using UnityStandardAssets.ImageEffects;

namespace com.lordazo.shaqfu.CES.Helpers
{
	/// <summary>
	/// Scene set-up of a level from its "lighting" entity.
	/// </summary>
	public static class LevelHelper
	{
		/// <summary>
		/// Name of the lighting entity's component that holds the fog settings; its parameters are
		/// named after the GlobalFog fields.
		/// </summary>
		public const string FOG_COMPONENT = "GlobalFog";

		/// <summary>
		/// Fog is on only when the lighting entity has the fog component; each parameter it gives
		/// replaces the camera's value, the others are kept.
		/// </summary>
		public static void SetupFog(GlobalFog fog, EntitySL lighting)
		{
			if (null == fog)
			{
				return;
			}

			ComponentSL fogComponent = null != lighting ? lighting.GetComponentByName(FOG_COMPONENT) : null;
			fog.enabled = null != fogComponent;
			if (!fog.enabled || null == fogComponent.parameters)
			{
				return;
			}

			foreach (ParameterValueSL param in fogComponent.parameters)
			{
				ParameterValueSL.SetObjectParameters(typeof(GlobalFog), fog, param);
			}
		}
	}
}
