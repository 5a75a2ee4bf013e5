/*
 * Event argument that carries one int, given to the constructor and writable afterwards.
 */
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.GUI.Events
{
    public class IntEventArg : System.EventArgs
    {
        public IntEventArg(int data)
        {
            IntData = data;
        }

        public int IntData
        {
            get;
            set;
        }
    }
}
