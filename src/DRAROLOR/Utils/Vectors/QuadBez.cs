/*
 * Evaluates a quadratic Bezier curve from st to en, bent by ctrl, and gives its derivative. It can
 * also draw the control polygon and a 20-segment approximation of the curve as gizmos.
 */
using UnityEngine;

namespace com.lordazo.DRAROLOR.Utils.Vectors
{
	[global::System.Serializable]
	public class QuadBez : IInterpolator {
    
	    public Vector3 st;
	    public Vector3 en;
	    public Vector3 ctrl;
	     
	    /// <summary>
	    /// Holds the last t passed to Interp.
	    /// </summary>
	    float currentTime;
    
	    public QuadBez(Vector3 st, Vector3 en, Vector3 ctrl)
	    {
	        this.st = st;
	        this.en = en;
	        this.ctrl = ctrl;
	    }
	     
	    public Vector3 Interp(float t)
	    {
	        currentTime = t;
	        float t1 = 1f - t;
	        // Uses the weights (1-t)², 2(1-t)t and t²; at t = 0.5 the point is 0.25·st + 0.5·ctrl
	        // + 0.25·en.
	        return t1*t1*st + 2f*t1*t*ctrl + t*t*en;
	    }
	     
	    public Vector3 Velocity(float t)
	    {
	        // This is the expanded form of 2(1-t)(ctrl-st) + 2t(en-ctrl); at t = 0 it gives
	        // 2(ctrl-st), and at t = 1 it gives 2(en-ctrl).
	        return (2f*st - 4f*ctrl + 2f*en) * t + (2f * ctrl - 2f*st);
	    }

	    public Vector3 Start {
			get {
				return st;
			}
			set{
				st = value;
			}
		}
		public Vector3 End  {
			get {
				return en;
			}
			set{
				en = value;
			}
		}
		/// <summary>
		/// Gizmos calls work only inside a gizmo-drawing callback such as OnDrawGizmos.
		/// </summary>
		public void GizmoDraw(float t)
		{
		    Gizmos.color = Color.red;
		    Gizmos.DrawLine(st, ctrl);
		    Gizmos.DrawLine(ctrl, en);
		    Gizmos.color = Color.white;
		    Vector3 prev = st; 
		    for (int i=1; i<=20; i++)
		    {   
		        float r = i/20f;
		        Vector3 p = Interp(r);
		        Gizmos.DrawLine(p, prev);
		        prev = p;
		    }
		    Gizmos.color = Color.blue;
		    Vector3 cp = Interp(currentTime);
		    Gizmos.DrawLine(cp, cp + Velocity(currentTime));
		}
	}
}
