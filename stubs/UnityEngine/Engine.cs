// Stand-in for Unity's engine (see README): Engine, the stand-in's own API: the frame loop, the scene's roots, input and the screen as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<(Task task, Action done)> s_Requests = new List<(Task, Action)>();
        private static readonly MainThreadContext s_Context = new MainThreadContext();

        /// <summary>Game time of one frame in Run and the input commands.</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The scene's root objects, in order.</summary>
        public static IReadOnlyList<GameObject> Roots { get { return s_Roots.Where(r => !r.m_Destroyed).ToList(); } }

        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        internal static int RootIndex(GameObject go) { return s_Roots.IndexOf(go); }
        internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }
        internal static void AddCoroutine(Coroutine co) { s_Coroutines.Add(co); }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        /// <summary>Runs done on the main thread at the start of the first frame after task has finished.</summary>
        internal static void Track(Task task, Action done)
        {
            lock (s_Requests) s_Requests.Add((task, done));
        }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, end-of-frame coroutines, then the frame's Destroy calls.</summary>
        public static void Step(float dt)
        {
            if (SynchronizationContext.Current != s_Context) SynchronizationContext.SetSynchronizationContext(s_Context);
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.unscaledDeltaTime = dt;
            Time.time += dt;
            CompleteRequests();
            s_Context.Run();
            var behaviours = s_Behaviours.ToArray();
            foreach (var mb in behaviours)
            {
                if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled) mb.CallStart();
            }
            foreach (var mb in behaviours)
            {
                if (mb.m_Started && mb.HasUpdate && mb.isActiveAndEnabled) mb.CallUpdate();
            }
            foreach (var co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && !co.WaitsForEndOfFrame && co.Ready()) co.Resume();
            }
            s_Context.Run();
            foreach (var mb in behaviours)
            {
                if (mb.m_Started && mb.HasLateUpdate && mb.isActiveAndEnabled) mb.CallLateUpdate();
            }
            foreach (var co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && co.WaitsForEndOfFrame) co.Resume();
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
            DestroyPending();
        }

        /// <summary>
        /// Runs frames of FrameTime for the given game time; before each frame it lets web requests and async void
        /// methods in flight finish (real time; at most 5 s in all for the async void methods).
        /// </summary>
        public static void Run(float seconds)
        {
            var frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            var busyUntil = DateTime.UtcNow.AddSeconds(5);
            for (var i = 0; i < frames && !QuitRequested; i++)
            {
                WaitForRequests(busyUntil);
                Step(FrameTime);
                Thread.Sleep(1);
            }
        }

        // Web requests get up to 30 s each frame; async void methods share one budget a Run.
        private static void WaitForRequests(DateTime busyUntil)
        {
            Task[] tasks;
            lock (s_Requests) tasks = s_Requests.Select(r => r.task).Where(t => !t.IsCompleted).ToArray();
            if (tasks.Length > 0) Task.WhenAll(tasks).ContinueWith(t => { }).Wait(TimeSpan.FromSeconds(30));
            s_Context.WaitWhileBusy(busyUntil);
        }

        private static void CompleteRequests()
        {
            List<(Task task, Action done)> finished;
            lock (s_Requests)
            {
                finished = s_Requests.Where(r => r.task.IsCompleted).ToList();
                foreach (var r in finished) s_Requests.Remove(r);
            }
            foreach (var r in finished)
            {
                try
                {
                    r.done();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void DestroyPending()
        {
            while (s_PendingDestroy.Count > 0)
            {
                var batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var parent = go.transform.m_Parent;
                    DestroyTree(go, go.activeInHierarchy);
                    if (parent != null) parent.m_Children.Remove(go.transform);
                    else RemoveRoot(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c, c.gameObject.activeInHierarchy);
                    c.gameObject.m_Components.Remove(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject go, bool active)
        {
            foreach (var child in go.transform.m_Children.ToArray())
            {
                if (!child.m_Destroyed) DestroyTree(child.gameObject, active && child.gameObject.m_ActiveSelf);
            }
            foreach (var c in go.m_Components.ToArray()) DestroyComponent(c, active);
            go.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (active && mb.m_Awoken && mb.enabled) mb.CallOnDisable();
                mb.StopAllCoroutines();
                mb.CallOnDestroy();
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        /// <summary>
        /// The object at a path from the scene's roots ("FrameworkEngine/UIRoot/HallView/Btn"), preferring active objects
        /// where names repeat; "Item[2]" is the third active sibling named Item. Null when there is none.
        /// </summary>
        public static GameObject Find(string path)
        {
            IEnumerable<Transform> level = s_Roots.Where(r => !r.m_Destroyed).Select(r => r.transform);
            Transform found = null;
            foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var name = part;
                var index = -1;
                if (part.EndsWith("]") && part.LastIndexOf('[') > 0)
                {
                    var open = part.LastIndexOf('[');
                    if (int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index)) name = part.Substring(0, open);
                    else index = -1;
                }
                var named = level.Where(t => !t.m_Destroyed && t.name == name).ToList();
                var active = named.Where(t => t.gameObject.activeInHierarchy).ToList();
                found = index >= 0 ? active.ElementAtOrDefault(index) : active.FirstOrDefault() ?? named.FirstOrDefault();
                if (found == null) return null;
                level = found.m_Children;
            }
            return found == null ? null : found.gameObject;
        }

        /// <summary>Pointer down, a frame, pointer up and click at the object's centre, as the event system delivers them.</summary>
        public static void Click(string path)
        {
            Press(path, FrameTime);
        }

        /// <summary>Pointer down, frames for the given game time, then pointer up and click.</summary>
        public static void Press(string path, float seconds)
        {
            var go = Target(path);
            var data = Down(go);
            Run(seconds);
            Up(go, data, true);
        }

        /// <summary>Pointer down on the object, a drag over some frames to the centre of the other object, pointer up there.</summary>
        public static void Drag(string path, string toPath)
        {
            var go = Target(path);
            var to = Find(toPath);
            if (to == null) throw new InvalidOperationException("No object at " + toPath);
            var data = Down(go);
            Run(FrameTime);
            var from = Centre(go);
            var end = Centre(to);
            var dragObject = Handler<IDragHandler>(go);
            // The pointer leaves the source by a few pixels (the drag starts there), then jumps to the target and stays
            // for some frames, so only the target lies under it.
            const int steps = 5;
            for (var i = 1; i <= steps && dragObject != null; i++)
            {
                var pos = i == 1 ? from + (end - from) * Mathf.Min(1f, 10f / Math.Max(1f, Vector2.Distance(from, end))) : end;
                data.delta = pos - data.position;
                data.position = pos;
                if (i == 1)
                {
                    Execute<IBeginDragHandler>(dragObject, data, (h, d) => h.OnBeginDrag(d));
                    if (data.pointerPress != dragObject)
                    {
                        Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
                        data.pointerPress = null;
                    }
                }
                Execute<IDragHandler>(dragObject, data, (h, d) => h.OnDrag(d));
                Run(FrameTime);
            }
            data.position = end;
            Up(to, data, dragObject == null);
            if (dragObject != null) Execute<IEndDragHandler>(dragObject, data, (h, d) => h.OnEndDrag(d));
            Run(FrameTime);
        }

        /// <summary>Types text into the InputField at the path: its text changes, then editing ends.</summary>
        public static void Type(string path, string text)
        {
            var field = Control<InputField>(path);
            Safely(() => field.text = text);
            Safely(() => field.onEndEdit.Invoke(field.text));
            Run(FrameTime);
        }

        /// <summary>Clicks the Toggle at the path.</summary>
        public static void Toggle(string path)
        {
            Control<Toggle>(path);
            Click(path);
        }

        /// <summary>Moves the Slider at the path to the value.</summary>
        public static void Slide(string path, float value)
        {
            var slider = Control<Slider>(path);
            Safely(() => slider.value = value);
            Run(FrameTime);
        }

        /// <summary>
        /// The active tree at path (null: all roots), one object a line: its path relative to relativeTo (null: from the roots),
        /// then text="..." (Text), input="..." (InputField), isOn=, value= (Slider), [button], (disabled), sprite=.
        /// </summary>
        public static string Show(string path = null, string relativeTo = null)
        {
            var sb = new StringBuilder();
            if (path == null)
            {
                foreach (var root in s_Roots.ToArray())
                {
                    if (root.activeInHierarchy) Show(sb, root.transform, root.name);
                }
                return sb.ToString();
            }
            var go = Find(path);
            if (go == null) throw new InvalidOperationException("No object at " + path);
            if (!go.activeInHierarchy) throw new InvalidOperationException(path + " is not active");
            var rel = Trim(path);
            if (relativeTo != null)
            {
                var r = Trim(relativeTo);
                rel = rel == r ? "" : rel.StartsWith(r + "/") ? rel.Substring(r.Length + 1) : rel;
            }
            Show(sb, go.transform, rel);
            return sb.ToString();
        }

        private static string Trim(string path) { return string.Join("/", path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)); }

        private static void Show(StringBuilder sb, Transform t, string path)
        {
            if (path.Length > 0)
            {
                sb.Append(path);
                foreach (var c in t.gameObject.m_Components)
                {
                    switch (c)
                    {
                        case Text text:
                            sb.Append(" text=").Append(Quote(text.text));
                            break;
                        case InputField input:
                            sb.Append(" input=").Append(Quote(input.text));
                            break;
                        case UI.Toggle toggle:
                            sb.Append(" isOn=").Append(toggle.isOn ? "true" : "false");
                            break;
                        case Slider slider:
                            sb.Append(" value=").Append(slider.value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case Button button:
                            sb.Append(button.interactable ? " [button]" : " [button](disabled)");
                            break;
                        case Image image when image.sprite != null:
                            sb.Append(" sprite=").Append(image.sprite.name);
                            break;
                    }
                }
                sb.Append('\n');
            }
            var seen = new Dictionary<string, int>();
            foreach (var child in t.m_Children.ToArray())
            {
                if (child.m_Destroyed || !child.gameObject.activeInHierarchy) continue;
                seen.TryGetValue(child.name, out var n);
                seen[child.name] = n + 1;
                var name = n == 0 ? child.name : child.name + "[" + n + "]";
                Show(sb, child, path.Length == 0 ? name : path + "/" + name);
            }
        }

        private static string Quote(string s)
        {
            return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\"";
        }

        private static GameObject Target(string path)
        {
            var go = Find(path);
            // A child of a placeholder that no code has asked for yet is there for the player too, as Transform.Find makes it.
            var slash = path.LastIndexOf('/');
            var parent = go == null && slash > 0 ? Find(path.Substring(0, slash)) : null;
            if (parent != null && parent.m_Open) go = parent.transform.Find(path.Substring(slash + 1)).gameObject;
            if (go == null) throw new InvalidOperationException("No object at " + path);
            if (!go.activeInHierarchy) throw new InvalidOperationException(path + " is not active");
            return go;
        }

        private static T Control<T>(string path) where T : Selectable
        {
            var go = Target(path);
            var control = go.m_Components.OfType<T>().FirstOrDefault(c => !c.m_Destroyed);
            if (control == null) throw new InvalidOperationException(path + " has no " + typeof(T).Name);
            if (!control.IsInteractable()) throw new InvalidOperationException(path + " is not interactable");
            return control;
        }

        private static Vector2 Centre(GameObject go)
        {
            var t = go.transform;
            return t.TransformPoint(t is RectTransform rt ? (Vector3)rt.rect.center : Vector3.zero);
        }

        private static PointerEventData Down(GameObject go)
        {
            var pos = Centre(go);
            var data = new PointerEventData { position = pos, button = PointerEventData.InputButton.Left };
            var press = Handler<IPointerDownHandler>(go);
            Execute<IPointerDownHandler>(press, data, (h, d) => h.OnPointerDown(d));
            data.pointerPress = press ?? Handler<IPointerClickHandler>(go);
            return data;
        }

        // go: the object under the pointer when it is released.
        private static void Up(GameObject go, PointerEventData data, bool eligibleForClick)
        {
            Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
            if (eligibleForClick && data.pointerPress != null && data.pointerPress == Handler<IPointerClickHandler>(go))
            {
                Execute<IPointerClickHandler>(data.pointerPress, data, (h, d) => h.OnPointerClick(d));
            }
        }

        /// <summary>The object itself or its nearest ancestor with an active component handling T.</summary>
        private static GameObject Handler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.m_Parent)
            {
                if (t.gameObject.m_Components.Any(c => c is T && Accepts(c))) return t.gameObject;
            }
            return null;
        }

        private static bool Accepts(Component c)
        {
            return !c.m_Destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled);
        }

        // As the event system does, an exception in a handler is logged and the input goes on.
        private static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            if (go == null || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is T handler) || !Accepts(c)) continue;
                Safely(() => call(handler, data));
            }
        }

        /// <summary>
        /// Runs continuations posted from other threads (await) on the frame loop's thread, as Unity does; counts the
        /// async void methods in flight so that Run can let real time pass for them.
        /// </summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> m_Queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            private readonly SemaphoreSlim m_Signal = new SemaphoreSlim(0);
            private int m_Operations;

            public override void Post(SendOrPostCallback d, object state)
            {
                m_Queue.Enqueue((d, state));
                m_Signal.Release();
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Current == this)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Post(s => { d(s); done.Set(); }, state);
                    done.Wait();
                }
            }

            public override void OperationStarted() { Interlocked.Increment(ref m_Operations); }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref m_Operations);
                m_Signal.Release();
            }

            /// <summary>While async void methods are in flight and nothing is queued, waits (real time) for news.</summary>
            public void WaitWhileBusy(DateTime until)
            {
                while (Volatile.Read(ref m_Operations) > 0 && m_Queue.IsEmpty && DateTime.UtcNow < until)
                {
                    m_Signal.Wait(TimeSpan.FromMilliseconds(50));
                }
            }

            public void Run()
            {
                for (var n = m_Queue.Count; n > 0 && m_Queue.TryDequeue(out var item); n--)
                {
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
