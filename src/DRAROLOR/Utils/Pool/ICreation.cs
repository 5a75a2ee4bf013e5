/*
 * Factory contract that produces a T, either with an object argument or without one.
 */
namespace com.lordazo.DRAROLOR.Utils.Pool
{
    public interface ICreation< T >
    {
        T Create( object arg );
        T Create();
    }
}
