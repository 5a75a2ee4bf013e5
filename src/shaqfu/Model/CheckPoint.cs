using UnityEngine;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// A respawn point of the loaded level: the player's position, the camera target height and
	/// depth there, and the music theme it switches to (null keeps the level's theme).
	/// </summary>
	public class CheckPoint
	{
		public Vector3 position;
		public float cameraY;
		public float cameraZ;
		public string themeName;

		public CheckPoint(float x, float y, float z, float cameraY, float cameraZ, string themeName)
		{
			position = new Vector3(x, y, z);
			this.cameraY = cameraY;
			this.cameraZ = cameraZ;
			this.themeName = themeName;
		}
	}
}
