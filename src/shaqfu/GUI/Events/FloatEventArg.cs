/*
 * Event argument that carries one float, given to the constructor and writable afterwards.
 */
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.GUI.Events
{
    public class FloatEventArg: System.EventArgs
    {
        public FloatEventArg(float data)
        {
            FloatData = data;
        }

        public float FloatData
        {
            get;
            set;
        }
    }
}
