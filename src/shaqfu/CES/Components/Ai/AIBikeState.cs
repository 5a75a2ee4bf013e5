/*
 * States of an AI bike. None is 0, the default for an unset field, followed by Spawn, Move,
 * WaitChangeLine and Dead.
 */
using UnityEngine;

using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;

using com.lordazo.DRAROLOR.Utils.States;
using com.lordazo.DRAROLOR.Utils.Pool;

namespace com.lordazo.shaqfu.CES.Components.Ai
{
    public enum AIBikeState
    {
        None,
        Spawn,
        Move,
        WaitChangeLine,
        Dead
    }
}
