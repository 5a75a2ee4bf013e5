/*
 * A marker attribute for Unity fields; it adds nothing to PropertyAttribute.
 */
using UnityEngine;

namespace com.lordazo.shaqfu.GUI
{
    public class EnumFlagsAttribute : PropertyAttribute
    {

    }
}
