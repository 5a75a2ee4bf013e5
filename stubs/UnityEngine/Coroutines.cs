// Stand-in internals of the Unity engine (not a Unity API): the coroutine scheduler used by MonoBehaviour.StartCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine,
            AsyncOperation
        }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_MethodName = methodName;
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the coroutine until its next yield, and records what it waits for.</summary>
        static void Step(Coroutine c)
        {
            c.m_LastStepFrame = Time.frameCount;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current == null)
                {
                    c.m_Wait = WaitKind.NextFrame;
                }
                else if (current is WaitForSeconds)
                {
                    c.m_Wait = WaitKind.Seconds;
                    c.m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    c.m_Wait = WaitKind.EndOfFrame;
                }
                else if (current is WaitForFixedUpdate)
                {
                    c.m_Wait = WaitKind.FixedUpdate;
                }
                else if (current is Coroutine)
                {
                    c.m_Wait = WaitKind.Coroutine;
                    c.m_WaitObject = current;
                }
                else if (current is AsyncOperation)
                {
                    c.m_Wait = WaitKind.AsyncOperation;
                    c.m_WaitObject = current;
                }
                else if (current is IEnumerator)
                {
                    c.m_Stack.Push((IEnumerator)current);
                    continue;
                }
                else
                {
                    c.m_Wait = WaitKind.NextFrame;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
            s_Running.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case WaitKind.NextFrame: return true;
                case WaitKind.Seconds: return Time.time >= c.m_ResumeTime;
                // A coroutine that waits on another one resumes only when a ResumeAfterUpdate pass
                // finds that one done, whereas Unity resumes it as soon as the awaited coroutine
                // finishes.
                case WaitKind.Coroutine: return ((Coroutine)c.m_WaitObject).m_Done;
                case WaitKind.AsyncOperation: return ((AsyncOperation)c.m_WaitObject).isDone;
                default: return false;
            }
        }

        /// <summary>After Update: resumes coroutines waiting on null, WaitForSeconds, another coroutine or an AsyncOperation.</summary>
        internal static void ResumeAfterUpdate()
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done || c.m_LastStepFrame >= Time.frameCount) continue;
                if (c.m_Wait == WaitKind.EndOfFrame || c.m_Wait == WaitKind.FixedUpdate) continue;
                if (Ready(c)) Step(c);
            }
        }

        internal static void Resume(WaitKind kind)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (!c.m_Done && c.m_Wait == kind) Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == (object)owner) Finish(routine);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Owner == (object)owner) Finish(c);
            }
        }
        internal static void Clear()
        {
            s_Running.Clear();
        }
    }
}
