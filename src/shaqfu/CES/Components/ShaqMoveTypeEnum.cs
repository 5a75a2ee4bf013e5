/*
 * Movement modes: forward or strafe.
 */
namespace com.lordazo.shaqfu.CES.Components
{
    public enum ShaqMoveTypeEnum
    {
        Forward,
        Strafe
    }
}
