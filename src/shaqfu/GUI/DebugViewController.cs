/*
 * A debug view that exposes one Text for a debug line, with no behaviour of its own.
 */
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI
{
    public class DebugViewController : BaseViewController
    {
        public Text DebugLineTxt;
    }
}
