using UnityEngine;

using com.lordazo.shaqfu.CES.Factory;
using com.lordazo.shaqfu.CES.Adaptors;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Components.Mods.Scripted;
using com.lordazo.shaqfu.Core;

using com.lordazo.DRAROLOR.Utils.States;
using com.lordazo.DRAROLOR.Utils.Pool;
using com.lordazo.DRAROLOR.Visual.Renderers;
using com.lordazo.DRAROLOR.Movement;

namespace com.lordazo.shaqfu.CES.Components.Ai
{
    /// <summary>
    /// Bike AI states; None is the default value.
    /// </summary>
    public enum AIBikeState
    {
        None,
        Spawn,
        Move,
        WaitChangeLine,
        Dead
    }
}
