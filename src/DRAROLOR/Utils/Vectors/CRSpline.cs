/*
 * Evaluates a Catmull-Rom spline through stored points for IInterpolator callers; Interp and
 * Velocity map t in [0,1] to the same four-point window, and GizmoDraw samples both for drawing in
 * the editor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.lordazo.DRAROLOR.Utils.Vectors
{
[global::System.Serializable]
public class CRSpline : IInterpolator
{
    public Vector3[] pts; //The array that holds the points that define our spline.
    public CRSpline(params Vector3[] pts)
    {
        // Copies the arguments, so later changes to the caller's array don't move the spline.
        this.pts = new Vector3[pts.Length];
        Array.Copy(pts, this.pts, pts.Length);
    }
    
    public CRSpline(IList<Vector3> ptsList)
    {
        pts = new Vector3[ptsList.Count];
        for (int c = 0 ; c < ptsList.Count ; c++)
        {
			pts[c] = ptsList[c];
        }
    }
    
    public Vector3 Start
    {
        get { return pts[0]; }
        set { pts[0] = value; }
    }
    
    public Vector3 End
    {
        get { return pts[pts.Length - 1]; }
        set { pts[pts.Length - 1] = value; }
    }
    
    public Vector3 Interp(float t)
    {
        // Needs at least four points: n points give n-3 sections, and the curve runs from pts[1]
        // to pts[n-2], with the first and last points only shaping the end tangents. Example: with
        // six points and t = 0.5 there are 3 sections, currPt is 1 and u is 0.5, so pts[1..4] are
        // used; t = 1 is clamped to the last section with u = 1.
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * (float) numSections - (float) currPt;
		
        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];
		
        return .5f * (
            (-a + 3f * b - 3f * c + d) * (u * u * u)
            + (2f * a - 5f * b + 4f * c - d) * (u * u)
            + (-a + c) * u
            + 2f * b
        );
    }
    
    public Vector3 Velocity(float t)
    {
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;

        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];

        // Derivative of Interp with respect to the local u, not t, so it isn't scaled by the
        // section count.
        return 1.5f * (-a + 3f * b - 3f * c + d) * (u * u) + (2f * a - 5f * b + 4f * c - d) * u + .5f * c - .5f * a;
	}
    
    public void GizmoDraw(float t)
    {
        Gizmos.color = Color.white;
        Vector3 prev = Interp(0);
        for (int i = 1 ; i <= 20 ; i++)
        {
          float pm = (float) i / 20f;
          Vector3 next = Interp(pm);
          Gizmos.DrawLine(next, prev);
          prev = next;
        }
		
        Gizmos.color = Color.blue;
        Vector3 pos = Interp(t);
        Gizmos.DrawLine(pos, pos + Velocity(t));
    }
}
}
