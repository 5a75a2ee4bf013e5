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

			fog.enabled = null != lighting && lighting.HasComponent(FOG_COMPONENT);
			if (!fog.enabled)
			{
				return;
			}

			fog.distanceFog = GetBool(lighting, "distanceFog", fog.distanceFog);
			fog.excludeFarPixels = GetBool(lighting, "excludeFarPixels", fog.excludeFarPixels);
			fog.useRadialDistance = GetBool(lighting, "useRadialDistance", fog.useRadialDistance);
			fog.heightFog = GetBool(lighting, "heightFog", fog.heightFog);
			fog.height = GetFloat(lighting, "height", fog.height);
			fog.heightDensity = GetFloat(lighting, "heightDensity", fog.heightDensity);
			fog.startDistance = GetFloat(lighting, "startDistance", fog.startDistance);
		}

		private static bool GetBool(EntitySL lighting, string paramName, bool current)
		{
			return lighting.HasParameter(FOG_COMPONENT, paramName) ? lighting.GetParameterValue(FOG_COMPONENT, paramName).GetBool : current;
		}

		private static float GetFloat(EntitySL lighting, string paramName, float current)
		{
			return lighting.HasParameter(FOG_COMPONENT, paramName) ? lighting.GetParameterValue(FOG_COMPONENT, paramName).GetFloat : current;
		}
	}
}
