using System.Collections.Generic;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// How a material of the renderer at Socket (the entity itself when empty) is varied: OFFSET
	/// picks a cell of a CountX by CountY texture atlas by the random parameter of the same name;
	/// COLOR sets a random colour within the channel ranges (0-255). PropertyNames are the
	/// material properties changed.
	/// </summary>
	public class RandomMaterialObject
	{
		public string Socket;
		public RANDOM_MATERIAL_TYPE RandomType;
		public List<string> PropertyNames = new List<string>();
		public int CountX = 1;
		public int CountY = 1;
		public int RedMin;
		public int RedMax = 255;
		public int GreenMin;
		public int GreenMax = 255;
		public int BlueMin;
		public int BlueMax = 255;
		public int AlphaMin = 255;
		public int AlphaMax = 255;
	}
}
