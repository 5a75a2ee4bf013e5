/*
 * Empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace com.lordazo.shaqfu.LevelEditor
{
    public class ShaqFuLevel : MonoBehaviour
    {
    }
}
