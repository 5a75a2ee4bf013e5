/*
 * Maps a resources element of resource entries to an array of ResourceObject.
 */
namespace com.lordazo.DRAROLOR.RMS
{
	using System;
	using UnityEngine;
	using System.Xml.Serialization;
	
	[Serializable]
	public class ResourcesListSL
	{
		[XmlArray("resources")]
		[XmlArrayItem("resource")]
		public ResourceObject[] resourcesList;
	}
}
