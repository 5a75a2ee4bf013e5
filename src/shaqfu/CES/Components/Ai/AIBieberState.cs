/*
 * Phases of an AI: simple, bullet hell, dance, and a dance cutscene.
 */
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components.Ai
{
    public enum AIBieberState
    {
        SimplePhase, 
        BulletHellPhase,
        DancePhase,
        DanceCutscene
    }
}
