// Stand-in for the Unity player's frame loop (not a Unity API; for the Player and tests).
//   PlayerLoop.RunFrame()  runs one frame in Unity's order:
//       pending scene loads; Time advance; Start of new behaviours; fixed steps (FixedUpdate, physics and trigger
//       messages, WaitForFixedUpdate); Update; coroutines (null, WaitForSeconds, Coroutine, AsyncOperation);
//       built-in components (Animator, AudioSource, VideoPlayer...); LateUpdate; deferred Destroy; OnGUI (one
//       KeyDown event per key pressed this frame, then Repaint); WaitForEndOfFrame coroutines; deferred Destroy;
//       end of the input frame; pending scene loads.
//   PlayerLoop.Reset()     destroys every object and resets Time, Input, scenes, Application, Physics, Resources and Screen.
//   PlayerLoop.FrameStep   seconds of unscaled time per frame (default 1/60).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public static float FrameStep
        {
            get { return Time.s_FrameStep; }
            set { Time.s_FrameStep = value; }
        }

        static void CallAll(string message, bool startedOnly)
        {
            foreach (MonoBehaviour mb in Engine.s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                if (startedOnly && !mb.m_Started) continue;
                Messages.Send(mb, message);
            }
        }

        static void StartPass()
        {
            for (int guard = 0; guard < 32; guard++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Engine.s_Behaviours.ToArray())
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    any = true;
                    Messages.Send(mb, "Start");
                }
                if (!any) break;
            }
        }

        public static void RunFrame()
        {
            SceneManagement.SceneManager.ProcessPending();
            Time.BeginFrame();
            StartPass();

            while (Time.NextFixedStep())
            {
                Time.s_InFixedStep = true;
                try
                {
                    CallAll("FixedUpdate", true);
                    Physics.Simulate(Time.fixedDeltaTime);
                    Coroutines.Resume(Coroutines.WaitKind.FixedUpdate);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }

            CallAll("Update", true);
            Coroutines.ResumeAfterUpdate();
            foreach (Component c in Engine.s_Updatables.ToArray())
            {
                if (c.m_Destroyed || !c.m_EnableCalled) continue;
                try { c.EngineUpdate(Time.deltaTime, Time.unscaledDeltaTime); }
                catch (Exception e) { Debug.LogException(e, c); }
            }
            CallAll("LateUpdate", true);
            Engine.ProcessDestroyQueue();

            SendGUIEvents();
            Coroutines.Resume(Coroutines.WaitKind.EndOfFrame);
            Engine.ProcessDestroyQueue();
            Input.EndFrame();
            SceneManagement.SceneManager.ProcessPending();
        }

        static void SendGUIEvents()
        {
            List<MonoBehaviour> receivers = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in Engine.s_Behaviours)
            {
                if (!mb.m_Destroyed && mb.isActiveAndEnabled && Messages.Has(mb, "OnGUI")) receivers.Add(mb);
            }
            if (receivers.Count == 0) return;
            List<Event> events = new List<Event>();
            foreach (KeyCode key in Input.KeysDownThisFrame)
            {
                if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
                {
                    events.Add(new Event { type = EventType.MouseDown, button = key - KeyCode.Mouse0, mousePosition = Input.mousePosition });
                }
                else
                {
                    events.Add(new Event { type = EventType.KeyDown, keyCode = key });
                }
            }
            events.Add(new Event { type = EventType.Repaint, mousePosition = Input.mousePosition });
            foreach (Event e in events)
            {
                Event.current = e;
                foreach (MonoBehaviour mb in receivers)
                {
                    if (!mb.m_Destroyed && mb.isActiveAndEnabled) Messages.Send(mb, "OnGUI");
                }
            }
            Event.current = null;
        }

        /// <summary>Destroys every object and resets the engine state, so a test can boot the game again in the same process.</summary>
        public static void Reset()
        {
            Engine.DestroyAll();
            Coroutines.Clear();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Physics.Reset();
            Resources.Reset();
            Screen.Reset();
            Camera.s_Cameras.Clear();
            Event.current = null;
        }
    }
}
