// Stand-in for UnityStandardAssets.ImageEffects.GlobalFog (Standard Assets image effect); keeps the fog settings, the renderer is a stand-in.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : MonoBehaviour
    {
        public bool distanceFog = true;
        public bool excludeFarPixels = true;
        public bool useRadialDistance = false;
        public bool heightFog = true;
        public float height = 1.0f;
        public float heightDensity = 2.0f;
        public float startDistance = 0.0f;
    }
}
