// Stand-in for the Behavior Designer runtime: shared variables, behaviors and their manager (plugin not available here).
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
    }

    public class SharedInt : SharedVariable<int>
    {
        public static implicit operator SharedInt(int value)
        {
            return new SharedInt { Value = value };
        }
    }

    public class SharedTransform : SharedVariable<Transform>
    {
    }

    // Variables every behavior tree can read, by name.
    public class GlobalVariables : ScriptableObject
    {
        static GlobalVariables instance;
        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();

        static GlobalVariables()
        {
            EngineHost.Resetting += () => instance = null;
        }

        public static GlobalVariables Instance
        {
            get { return instance ??= new GlobalVariables(); }
        }

        public void SetVariable(string name, SharedVariable sharedVariable)
        {
            variables[name] = sharedVariable;
        }
    }

    public abstract class Behavior : MonoBehaviour
    {
        // For hosts: every event sent to this behavior, oldest first.
        public readonly List<string> ReceivedEvents = new List<string>();

        /// <summary>
        /// The event is only recorded here; in Behavior Designer it goes to the tree's tasks
        /// waiting for it.
        /// </summary>
        public void SendEvent(string name)
        {
            ReceivedEvents.Add(name);
        }
    }

    public class BehaviorManager : MonoBehaviour
    {
        public static BehaviorManager instance;

        public List<BehaviorTree> BehaviorTrees = new List<BehaviorTree>();

        void Awake()
        {
            instance = this;
        }

        public class BehaviorTree
        {
            public Behavior behavior;
        }
    }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Inactive,
        Failure,
        Success,
        Running
    }

    // One node of a behavior tree; the tree (or a host) sets the object it runs on.
    public abstract class Task
    {
        public GameObject gameObject { get; set; }

        public Transform transform { get; set; }

        public virtual void OnAwake()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }

    public abstract class Action : Task
    {
    }

    public class TaskCategoryAttribute : System.Attribute
    {
        /// <summary>
        /// The category is dropped here; in Behavior Designer the attribute keeps it for the
        /// editor.
        /// </summary>
        public TaskCategoryAttribute(string category)
        {
        }
    }

    public class TooltipAttribute : System.Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
