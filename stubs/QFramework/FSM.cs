// Stand-in for QFramework's FSM: FSM<TKey> holding states by id (AddState, StartState, ChangeState,
// CurrentState, CurrentStateId) and CustomState, a state built from OnEnter/OnExit/OnUpdate lambdas.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public interface IState
    {
        void Enter();
        void Update();
        void Exit();
    }

    public class CustomState : IState
    {
        Action mOnEnter, mOnUpdate, mOnExit;

        public CustomState OnEnter(Action onEnter) { mOnEnter = onEnter; return this; }
        public CustomState OnUpdate(Action onUpdate) { mOnUpdate = onUpdate; return this; }
        public CustomState OnExit(Action onExit) { mOnExit = onExit; return this; }

        public void Enter() => mOnEnter?.Invoke();
        public void Update() => mOnUpdate?.Invoke();
        public void Exit() => mOnExit?.Invoke();
    }

    public class FSM<TKey>
    {
        readonly Dictionary<TKey, IState> mStates = new Dictionary<TKey, IState>();

        public IState CurrentState { get; private set; }
        public TKey CurrentStateId { get; private set; }
        public TKey PreviousStateId { get; private set; }

        public void AddState(TKey id, IState state)
        {
            if (mStates.ContainsKey(id)) { Debug.LogError("FSM: state " + id + " added twice"); return; }
            mStates[id] = state;
        }

        /// <summary>Enters the first state (no Exit of a previous one).</summary>
        public void StartState(TKey id)
        {
            if (!mStates.TryGetValue(id, out var state)) { Debug.LogError("FSM: no state " + id); return; }
            PreviousStateId = id;
            CurrentStateId = id;
            CurrentState = state;
            state.Enter();
        }

        public void ChangeState(TKey id)
        {
            if (CurrentState != null && EqualityComparer<TKey>.Default.Equals(id, CurrentStateId)) return;
            if (!mStates.TryGetValue(id, out var state)) { Debug.LogError("FSM: no state " + id); return; }
            CurrentState?.Exit();
            PreviousStateId = CurrentStateId;
            CurrentStateId = id;
            CurrentState = state;
            state.Enter();
        }

        public void Update() => CurrentState?.Update();
    }
}
