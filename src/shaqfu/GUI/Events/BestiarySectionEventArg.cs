/*
 * Event argument that carries one bestiary section, given to the constructor and writable
 * afterwards.
 */
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.GUI.Events
{
    public class BestiarySectionEventArg : System.EventArgs
    {
        public BestiarySectionEventArg(Model.BestiarySection data)
        {
            BestiarySectionData = data;
        }

        public Model.BestiarySection BestiarySectionData
        {
            get;
            set;
        }
    }
}
