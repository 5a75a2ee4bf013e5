namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// How the session camera follows the entity: CurrentTarget is smoothed toward the entity by
	/// targetSmoothing, Velocity is capped by maxVelocity and damped by drag, and the camera's
	/// height and depth follow at camSpeed. The thresholds bound the view angle band.
	/// </summary>
	public struct CameraTrackingComponent
	{
		public float targetSmoothing;
		public float thresholdAngleLeft;
		public float thresholdAngleRight;
		public float drag;
		public float maxVelocity;
		public float camSpeed;

		public float Velocity { get; set; }
		public float CurrentTarget { get; set; }
		public bool IsDisabled { get; set; }
		public float MoveSpeedX { get; set; }
	}
}
