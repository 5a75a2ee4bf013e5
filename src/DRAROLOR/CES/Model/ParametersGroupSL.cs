using System;
using System.Xml.Serialization;

namespace com.lordazo.DRAROLOR.CES.Model
{
	/// <summary>
	/// A named group of parameters inside a component or a param object,
	/// &lt;group name=".."&gt;&lt;parameters&gt;&lt;param .../&gt;&lt;/parameters&gt;&lt;/group&gt;.
	/// </summary>
	[Serializable]
	public class ParametersGroupSL
	{
		[XmlAttribute("name")]
		public string name;

		[XmlArray("parameters")]
		[XmlArrayItem("param")]
		public ParameterValueSL[] parameters;
	}
}
