/*
 * Declares a callback delegate that takes a ResourceObject. Also lists the kinds of resource
 * format, each with a fixed XML name set through XmlEnum.
 */
using System;
using System.Xml.Serialization;

namespace com.lordazo.DRAROLOR.RMS
{ 
	public delegate void ResourceObjectDelegate( ResourceObject sender );

	[Serializable]
	public enum ResourceTypes
	{
		[XmlEnum("None")]
		None,
		[XmlEnum("XML")]
		XML,
		[XmlEnum("JSON")]
		JSON,
		[XmlEnum("Prefab")]
		Prefab
	}
}
