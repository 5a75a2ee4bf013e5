/*
 * Contract for an action that exposes a read-only float Delay.
 */
namespace com.lordazo.DRAROLOR.Utils.Actions.Interval
{
    public interface IDelayAction
    {
        float Delay 
        {
            get;
        }
    }
}
