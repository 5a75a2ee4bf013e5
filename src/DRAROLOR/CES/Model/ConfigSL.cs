using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using com.lordazo.DRAROLOR.RMS;

namespace com.lordazo.DRAROLOR.CES.Model
{
	/// <summary>
	/// A "config" file: a flat list of named parameters,
	/// &lt;ConfigSL&gt;&lt;data&gt;&lt;param name=".." value=".."/&gt;...&lt;/data&gt;&lt;/ConfigSL&gt;.
	/// </summary>
	[Serializable]
	public class ConfigSL : DataList
	{
		[XmlArray("data")]
		[XmlArrayItem("param")]
		public ParameterValueSL[] data;

		[XmlIgnore]
		public override DataItem[] Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value == null ? null : Array.ConvertAll(value, item => (ParameterValueSL)item);
			}
		}

		/// <summary>
		/// Adds every parameter of defaults whose name is missing here; parameters present here
		/// keep their values.
		/// </summary>
		public void MergeOver(ConfigSL defaults)
		{
			if (defaults == null || defaults.data == null)
			{
				return;
			}

			List<ParameterValueSL> merged = data != null ? new List<ParameterValueSL>(data) : new List<ParameterValueSL>();
			foreach (ParameterValueSL parameter in defaults.data)
			{
				if (!HasItemByName(parameter.Name))
				{
					merged.Add(parameter);
				}
			}

			data = merged.ToArray();
		}
	}
}
