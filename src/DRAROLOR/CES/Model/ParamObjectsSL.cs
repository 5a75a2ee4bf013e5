using System;
using System.Xml.Serialization;

namespace com.lordazo.DRAROLOR.CES.Model
{
	/// <summary>
	/// A "paramobj" file: a list of named param objects,
	/// &lt;ParamObjectsSL&gt;&lt;data&gt;&lt;object name=".."&gt;...&lt;/object&gt;&lt;/data&gt;&lt;/ParamObjectsSL&gt;.
	/// </summary>
	[Serializable]
	public class ParamObjectsSL
	{
		[XmlArray("data")]
		[XmlArrayItem("object")]
		public ParamObjectSL[] data;
	}
}
