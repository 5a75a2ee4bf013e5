/*
 * Component holding only a decal type name as a string.
 */
using com.lordazo.DRAROLOR.Utils.Pool;


namespace com.lordazo.shaqfu.CES.Components
{
    public struct DecalComponent
    {
        public string type;
    }
}
