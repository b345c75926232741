// Stand-in for the engine's (Unity's) player loop: this is the stand-in's own API, for the host
// and the tests. It wakes behaviours, runs Start and Update, steps coroutines and tweens,
// advances Time, feeds keys, and broadcasts pause and quit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class FrameLoop
    {
        public static List<GameObject> Objects = new List<GameObject>();
        public static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> Coroutines = new List<Coroutine>();
        internal static HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();

        // While above zero (a scene or a copy being built), nothing wakes.
        public static int Loading;

        public static bool HasQuit;

        //---------------------------------------------------------
        // Awake for every behaviour whose object is active and that has not woken, in the order
        // they were added.
        //---------------------------------------------------------
        public static void WakeAll()
        {
            if (Loading > 0)
            {
                return;
            }
            for (int i = 0; i < Behaviours.Count; i++)
            {
                MonoBehaviour mb = Behaviours[i];
                if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.awoken = true;
                    mb.Invoke("Awake", null);
                }
            }
        }

        static bool Running(MonoBehaviour mb)
        {
            return mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        //---------------------------------------------------------
        // One frame of deltaTime seconds.
        //---------------------------------------------------------
        public static void Step(float deltaTime = 1.0f / 60.0f)
        {
            WakeAll();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            Behaviours.RemoveAll(mb => mb.destroyed);

            foreach (MonoBehaviour mb in Behaviours.ToList())
            {
                if (!mb.started && Running(mb))
                {
                    mb.started = true;
                    mb.Invoke("Start", null);
                }
            }
            foreach (MonoBehaviour mb in Behaviours.ToList())
            {
                if (Running(mb))
                {
                    mb.Invoke("Update", null);
                }
            }
            foreach (Coroutine co in Coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    Coroutines.Remove(co);
                }
                else if (Coroutines.Contains(co) && co.frame < Time.frameCount && Time.time >= co.waitUntil)
                {
                    co.Step();
                }
            }
            Go.Update(deltaTime);
            KeysUp.Clear();
        }

        //---------------------------------------------------------
        // Frames until the given game time has passed.
        //---------------------------------------------------------
        public static void Run(float seconds, float deltaTime = 1.0f / 60.0f)
        {
            for (float t = 0; t < seconds && !HasQuit; t += deltaTime)
            {
                Step(deltaTime);
            }
        }

        //---------------------------------------------------------
        // A key released in the next frame.
        //---------------------------------------------------------
        public static void KeyUp(KeyCode key)
        {
            KeysUp.Add(key);
        }

        public static void Broadcast(string methodName, object value = null)
        {
            foreach (GameObject go in Objects.Where(o => o.activeInHierarchy).ToList())
            {
                go.SendMessage(methodName, value);
            }
        }

        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        //---------------------------------------------------------
        // Back to an empty engine, for the next test.
        //---------------------------------------------------------
        public static void Reset()
        {
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            KeysUp.Clear();
            Loading = 0;
            HasQuit = false;
            Time.time = 0;
            Time.frameCount = 0;
            Screen.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Go.Reset();
            PoolManager.Pools.Clear();
            tk2dSystem.CurrentPlatform = "1x";
            FingerGestures.PixelDistanceScale = 1.0f;
            tk2dUIAudioManager.Reset();
        }
    }
}
