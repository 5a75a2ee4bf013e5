namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A fight zone: its trigger box, the waves, cutscene, movie and exclamation it starts, the
	/// zones that must be completed first, and the camera gaps while it is active (leftCameraGap 0
	/// means the same gap on both sides). unlockNames is a ";" list of inputs.
	/// </summary>
	public struct ZoneComponent
	{
		public float colliderWidth;
		public float colliderHeight;
		public float colliderLength;
		public float cameraTargetX;
		public float cameraGap;
		public float leftCameraGap;
		public float spawnY;
		public float zMin;
		public float zMax;
		public string[] completedZones;
		public string[] waves;
		public string cutscene;
		public string preWave;
		public string exclamation;
		public string movie;
		public string unlockNames;
		public bool notPauseGame;
		public bool resetPlayer;
		public bool deactivateByExit;
		public bool ignoreActive;
		public bool finisherDisable;
		public bool checkpoint;
		public int killCount;

		public bool IsActivated { get; set; }
		public bool IsCutsceneActivated { get; set; }
	}
}
