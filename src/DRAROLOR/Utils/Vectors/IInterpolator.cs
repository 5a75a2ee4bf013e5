/*
 * Contract for interpolating between settable Start and End points: Interp returns the Vector3 at
 * parameter t, and GizmoDraw draws for a given t.
 */
using UnityEngine;

namespace com.lordazo.DRAROLOR.Utils.Vectors
{
    public interface IInterpolator
    {
        Vector3 Interp( float t );
        void GizmoDraw( float t );
        Vector3 Start { get; set; }
        Vector3 End { get; set; }
    }
}
