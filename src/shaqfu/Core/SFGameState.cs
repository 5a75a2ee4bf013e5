/*
 * GameState subclass that adds nothing and passes construction straight to its base.
 */
using com.lordazo.DRAROLOR.Core;


namespace com.lordazo.shaqfu.Core
{
    public class SFGameState : GameState
    {
        #region Constructors

        public SFGameState()
            : base()
        {
        }
        
        #endregion
    }
}
