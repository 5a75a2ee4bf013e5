/*
 * Non-generic list contract that extends IList with an extra setter taking an index and an object
 * element.
 */
using System.Collections;
using System.Collections.Generic;


namespace com.lordazo.DRAROLOR.Utils.Collections
{
    public interface IEventedList : IList
    {
        void SetElementDeprecated( int index, object element );
    }
}
