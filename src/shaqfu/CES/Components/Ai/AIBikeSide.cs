/*
 * Side an AI bike is on, Left or Right. None is first and so is 0, the value of an unset field.
 */
using UnityEngine;

using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;

using com.lordazo.DRAROLOR.Utils.States;
using com.lordazo.DRAROLOR.Utils.Pool;

namespace com.lordazo.shaqfu.CES.Components.Ai
{
    public enum AIBikeSide
    {
        None,
        Left,
        Right
    }
}
