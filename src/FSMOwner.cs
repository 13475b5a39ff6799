using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Labels of the actions that run around a switch. A label's value is the id of the state that it
/// leads to.
/// </summary>
public enum FSMEventLabelType
{
    S_TO_DEAD = 4,
}

/// <summary>
/// A state of the machine of T. Switching to the state that is already current runs Exit,
/// SendParam and Enter again.
/// </summary>
public class FSMState<T>
{
    private Dictionary<FSMEventLabelType, FSMAction<T>> actions = new Dictionary<FSMEventLabelType, FSMAction<T>>();

    public FSM.FSMMachine<T> Machine { get; internal set; }

    public int StateId { get; internal set; }

    public virtual void Enter(T owner)
    {
    }

    public virtual void Run(T owner)
    {
    }

    public virtual void Exit(T owner)
    {
    }

    public virtual void SendParam(object param)
    {
    }

    /// <summary>
    /// The action runs around every switch from this state to the state the label names.
    /// </summary>
    public void AddAction(FSMEventLabelType label, FSMAction<T> action)
    {
        action.ownerState = this;
        action.targetId = (int)label;
        actions[label] = action;
    }

    public FSMAction<T> GetAction(int targetId)
    {
        foreach (var action in actions.Values)
        {
            if (action.targetId == targetId)
            {
                return action;
            }
        }
        return null;
    }
}

/// <summary>
/// A MonoBehaviour driven by a state machine: Awake builds it, Update runs the current state.
/// </summary>
public class FSMOwner<T> : MonoBehaviour where T : FSMOwner<T>
{
    public FSM.FSMMachine<T> FSM { get; private set; }

    public virtual void Awake()
    {
        FSM = new global::FSM.FSMMachine<T>(this as T);
        SetUpFSM();
    }

    public virtual void Update()
    {
        FSM.Run();
    }

    public virtual void OnDestroy()
    {
    }

    protected virtual void SetUpFSM()
    {
    }

    public K GetMe<K>() where K : T
    {
        return this as K;
    }

    /// <summary>
    /// With an action for this switch, its OnSwithBefore runs first, then the switch, then its
    /// OnSwithAfter, as coroutines of this owner; a switch asked for while they run is dropped.
    /// </summary>
    public void SwicthTo(int id, object param = null)
    {
        var current = FSM.CurrentState;
        var action = current == null ? null : current.GetAction(id);
        if (action == null)
        {
            FSM.SwitchTo(id, param);
            return;
        }
        if (action.isRunning_Before || action.isRunning_After)
        {
            return;
        }
        StartCoroutine(SwitchWithAction(action, id, param));
    }

    private IEnumerator SwitchWithAction(FSMAction<T> action, int id, object param)
    {
        action.isRunning_Before = true;
        yield return StartCoroutine(action.OnSwithBefore());
        action.isRunning_Before = false;

        FSM.SwitchTo(id, param);

        action.isRunning_After = true;
        yield return StartCoroutine(action.OnSwithAfter());
        action.isRunning_After = false;
    }
}

namespace FSM
{
    /// <summary>
    /// The states of one owner, keyed by id, and the current one.
    /// </summary>
    public class FSMMachine<T>
    {
        private Dictionary<int, FSMState<T>> states = new Dictionary<int, FSMState<T>>();
        private T owner;

        public FSMMachine(T owner)
        {
            this.owner = owner;
            CurrentStateId = -1;
        }

        public int CurrentStateId { get; private set; }

        public FSMState<T> CurrentState { get; private set; }

        public void AddState(int id, FSMState<T> state)
        {
            state.Machine = this;
            state.StateId = id;
            states[id] = state;
        }

        public FSMState<T> GetState(int id)
        {
            FSMState<T> state;
            states.TryGetValue(id, out state);
            return state;
        }

        public FSMState<T> GetState(System.Type type)
        {
            foreach (var state in states.Values)
            {
                if (state.GetType() == type)
                {
                    return state;
                }
            }
            return null;
        }

        public void SwitchTo(int id, object param)
        {
            var next = GetState(id);
            if (next == null)
            {
                Debug.LogError("FSM state not found: " + id);
                return;
            }
            if (CurrentState != null)
            {
                CurrentState.Exit(owner);
            }
            CurrentStateId = id;
            CurrentState = next;
            next.SendParam(param);
            next.Enter(owner);
        }

        public void Run()
        {
            if (CurrentState != null)
            {
                CurrentState.Run(owner);
            }
        }
    }
}
