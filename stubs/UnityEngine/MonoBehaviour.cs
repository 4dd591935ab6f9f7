// Stand-in for UnityEngine's Behaviour, MonoBehaviour, coroutines and yield instructions (the Unity engine is not rebuilt here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (this is MonoBehaviour b)
                    {
                        EngineHost.Refresh(b);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool live; // OnEnable ran and OnDisable has not since

        // Runs to the first yield at once; a script on an inactive object cannot start one.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            co.Advance();
            if (!co.done)
            {
                EngineHost.coroutines.Add(co);
            }
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.coroutines)
            {
                c.done |= ReferenceEquals(c.owner, this);
            }
            EngineHost.coroutines.RemoveAll(c => c.done);
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, -1f);
        }

        /// <summary>
        /// Any repeat rate is accepted here, and one below zero makes the call run a single time,
        /// which is how Invoke uses it. Unity, unlike this stub, throws an exception for a repeat
        /// rate that is zero or barely above it.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineHost.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int frame;
        internal Action finish;

        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        float resumeAt;
        int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Runs until the next yield; a yielded IEnumerator runs nested and the outer one waits for it.
        internal void Advance()
        {
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                }
                else
                {
                    waitingFor = top.Current;
                    frame = EngineHost.frame;
                    if (waitingFor is WaitForSeconds w)
                    {
                        resumeAt = Time.time + w.seconds;
                    }
                    return;
                }
            }
            done = true;
        }

        // Whether it may resume after Update; WaitForEndOfFrame is resumed later in the frame.
        internal bool Ready
        {
            get
            {
                return frame < EngineHost.frame && waitingFor switch
                {
                    WaitForEndOfFrame => false,
                    WaitForSeconds => Time.time >= resumeAt,
                    AsyncOperation op => op.isDone,
                    Coroutine c => c.done,
                    _ => true,
                };
            }
        }
    }

    public static partial class EngineHost
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate; // below zero: once
        }

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && (endOfFrame ? co.waitingFor is WaitForEndOfFrame : co.Ready))
                {
                    co.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Invokes run on disabled scripts too, as in Unity; a cancelled one is no longer listed.
        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.due <= Time.time && invokes.Contains(i))
                {
                    if (i.rate < 0f)
                    {
                        invokes.Remove(i);
                    }
                    else
                    {
                        i.due += i.rate;
                    }
                    Call(i.owner, i.method);
                }
            }
        }
    }
}
