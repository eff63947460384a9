// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions, AsyncOperation and WWW (UnityEngine).
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        // Runs to the first yield at once; returns null (and logs) when the object is inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine on the inactive object " + name + ".");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            UnityHost.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in UnityHost.coroutines)
                if (co.owner == this && co.routine == routine)
                    co.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int readyFrame;
        internal double readyTime;

        internal Coroutine() { }

        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                UnityHost.Report(e);
                more = false;
            }
            if (!more || done)
            {
                done = true;
                return;
            }
            wait = routine.Current;
            readyFrame = Time.frames + 1;
            if (wait is WaitForSeconds w)
                readyTime = Time.now + w.seconds;
            else if (wait is IEnumerator inner)
                wait = owner.StartCoroutine(inner);
        }

        internal void Tick()
        {
            bool ready;
            try
            {
                ready = Ready();
            }
            catch (Exception e)
            {
                UnityHost.Report(e);
                done = true;
                return;
            }
            if (ready)
                Step();
        }

        // Whether it goes on in this frame.
        bool Ready()
        {
            if (Time.frames < readyFrame)
                return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.now >= readyTime - 1e-6;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                // WaitForEndOfFrame falls here and resumes in the next frame's Tick; Unity resumes
                // it at the end of the frame that yielded it.
                default: return true;
            }
        }

        // Whether it only waits on something that is not due soon (so the game may count as idle).
        internal bool Waiting()
        {
            switch (wait)
            {
                case WaitForSeconds _: return readyTime - Time.now > 3.0;
                case WWW _: return false;
                case CustomYieldInstruction c: return c.keepWaiting;
                case Coroutine inner: return !inner.done;
                default: return false;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    // A real HTTP GET on a background thread.
    public class WWW : CustomYieldInstruction
    {
        /// <summary>
        /// Requests give up after four seconds with the error "Request timeout"; Unity's WWW has no
        /// such limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(4) };
        internal readonly Task task;
        /// <summary>
        /// Only the failure is kept and the response body is thrown away, so unlike Unity's WWW
        /// there is no text or bytes to read.
        /// </summary>
        string failure;

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    using var response = await client.GetAsync(url);
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (TaskCanceledException)
                {
                    failure = "Request timeout";
                }
                catch (Exception e)
                {
                    failure = e.InnerException?.Message ?? e.Message;
                }
            });
        }

        public bool isDone => task.IsCompleted;
        public string error => isDone ? failure : null;
        public override bool keepWaiting => !isDone;
    }
}
