/*
 * Contract for a data entry that exposes only a read-only Name.
 */
using System.Xml.Serialization;

namespace com.lordazo.DRAROLOR.RMS
{
	public interface IDataItem
	{
		string Name
		{
			get;
		}
	}
}
