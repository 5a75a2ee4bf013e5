/*
 * Keeps three gallery row lists, each created empty by the constructor, so none is null when rows
 * are added.
 */
using System.Collections.Generic;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// The gallery rows, one list per tab.
	/// </summary>
	public class BestiaryDatas
	{
		/// <summary>
		/// The setters are private, so callers fill these lists in place instead of replacing them.
		/// </summary>
		public List<BestiaryData> Enemies { get; private set; }
		public List<BestiaryData> Movies { get; private set; }
		public List<BestiaryData> Special { get; private set; }

		public BestiaryDatas()
		{
			Enemies = new List<BestiaryData>();
			Movies = new List<BestiaryData>();
			Special = new List<BestiaryData>();
		}
	}
}
