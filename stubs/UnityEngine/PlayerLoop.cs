// Stand-in for Unity: the player loop. The host and the tests run frames of 1/60 s through Run and
// empty the world between tests through Reset. No rendering happens here.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> waiting = new List<Coroutine>();
        static List<Coroutine> endOfFrame = new List<Coroutine>();
        internal static int frame;

        /// <summary>Runs after the Updates of every frame; the tween library advances here.</summary>
        public static event Action afterUpdate;

        /// <summary>Runs frames: due Starts, Updates, tweens, due coroutines, end-of-frame waits,
        /// then destroys and scene activations.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                frame++;
                // Behaviours made during the Starts are not started, so they sit out this frame's
                // Updates as well.
                List<MonoBehaviour> behaviours = Behaviours();
                foreach (MonoBehaviour b in behaviours)
                {
                    if (!b.started && b.enabledFrame < frame && Runs(b))
                    {
                        b.started = true;
                        b.Call("Start");
                    }
                }
                foreach (MonoBehaviour b in behaviours)
                {
                    // Only Start and Update are called each frame; LateUpdate and FixedUpdate,
                    // which Unity also calls, never run here.
                    if (b.started && Runs(b)) b.Call("Update");
                }
                afterUpdate?.Invoke();
                for (Coroutine c = NextDue(); c != null; c = NextDue())
                {
                    waiting.Remove(c);
                    Step(c);
                }
                List<Coroutine> ending = endOfFrame;
                endOfFrame = new List<Coroutine>();
                foreach (Coroutine c in ending) Step(c);
                foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
                toDestroy.Clear();
                Input.keysDown.Clear();
                SceneManager.ActivatePending();
            }
        }

        /// <summary>Empties the world: objects, coroutines, PlayerPrefs, scene, time, input and the
        /// settings the host may change.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            toDestroy.Clear();
            waiting.Clear();
            endOfFrame.Clear();
            frame = 0;
            PlayerPrefs.DeleteAll();
            SceneManager.Reset();
            Input.keysDown.Clear();
            Input.touchCount = 0;
            Input.mouseHeld = false;
            Application.platform = RuntimePlatform.Android;
            Application.systemLanguage = SystemLanguage.English;
            Application.quitRequested = false;
            Application.openedURL = null;
            Debug.lines.Clear();
            Random.seed = 0;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var found = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b) found.Add(b);
                }
            }
            return found;
        }

        static bool Runs(MonoBehaviour b)
        {
            return b.Alive && b.enabled && b.gameObject.activeInHierarchy;
        }

        static Coroutine NextDue()
        {
            waiting.RemoveAll(c => c.done);
            foreach (Coroutine c in waiting)
            {
                bool due;
                if (c.waitFor is Coroutine other) due = other.done;
                else if (c.waitFor is WaitForSeconds) due = frame / 60.0 >= c.until - 1e-6;
                else due = frame > c.frame;
                if (due) return c;
            }
            return null;
        }

        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            if (!c.routine.MoveNext())
            {
                c.Finish();
                return;
            }
            if (c.done) return;
            c.waitFor = c.routine.Current;
            c.frame = frame;
            if (c.waitFor is WaitForSeconds w) c.until = frame / 60.0 + w.seconds;
            if (c.waitFor is WaitForEndOfFrame) endOfFrame.Add(c);
            else waiting.Add(c);
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                b.Call("Awake");
            }
            if (!b.enabled) return;
            if (!b.started) b.enabledFrame = frame;
            b.Call("OnEnable");
        }

        /// <summary>Runs OnEnable or OnDisable (ending coroutines) under go when its place in the
        /// active hierarchy changed.</summary>
        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (was != go.activeInHierarchy) Walk(go, !was);
        }

        static void Walk(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                if (on) Enable(b);
                else
                {
                    if (b.enabled && b.awoken) b.Call("OnDisable");
                    b.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active) Walk(child.gameObject, on);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o.Alive) return;
            // OnDestroy is never called, and a single destroyed component gets no OnDisable; Unity
            // calls both.
            if (o is Component c)
            {
                if (c is MonoBehaviour b) b.StopAllCoroutines();
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)o;
            if (go.activeInHierarchy) Walk(go, false);
            go.transform.Detach();
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b) b.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }
    }
}
