/*
 * Lists where a resource is stored. XmlEnum fixes the XML text of each value, so renaming a member
 * leaves serialized data unchanged.
 */
using System;
using System.Xml.Serialization;

namespace com.lordazo.DRAROLOR.RMS
{
	[Serializable]
	public enum ResourceLocationTypes
	{
		[XmlEnum("Internal")]
		Internal,
		[XmlEnum("Streaming")]
		Streaming,
		[XmlEnum("AssetBundle")]
		AssetBundle,
		[XmlEnum("Persistent")]
		Persistent
	}
}
