/*
 * A cutscene view that holds a hint text, a stripes object and session alert items; it adds no
 * behaviour of its own.
 */
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI
{
    public class CutsceneViewController : BaseViewController
    {
        public Text hintText;
        public GameObject stripes;

        public SessionViewController.AlertItem[] alerts;
    }
}
