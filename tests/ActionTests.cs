using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ActionTests
{
    /// <summary>Study → the sample module "动作演示" (its scene holds Lab/Beaker, Lab/Switch, Lab/Power), then its start.</summary>
    static void Enter()
    {
        // The three scene objects are set up with onload commands ahead of the clicks that open
        // the module, and the closing "wait 1" gives the module's start time to run.
        Lab.Start();
        Lab.Do("onload new Lab/Beaker", "onload new Lab/Switch", "onload new Lab/Power", "click UIModeSelect/TechBtn",
            "click UIModuleSelect/Content/动作演示", "wait 1");
    }

    /// <summary>The log lines the sample's Log actions wrote, in order (other lines dropped).</summary>
    static string Steps(string names = "取烧杯 点火 关火 清洗 考核") => string.Join(" ", Lab.Logs.Where(l => names.Split(' ').Any(l.StartsWith)));

    static IAction Run(string xml, float seconds)
    {
        // ParseAction turns the element into data, and GetActionAndSub builds the action with its
        // child actions attached.
        var action = ActionHelper.GetActionAndSub(XMLTool.XmlParser.ParseAction(XElement.Parse(xml)));
        action.Start(Lab.Find("Lab"));
        // The action is returned without being stopped, so callers can check it part way through,
        // wait longer, or Deinit it.
        Lab.Do("wait " + seconds);
        return action;
    }

    [Fact]
    public void Module_start_walks_the_steps_in_order_and_changes_operation()
    {
        var changed = 0;
        Enter();
        // The counter is registered after Enter, so it counts only the operation changes caused by
        // the touch below, which is exactly one.
        TypeEventSystem.Global.Register<OperationController.OnOperationChanged>(_ => changed++);
        Assert.Equal("取烧杯 点火", Steps());
        Assert.Equal(new Vector3(0, 1, 0), Lab.Find("Lab/Beaker").transform.localPosition);
        Lab.Do("touch Lab/Beaker", "wait 0.2");
        Assert.Equal("取烧杯 点火 关火 清洗", Steps());
        Assert.Equal(1, changed);
        Assert.Equal("清理", OperationController.Instance.operation.name);
        Lab.Logs.Clear();
        // With the logs cleared, Begin restarts the current operation "清理", so "清洗" is the only
        // step logged again.
        OperationController.Instance.Begin();
        Lab.Do("wait 0.2");
        Assert.Equal("清洗", Steps());
    }

    [Fact]
    public void Step_execute_resets_back_and_finishes_forward_each_step_once()
    {
        var status = new List<string>();
        Enter();
        // Each change is recorded as the step index plus the first letter of its status name, for
        // example "2N".
        TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(c => status.Add(c.curIndex + "" + c.status.ToString()[0]));
        Lab.Logs.Clear();
        TypeEventSystem.Global.Send(new OperationController.StepExecute { index = 0 });
        Lab.Do("wait 0.6");
        // "点火重置" and "取烧杯重置" are kept because Steps matches by prefix, so going back to step 0
        // shows both resets before the steps run forward again.
        Assert.Equal("点火重置 取烧杯重置 取烧杯 点火", Steps());
        Lab.Logs.Clear();
        TypeEventSystem.Global.Send(new OperationController.StepExecute { index = 3 });
        Lab.Do("wait 0.2");
        Assert.Equal("点火完成 关火 清洗", Steps());
        Assert.Equal("2N 1N 0N 0S 0F 1F 2S 2F 3S 3F 4S 0S 0F", string.Join(" ", status));
        // Once the module has quit, touching the beaker no longer starts an operation.
        TypeEventSystem.Global.Send(new OnModuleQuit());
        Lab.Do("touch Lab/Beaker", "wait 0.2");
        Assert.Null(OperationController.Instance.operation);
    }

    const string L = "灯关 灯开 离开灯关";

    [Fact]
    public void State_machine_switches_when_the_condition_holds_after_enter_finished()
    {
        Enter();
        Assert.Equal("灯关", Steps(L));
        Lab.Logs.Clear();
        // Touching the switch only leaves "灯关". Holding the power for 1.2 s enters "灯开", and a 0.5
        // s hold is too short to switch back.
        Lab.Do("touch Lab/Switch");
        Assert.Equal("离开灯关", Steps(L));
        Lab.Do("hold Lab/Power 1.2");
        Assert.Equal("离开灯关 灯开", Steps(L));
        Assert.Equal(new Vector3(2, 2, 2), Lab.Find("Lab/Switch").transform.localScale);
        Lab.Do("hold Lab/Power 0.5", "touch Lab/Switch");
        Assert.Equal("离开灯关 灯开", Steps(L));
        Lab.Do("hold Lab/Power 1.2");
        Assert.Equal("离开灯关 灯开 灯关", Steps(L));
    }

    [Fact]
    public void Actions_without_panel_do_their_work()
    {
        Lab.Start();
        Lab.Do("new Lab/Cube Animator");
        var got = new List<string>();
        StringEventSystem.Global.Register<string[]>("洗", a => got.AddRange(a));
        var modules = Global.Instance.appData.Modules.Count;
        // The "extra" key is removed first, so the check below shows the entry that this run's
        // LoadRes added.
        Global.moduleDict.Remove("extra");
        var act = Run("""
            <Action type="Group">
              <Action type="Log" value="开始" />
              <Action type="StrEvent" name="洗" value="a,b" />
              <Action type="Script" name="自定义" value="Demo" finishedEvent="DemoDone" />
              <Action type="LoadRes" value="Extra.xml" resType="xml" />
              <Action type="LoadRes" value="Extra.xml" resType="xml" index="extra" />
              <Action type="Rotate" value="Lab/Cube" to="0,90,0" time="1" />
              <Action type="Anim" value="Lab/Cube" animName="Open" />
            </Action>
            """, 0.3f);
        Assert.Contains("开始", Lab.Logs);
        Assert.Equal(new[] { "a", "b" }, got);
        Assert.NotNull(Lab.Find("自定义"));
        // Between them, the two LoadRes actions add one module and store the parsed root element
        // under "extra".
        Assert.Equal(modules + 1, Global.Instance.appData.Modules.Count);
        Assert.Equal("追加模块", Global.Instance.appData.Modules.Last().ModuleName);
        Assert.Equal("Module", Global.moduleDict["extra"].Name.LocalName);
        // At 0.3 s into the 1 s rotation the angle should be only part of the way to 90, and the
        // range allows for how the movement is timed.
        Assert.InRange(Lab.Find("Lab/Cube").transform.localEulerAngles.y, 30, 60);
        Lab.Do("wait 1");
        Assert.Equal(90, Lab.Find("Lab/Cube").transform.localEulerAngles.y, 2);
        Assert.True(Lab.Find<Animator>("Lab/Cube").GetCurrentAnimatorStateInfo(0).IsName("Open"));
        // The group is still running after the rotation and animation have started, and one more
        // second brings it to Deinited.
        Assert.NotEqual(ActionStatus.Finished, act.Status);
        Lab.Do("wait 1");
        Assert.True(act.Deinited);
        Run("""<Action type="Script" name="停下" value="Demo" finishedEvent="停" />""", 0.1f).Deinit();
        var next = Run("""<Action type="Script" name="再等" value="Demo" finishedEvent="再停" />""", 0.1f);
        // The first Script action was deinited before its event "停" was sent, and the second one
        // waits for "再停", so this event must leave the second action running.
        StringEventSystem.Global.Send("停");
        Lab.Do("wait 0.1");
        Assert.False(next.Deinited);
    }

    [Fact]
    public void Any_ends_with_its_first_sub_action_and_stops_the_others()
    {
        Lab.Start();
        Lab.Do("new Lab/Cube");
        Run("""
            <Action type="Any">
              <Action type="Move" value="Lab/Cube" to="0,0,1" time="0.5" />
              <Action type="Move" value="Lab/Cube" to="1,0,0" time="2" />
            </Action>
            """, 1f);
        var p = Lab.Find("Lab/Cube").transform.localPosition;
        Lab.Do("wait 2");
        // The 0.5 s move ends the Any action, and the unchanged position two seconds later shows
        // that the 2 s move was stopped too.
        Assert.Equal(p, Lab.Find("Lab/Cube").transform.localPosition);
        Assert.Null(ActionHelper.GetActionAndSub(null));
    }

    [Fact]
    public void Every_parsed_type_maps_to_its_action()
    {
        // Each entry maps an XML type to the class name it should produce. Splitting with a null
        // separator splits on any whitespace, including the line breaks.
        var map = """
            Move:MoveAction Rotate:MoveAction Scale:MoveAction Anim:AnimAction UITools:UIToolsAction UIBackPack:UIBackPackAction
            TextQuestion:TextQuestionAction UIShow:UIShowAction Hint:HintAction Show:ShowAction CameraSwitch:CameraSwitchAction
            CameraLock:CameraLockAction TipWindow:TipWindowAction TextTip:TextTipAction TextWindow:TextWindowAction Video:VideoAction
            HighLight:HighLightAction HighLightFlash:HighLightFlashAction LoadRes:LoadResAction Audio:AudioAction Line:LineAction
            ResultTip:ResultTipAction Led:LedAction Script:ScriptAction Collider:ColliderAction TimeTip:TimeTipAction
            SkinnedBake:SkinnedBakeAction TimeLine:TimeLineAction Point3DQuestion:Point3DQuestionAction Mat:MatAction Input:InputAction
            ImageTip:ImageTipAction 3DObjShow:Show3DAction OperationChange:OperationChangeAction Log:LogAction StrEvent:StrEventAction
            NextOperation:NextOperationAction PointQuestion:PointQuestionAction Any:AnyAction
            """.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (var pair in map)
        {
                var (type, cls) = (pair.Split(':')[0], pair.Split(':')[1]);
            // Every element has the attributes that any of the types might read, plus one Log
            // child, so each type builds a sequence.
            var xml = $"""<Action type="{type}" value="v" to="0,0,0" time="1" devices="a" answers="a"><Action type="Log" /></Action>""";
            var action = ActionHelper.GetActionAndSub(XMLTool.XmlParser.ParseAction(XElement.Parse(xml)));
            // Any is checked on the built action itself. For the other types, GetAction gives the
            // bare action without the wrapper that holds its sub-action.
            var self = type == "Any" ? action : ActionHelper.GetAction(XMLTool.XmlParser.ParseAction(XElement.Parse(xml)));
            Assert.True(cls == self.GetType().Name, type + " -> " + self.GetType().Name);
            Assert.True(action is ISequence, type + " runs its sub-action");
        }
    }
}
