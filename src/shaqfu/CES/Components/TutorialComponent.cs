/*
 * Carries tutorial input lock, unlock and expected-input strings; applying defaults only marks the
 * component as created.
 */
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components {

    public struct TutorialComponent : IDefaultValueComponent {

        public string lockInput;
        public string unlockInput;
        public string expectedInput;
        
        public bool IsCreated { get; set; }

        public void ApplyDefault(int entityIndex = -1) {
            IsCreated = true;
        }
    }
}
