using System;
using System.Xml.Serialization;
using com.lordazo.DRAROLOR.RMS;

namespace com.lordazo.DRAROLOR.CES.Model
{
	/// <summary>
	/// A "paramobj" file: a list of named param objects,
	/// &lt;ParamObjectsSL&gt;&lt;data&gt;&lt;object name=".."&gt;...&lt;/object&gt;&lt;/data&gt;&lt;/ParamObjectsSL&gt;.
	/// </summary>
	[Serializable]
	public class ParamObjectsSL : DataList
	{
		[XmlArray("data")]
		[XmlArrayItem("object")]
		public ParamObjectSL[] data;

		[XmlIgnore]
		public override DataItem[] Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value == null ? null : Array.ConvertAll(value, item => (ParamObjectSL)item);
			}
		}
	}
}
