/*
 * Enum-driven state machine that uses reflection to bind the owner's methods named Begin_X,
 * Update_X and End_X for each enum name X. SetState runs End of the old state, then Begin of the
 * new one, and can run its Update at once. The owner calls Update each frame to run the current
 * state's Update method. Missing methods are stored as null and skipped.
 */
using System;
using System.Reflection;

public class StateMachine<T> where T : struct, IConvertible
{
    /// <summary>
    /// Indexed by the position of each name in Enum.GetNames, while lookups use the enum value, so
    /// the values must run 0, 1, 2 and so on in declaration order.
    /// </summary>
    private Action[] StartState;
    private Action[] UpdateState;
    private Action[] EndState;
    private object stateClass;
    private bool isInitialized;

    public T oldState { get; private set; }
    public T currentState { get; private set; }
    public T newState { get; private set; }

    public StateMachine(object owner)
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        stateClass = owner;
        CreateDelegate();
    }

    ~StateMachine()
    {
        int countOfStates = StartState.Length;
        for (int i = 0; i < countOfStates; i++)
        {
            StartState[i] = null;
            UpdateState[i] = null;
            EndState[i] = null;
        }
    }

    public void SetState(T state, bool forceUpdate = false)
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        // Unboxing to int works only for enums whose underlying type is int. Any other underlying
        // type throws InvalidCastException.
        int stateNumber = (int)(object)state;
        // A request equal to the current state or the pending one is ignored. The first call
        // always goes through and skips End, because nothing has begun yet.
        if (((int)(object)currentState != stateNumber && (int)(object)newState != stateNumber) || !isInitialized)
        {
            int oldstateNumber = (int)(object)currentState;

            newState = state;

            if (EndState[oldstateNumber] != null && isInitialized == true)
            {
                EndState[oldstateNumber]();
            }

            isInitialized = true;

            oldState = currentState;
            currentState = state;

            if (StartState[stateNumber] != null)
            {
                StartState[stateNumber]();
            }

            if (forceUpdate)
            {
                if (UpdateState[stateNumber] != null)
                {
                    UpdateState[stateNumber]();
                }
            }
        }
    }

    private void CreateDelegate()
    {
        string[] statesNames = Enum.GetNames(typeof(T));
        Array.Resize(ref StartState, statesNames.Length);
        Array.Resize(ref UpdateState, statesNames.Length);
        Array.Resize(ref EndState, statesNames.Length);

        for (int i = 0; i < statesNames.Length; i++)
        {
            string stateName = statesNames[i];

            StartState[i] = ConfigureDelegate("Begin_" + stateName);
            UpdateState[i] = ConfigureDelegate("Update_" + stateName);
            EndState[i] = ConfigureDelegate("End_" + stateName);
        }
    }

    private Action ConfigureDelegate(string functionName)
    {
        // Finds methods by name whether public or not. Each must take no parameters and return
        // void to fit Action. For example, Begin_Idle binds to the Idle state.
        if (stateClass.GetType().GetMethod(functionName, BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) != null)
        {
            return (Action)Delegate.CreateDelegate(typeof(Action), stateClass, functionName);
        }
        else
        {
            return null;
        }
    }

    public void Update()
    {
        // Before the first SetState, the current state is the default value 0, so Update runs the
        // handler of the enum's first value.
        int currentstate = (int)(object)currentState;
        if (UpdateState[currentstate] != null)
        {
            UpdateState[currentstate]();
        }
    }
}
