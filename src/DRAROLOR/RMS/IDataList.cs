/*
 * Contract for a collection of DataItem entries that can be returned as an array or looked up by
 * name with a generic type argument.
 */
namespace com.lordazo.DRAROLOR.RMS
{
	public interface IDataList
	{
		DataItem[]	GetData();
		DataItem	GetItemByName< T > ( string name );
	}
}
