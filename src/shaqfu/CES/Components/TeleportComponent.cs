/*
 * Holds a teleport destination: a checkpoint name, looked up through the level manager on every
 * read, plus target Y and Z.
 */
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;

namespace com.lordazo.shaqfu.CES.Components {

    public struct TeleportComponent {
        
        public string checkpoint;
        public float targetY;
        public float targetZ;
        
        public CheckPoint checkPoint {
            get { return LevelManager.Instance.CheckPoints[checkpoint]; }
        }
    }
    
}
