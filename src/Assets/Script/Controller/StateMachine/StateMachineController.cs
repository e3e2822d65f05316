/*
 * Builds one string-keyed state machine per FSM definition of the current module on module start.
 * Each state runs its Enter action on entry and its Exit action on exit. Every frame, Update
 * checks each machine's transitions once its entry action has finished, taking the first one whose
 * source matches and whose condition passes. On module quit, running entry actions are stopped and
 * all machines are discarded.
 */
using System.Collections.Generic;
using QFramework;
using UnityEngine;
using XMLTool;

public class StateMachineController : MonoSingleton<StateMachineController>
{
    private Dictionary<string, FsmInfo> FSMDitc = new Dictionary<string, FsmInfo>();
    public class FsmInfo
    {
        public FSM<string> fsm;
        public List<Transision> transisions = new List<Transision>();
    }

    public class Transision
    {
        public string from;
        public string to;
        /// <summary>
        /// A null condition lets the transition fire as soon as the state is eligible.
        /// </summary>
        public ICondition condition;
    }

    public bool isRun = false;
    public override void OnSingletonInit()
    {
        base.OnSingletonInit();
        TypeEventSystem.Global.Register<OnModuleStart>(OnStart).UnRegisterWhenGameObjectDestroyed(gameObject);
        TypeEventSystem.Global.Register<OnModuleQuit>(OnQuit).UnRegisterWhenGameObjectDestroyed(gameObject);
    }

    private void OnQuit(OnModuleQuit quit)
    {
        isRun = false;
        foreach (var item in FSMDitc)
        {
            (item.Value.fsm.CurrentState as VfState)?.enterAct?.Deinit();
        }
        FSMDitc.Clear();
    }

    private void OnStart(OnModuleStart start)
    {
        foreach (var item in Singleton<Global>.Instance.curModule.FSM)
        {
            var fsm = new FSM<string>();
            var fsmInfo = new FsmInfo();

            var firstState = string.Empty;

            foreach (var state in item.Value.StateDict)
            {
                //1、没有入口，则使用第一个状态做入口
                if (string.IsNullOrEmpty(firstState))
                {
                    // The first state in the dictionary's enumeration order becomes the entry
                    // state.
                    firstState = state.Key;
                }

                var vfState = new VfState();

                //2、添加状态，状态绑定行为
                vfState.OnEnter(() =>
                {
                    // A fresh entry action is built on every entry and set back to null when it
                    // completes, which Update uses to allow transitions.
                    vfState.enterAct = ActionHelper.GetActionAndSub(state.Value.Enter?.Action);
                    vfState.enterAct?.Start(this, () => vfState.enterAct = null);
                }).OnExit(() =>
                {
                    // Leaving a state stops its running entry action and any earlier exit action
                    // before starting the new exit action.
                    vfState.enterAct?.Deinit();
                    vfState.exitAct?.Deinit();
                    vfState.exitAct = ActionHelper.GetActionAndSub(state.Value.Exit?.Action);
                    vfState.exitAct?.Start(this, () => vfState.exitAct = null);
                });
                fsm.AddState(state.Key, vfState);
            }

            //3、处理切换条件
            foreach (var transition in item.Value.Transisions)
            {
                var ts = new Transision();
                ts.to = transition.To;
                ts.from = transition.From;
                ts.condition = ActionHelper.GetCondition(transition.Action);
                fsmInfo.transisions.Add(ts);
            }

            fsmInfo.fsm = fsm;

            //4、进入入口状态
            fsmInfo.fsm.StartState(firstState);

            if (!FSMDitc.ContainsKey(item.Key))
            {
                FSMDitc.Add(item.Key, fsmInfo);
            }
            else
            {
                // A second machine with the same name is logged and not stored, although it has
                // already been started.
                Debug.LogError("状态机name重复");
            }
        }
        isRun = true;
    }

    private void Update()
    {
        if (isRun)
        {
            foreach (var item in FSMDitc)
            {
                var state = item.Value.fsm.CurrentState as VfState;
                // Transitions are checked only when the state has no entry action or its entry
                // action has finished.
                if (state.enterAct == null || state.enterAct.Status == ActionStatus.Finished)
                {
                    foreach (var t in item.Value.transisions)
                    {
                        // An "any" transition fires from every state except its own target.
                        // Transitions are tried in list order, and the break allows at most one
                        // change per machine per frame.
                        if ((t.from == "any" && t.to!= item.Value.fsm.CurrentStateId) || t.from == item.Value.fsm.CurrentStateId)
                        {
                            if (t.condition == null || t.condition.Check())
                            {
                                item.Value.fsm.ChangeState(t.to);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
