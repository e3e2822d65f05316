/*
 * Runs the current module's operation as a flat list of steps, driven by step-jump and next-step
 * events. Refresh filters the module's operations by app type, loads the first one and registers
 * the handlers. Execute moves from the current index to a target index. Moving forward replays the
 * Finished actions of the steps in between, and moving backward runs Reset actions. The target's
 * Start action then runs. Every step change is broadcast as a StepStatusOnChange event, and Clear
 * unregisters the handlers on module quit.
 */
using System.Collections.Generic;
using QFramework;
using UnityEngine;
using XMLTool;
using System;
using System.Linq;
using ZStateManagment;

public partial class OperationController : MonoSingleton<OperationController>
{
    /// <summary>
    /// Event asking the controller to jump to the step at index.
    /// </summary>
    public struct StepExecute
    {
        public int index;
    }
    public enum StepStatus
    {
        NoStart,
        Start,
        Finished
    }

    /// <summary>
    /// Broadcast whenever a step becomes not started, started or finished, carrying the step's flat
    /// index.
    /// </summary>
    public struct StepStatusOnChange
    {
        public int curIndex;
        public StepStatus status;
    }

    public Operation operation;
    private OperationController() { }

    private bool isStepRun = false;

    IAction curAction;

    public override void OnSingletonInit()
    {
        base.OnSingletonInit();

        TypeEventSystem.Global.Register<OnModuleStart>((arg) =>
        {
            Refresh();
        }).UnRegisterWhenGameObjectDestroyed(gameObject);
    }
    
    Dictionary<string, Operation> curOperations = new Dictionary<string, Operation>();

    /// <summary>
    /// Operations with an empty moduleType count as All. An operation is kept only if its type
    /// matches Global.appTpe or is All.
    /// </summary>
    public void Refresh()
    {
        Global.AppType parseResult = Global.AppType.All;
        int count = 0;
        foreach (var item in Singleton<Global>.Instance.curModule.Operations)
        {
            parseResult = Global.AppType.All;
            if (!string.IsNullOrEmpty(item.moduleType))
            {
                // If parsing fails, parseResult takes the enum's zero value rather than All.
                Enum.TryParse(item.moduleType, out parseResult);
            }
            if (Global.appTpe == parseResult || parseResult == Global.AppType.All)
            {
                if (string.IsNullOrEmpty(item.name))
                {
                    // Unnamed operations are keyed by how many operations were accepted before
                    // them. For example, an unnamed third accepted operation gets "2".
                    curOperations.Add(count + "", item);
                }
                else
                {
                    curOperations.Add(item.name, item);
                }
                count++;
            }
        }

        // Only the first kept operation is loaded, and the handlers are registered only when at
        // least one operation was kept.
        foreach (var item in curOperations)
        {
            operation = item.Value;
            foreach (var step in item.Value.Steps)
            {
                AddStep(step);
            }
            TypeEventSystem.Global.Register<StepExecute>(OnExecute);
            TypeEventSystem.Global.Register<OnNextStep>(OnNext);
            TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuitHandler);
            break;
        }
    }

    public void ChangeOperation(string name)
    {
        if (curOperations.ContainsKey(name))
        {
            // Resetting index to -1 makes the OnNext call below run Execute(0) on the new step
            // list.
            index = -1;
            curAction?.Deinit();
            steps.Clear();
            operation = curOperations[name];
            foreach (var step in operation.Steps)
            {
                AddStep(step);
            }

            TypeEventSystem.Global.Send<OnOperationChanged>();
            OnNext(default);
        }
    }
    private void OnModuleQuitHandler(OnModuleQuit quit)
    {
        Clear();
    }
    //退出程序清空缓存数据
    public void Clear()
    {
        index = -1;
        curAction?.Deinit();
        operation = null;
        steps.Clear();
        curOperations.Clear();
        TypeEventSystem.Global.UnRegister<OnModuleQuit>(OnModuleQuitHandler);
        TypeEventSystem.Global.UnRegister<StepExecute>(OnExecute);
        TypeEventSystem.Global.UnRegister<OnNextStep>(OnNext);
    }

    private void OnNext(OnNextStep step)
    {
        Execute(index + 1);
    }

    private void OnExecute(StepExecute execute)
    {
        Execute(execute.index);
    }

    public void Begin()
    {
        index = -1;
        Execute(0);
    }

    /// <summary>
    /// Flattens the step tree depth first, each parent before its children. For example, A with
    /// sub-steps B and C becomes [A, B, C].
    /// </summary>
    public void AddStep(Step step)
    {
        steps.Add(step);
        if (step.SubSteps != null && step.SubSteps.Count > 0)
        {
            foreach (var subStep in step.SubSteps)
            {
                AddStep(subStep);
            }
        }
    }
    List<Step> steps = new List<Step>();

    int index = -1;

    public void Execute(int targetIndex)
    {
        if (index == targetIndex)
        {
            return;
        }

        // A running step's action is stopped before switching to another step.
        if (isStepRun)
        {
            curAction?.Deinit();
        }
            
        if (targetIndex < steps.Count && targetIndex >= 0)
        {
            if (index < targetIndex)
            {
                var sequence = ActionKit.Sequence();
                // From the initial index of -1, no Finished actions are replayed. The steps are
                // skipped straight to the target.
                if (index >= 0)
                {
                    int first = index;
                    if (curAction == null || curAction.Status == ActionStatus.Finished)
                    {
                        // If the current step's action was still running, its own Finished action
                        // is replayed too. For example, with index 2 and target 5, a finished
                        // action replays steps 3 and 4, and an unfinished one replays steps 2, 3
                        // and 4.
                        first ++;
                    }
                    for (int i = first; i < targetIndex; i++)
                    {
                        var action = ActionHelper.GetActionAndSub(steps[i].Finished);
                        // The Finished status is broadcast while the sequence is being built,
                        // before its actions run.
                        TypeEventSystem.Global.Send<StepStatusOnChange>(new StepStatusOnChange() { curIndex = i, status = StepStatus.Finished });
                        if (action != null)
                        {
                            sequence.Append(action);
                        }
                    }
                }
                // The loading indicator shown here is hidden by RunCurAction once the sequence
                // completes.
                TypeEventSystem.Global.Send<OnLoadingShow>();
                sequence.Start(this, () =>
                {
                    curAction = ActionHelper.GetActionAndSub(steps[targetIndex].Start);
                    RunCurAction(curAction, targetIndex);
                });
            }
            else if (index > targetIndex)
            {
                var sequence = ActionKit.Sequence();
                // Walks down from the current step to the target, inclusive. For example, index 5
                // and target 2 run the Reset actions of steps 5, 4, 3 and 2.
                for (int i = index; i >= targetIndex; i--)
                {
                    var action = ActionHelper.GetActionAndSub(steps[i].Reset);
                    if (action != null)
                    {
                        sequence.Append(action);
                    }
                    TypeEventSystem.Global.Send<StepStatusOnChange>(new StepStatusOnChange() { curIndex = i, status = StepStatus.NoStart });
                }
                TypeEventSystem.Global.Send<OnLoadingShow>();
                sequence.Start(this, () =>
                {
                    curAction = ActionHelper.GetActionAndSub(steps[targetIndex].Start);
                    RunCurAction(curAction, targetIndex);
                });
            }
            else
            {
                curAction = ActionHelper.GetActionAndSub(steps[targetIndex].Start);
                RunCurAction(curAction, targetIndex);
            }
        }
    }

    /// <summary>
    /// Hides the loading indicator, makes targetIndex the current step and starts its action.
    /// isStepRun stays true until the completion callback clears it.
    /// </summary>
    public void RunCurAction(IAction curAction, int targetIndex)
    {
        TypeEventSystem.Global.Send<OnLoadingHide>();
        if (curAction != null)
        {
            index = targetIndex;

            isStepRun = true;
            TypeEventSystem.Global.Send<StepStatusOnChange>(new StepStatusOnChange() { curIndex = targetIndex, status = StepStatus.Start });
            curAction.Start(this, () =>
            {
                isStepRun = false;
                TypeEventSystem.Global.Send<StepStatusOnChange>(new StepStatusOnChange() { curIndex = targetIndex, status = StepStatus.Finished });
            });
        }
        else
        {
            // A step without a Start action is marked finished at once, and the next step runs. A
            // run of empty steps chains through recursively, and Execute ignores targets past the
            // end.
            index = targetIndex;
            TypeEventSystem.Global.Send<StepStatusOnChange>(new StepStatusOnChange() { curIndex = targetIndex, status = StepStatus.Finished });
            Execute(index + 1);
        }
        
    }
}
