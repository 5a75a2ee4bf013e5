/*
 * Adds nothing to BaseViewController; all its behaviour is inherited.
 */
using UnityEngine;

namespace com.lordazo.shaqfu.GUI
{
	public class OverlayViewController : BaseViewController
    {
     

    }
}
