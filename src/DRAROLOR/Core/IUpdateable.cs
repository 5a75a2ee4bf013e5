namespace com.lordazo.DRAROLOR.Core
{
	/// <summary>
	/// Something that is updated every frame, and once more late in the frame.
	/// </summary>
	public interface IUpdateable
	{
		void Update();
		void LateUpdate();
	}
}
