/*
 * Generic list contract that adds a typed SetElement on top of the object-based IEventedList.
 */
namespace com.lordazo.DRAROLOR.Utils.Collections
{
    public interface IEventedList< T > : IEventedList
    {
        void SetElement( int index, T element );
    }
}
