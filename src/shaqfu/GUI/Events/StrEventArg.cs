/*
 * Event argument that carries one string, given to the constructor and writable afterwards.
 */
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.GUI.Events
{
    public class StrEventArg : System.EventArgs
    {
        public StrEventArg(string data)
        {
            StringData = data;
        }

        public string StringData
        {
            get;
            set;
        }
    }
}
