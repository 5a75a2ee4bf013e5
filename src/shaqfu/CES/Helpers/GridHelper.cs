using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Helpers
{
	/// <summary>
	/// Positions on the play field: depth lanes and spawn points beside the camera view. The
	/// camera looks along +z, so the field's depth is z.
	/// </summary>
	public static class GridHelper
	{
		/// <summary>
		/// The z at the centre of lane line when the depth from z0 to z1 is cut into lines equal
		/// lanes; lane 0 starts at z0.
		/// </summary>
		public static float GetLineCenter(int line, int lines, float z0, float z1)
		{
			return z0 + (line + 0.5f) * (z1 - z0) / lines;
		}

		/// <summary>
		/// A point at a random depth between zMin and zMax, just outside the left or right edge of
		/// the camera view, pushed further out by the zone manager's spawn offset plus offset.
		/// </summary>
		public static Vector3 GenerateRandomSpawnPosition(bool left, float zMin, float zMax, float y, float offset)
		{
			float z = Random.Range(zMin, zMax);
			Camera camera = Camera.main;
			float depth = z - camera.transform.position.z;
			Vector3 edge = camera.ViewportToWorldPoint(new Vector3(left ? 0f : 1f, 0.5f, depth));
			float gap = ZoneManager.Instance.SpawnOffset + offset;

			return new Vector3(left ? edge.x - gap : edge.x + gap, y, z);
		}

		/// <summary>
		/// GenerateRandomSpawnPosition moved onto the ground below it.
		/// </summary>
		public static Vector3 GenerateRandomSpawnPositionOnGround(int entityIndex, bool left, float zMin, float zMax, float y, float offset)
		{
			return PhysicsUtils.GetGroundPosition(entityIndex, GenerateRandomSpawnPosition(left, zMin, zMax, y, offset));
		}

		/// <summary>
		/// True when the point is behind the camera or outside its view by more than gap (a viewport
		/// fraction) on any side.
		/// </summary>
		public static bool IsInvisibleToCamera(Vector3 position, float gap)
		{
			Vector3 viewportPosition = Camera.main.WorldToViewportPoint(position);

			return viewportPosition.z < 0f
				|| viewportPosition.x < -gap || viewportPosition.x > 1f + gap
				|| viewportPosition.y < -gap || viewportPosition.y > 1f + gap;
		}
	}
}
