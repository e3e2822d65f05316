// UIShowAction（全局命名空间）直接写 CustomUIMap.typeDict，而 CustomUIMap 在 XMLTool 命名空间里：
// 用一个全局别名接上。
global using CustomUIMap = XMLTool.CustomUIMap;

using System;
using System.Collections.Generic;
using System.Linq;
using QFramework;
using UnityEngine;

/// <summary>
/// 把 XmlParser 解析出来的 XMLTool.Action / XMLTool.Condition 变成运行时的 IAction / ICondition
/// </summary>
public static class ActionHelper
{
    /// <summary>
    /// 界面名 -> 界面类型（UIShow 按名字打开界面用；CustomUIMap.typeDict 是第二个登记处，留给自定义界面）。
    /// 收录本程序集里所有的 UIPanel 子类，键为类名（即 UIKit 加载界面所用的名字）。
    /// </summary>
    public static readonly Dictionary<string, Type> typeDict = CollectPanelTypes();

    /// <summary>
    /// Scans this assembly once, during static initialization, for UIPanel subclasses that are
    /// neither abstract nor open generic definitions, keyed by simple class name.
    /// </summary>
    private static Dictionary<string, Type> CollectPanelTypes()
    {
        var dict = new Dictionary<string, Type>();
        Type[] types;
        try
        {
            types = typeof(ActionHelper).Assembly.GetTypes();
        }
        catch (System.Reflection.ReflectionTypeLoadException e)
        {
            // If some types fail to load, the ones that did load are still used; the failed
            // entries come back null and are dropped.
            types = e.Types.Where(t => t != null).ToArray();
        }

        // Sorting by full name with ordinal comparison fixes which type wins when two namespaces
        // share a class name: the ordinally first full name is kept and later duplicates are
        // skipped.
        foreach (var type in types.OrderBy(t => t.FullName, StringComparer.Ordinal))
        {
            if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(UIPanel).IsAssignableFrom(type))
            {
                continue;
            }
            if (!dict.ContainsKey(type.Name))
            {
                dict.Add(type.Name, type);
            }
        }
        return dict;
    }

    /// <summary>
    /// 行为本身（按 type）+ 它的子行为（按顺序），组成一个顺序执行的行为。
    /// 没有自身行为的 type 只把子行为串起来；type 为 Any 时子行为同时执行，任一个完成即结束。
    /// </summary>
    public static IAction GetActionAndSub(XMLTool.Action act)
    {
        // GetSubActions skips null results, so a branch that yields nothing drops out of its
        // parent.
        if (act == null)
        {
            return null;
        }

        if (act.Type == "Any")
        {
            // 自身没有行为：子行为同时跑，AnyAction 在第一个子行为完成时结束（没有子行为就什么也不做）
            var subs = GetSubActions(act);
            if (subs.Count == 0)
            {
                return null;
            }
            // An Any with a single child still goes through AnyAction, unlike the plain path
            // below, which returns a lone action unwrapped.
            var any = QFramework.AnyAction.Allocate();
            foreach (var sub in subs)
            {
                any.Append(sub);
            }
            return any;
        }

        var actions = new List<IAction>();
        // The node's own action runs first, then its children in document order. For example, a
        // Move with two Condition children becomes: move, wait for the first condition, wait for
        // the second.
        var self = GetAction(act);
        if (self != null)
        {
            actions.Add(self);
        }
        actions.AddRange(GetSubActions(act));

        if (actions.Count == 0)
        {
            return null;
        }
        // A single action is returned directly instead of being wrapped in a one-item sequence.
        if (actions.Count == 1)
        {
            return actions[0];
        }

        var sequence = ActionKit.Sequence();
        foreach (var item in actions)
        {
            sequence.Append(item);
        }
        return sequence;
    }

    /// <summary>
    /// 子项按顺序变成行为：Action 递归，Condition 变成“等到条件满足”
    /// </summary>
    private static List<IAction> GetSubActions(XMLTool.ActionItem item)
    {
        // Each child is either an Action, which is recursed into, or a Condition. Other kinds, and
        // children that produce null, are left out, so the list can be shorter than SubActions.
        var list = new List<IAction>();
        if (item.SubActions == null)
        {
            return list;
        }
        foreach (var sub in item.SubActions)
        {
            IAction subAction = null;
            if (sub is XMLTool.Action subAct)
            {
                subAction = GetActionAndSub(subAct);
            }
            else if (sub is XMLTool.Condition subCondition)
            {
                var condition = GetCondition(subCondition);
                if (condition != null)
                {
                    // ActionKit.Condition polls condition.Check and completes the first time it
                    // returns true.
                    subAction = ActionKit.Condition(condition.Check);
                }
            }
            if (subAction != null)
            {
                list.Add(subAction);
            }
        }
        return list;
    }

    /// <summary>
    /// 只生成行为自身（不含子行为）；没有自身行为的 type 返回 null
    /// </summary>
    public static IAction GetAction(XMLTool.Action act)
    {
        // A missing type means the node has no action of its own, and GetActionAndSub then uses
        // the children alone.
        if (act == null || string.IsNullOrEmpty(act.Type))
        {
            return null;
        }

        var value = act.Value;
        // Nodes that are not dictionary or list actions get empty collections, so dict and list
        // here are never null and Arg and Get fall back to their defaults.
        var dict = (act as XMLTool.DictionaryAction)?.args ?? new Dictionary<string, string>();
        var list = (act as XMLTool.StringListAction)?.args ?? new List<string>();

        switch (act.Type)
        {
            case "Move":
            case "Rotate":
            case "Scale":
                {
                    // A node parsed as some other class still builds a MoveAction, using
                    // Vector3.zero and a time of 0.
                    var move = act as XMLTool.MoveOrAction;
                    var to = move != null ? move.to : Vector3.zero;
                    var time = move != null ? move.time : 0;
                    return MoveAction.Allocate(act.Type, value, to, time);
                }
            case "Anim":
                return AnimAction.Allocate(value, dict);
            case "UITools":
                return UIToolsAction.Allocate(dict);
            case "UIBackPack":
                return UIBackPackAction.Allocate(dict);
            case "TextQuestion":
                return TextQuestionAction.Allocate(dict);
            case "UIShow":
                // Positional arguments come from the list by index, and a missing or null entry
                // takes the default written here; a UIShow with no arguments passes "true".
                return UIShowAction.Allocate(value, Arg(list, 0, "true"));
            case "Hint":
                return HintAction.Allocate(value, Arg(list, 0, "-1"), Arg(list, 1, "true"), Arg(list, 2, ""));
            case "Show":
                return ShowAction.Allocate(value, dict);
            case "CameraSwitch":
                // WithDefaults adds keys the parser would have filled, so a hand-built
                // CameraSwitch without nearTime gets "0" while the caller's dictionary stays
                // untouched.
                return CameraSwitchAction.Allocate(WithDefaults(dict, "nearTime", "0", "normalTime", "0"));
            case "CameraLock":
                return CameraLockAction.Allocate(dict);
            case "TipWindow":
                return TipWindowAction.Allocate(value, dict);
            case "TextTip":
                return TextTipAction.Allocate(value, dict);
            case "TextWindow":
                return TextWindowAction.Allocate(value, dict);
            case "Video":
                // Video takes four positional arguments; with none given, it gets "792,458", "0,0"
                // and two empty strings.
                return VideoAction.Allocate(value, Arg(list, 0, "792,458"), Arg(list, 1, "0,0"), Arg(list, 2, ""), Arg(list, 3, ""));
            case "HighLight":
                return HighLightAction.Allocate(value, dict);
            case "HighLightFlash":
                return HighLightFlashAction.Allocate(value, dict);
            case "LoadRes":
                return LoadResAction.Allocate(value, dict);
            case "Audio":
                return AudioAction.Allocate(value, Arg(list, 0, "Sound"), Arg(list, 1, "false"), Arg(list, 2, ""),
                    Arg(list, 3, ""), Arg(list, 4, "true"));
            case "Line":
                return LineAction.Allocate(act.Name, value, Arg(list, 0, ""), Arg(list, 1, "0.1"), Arg(list, 2, "1,1"));
            case "ResultTip":
                return ResultTipAction.Allocate(value, dict);
            case "Led":
                return LedAction.Allocate(value, Arg(list, 0, "0"), Arg(list, 1, "255,255,255,255"));
            case "Script":
                return ScriptAction.Allocate(act.Name, value, Arg(list, 0, ""));
            case "Collider":
                return ColliderAction.Allocate(value, Arg(list, 0, ""), Arg(list, 1, "空"), Arg(list, 2, ""));
            case "TimeTip":
                return TimeTipAction.Allocate(value, WithDefaults(dict, "time", "0"));
            case "SkinnedBake":
                return SkinnedBakeAction.Allocate(value, dict);
            case "TimeLine":
                return TimeLineAction.Allocate(value, dict);
            case "Point3DQuestion":
                // When the node is not a Point3DQuestion, an empty data list is passed. Input and
                // 3DObjShow instead pass their data as it is, which is null for other node
                // classes.
                return Point3DQuestionAction.Allocate((act as XMLTool.Point3DQuestion)?.datas
                                                      ?? new List<XMLTool.Point3DQuestion.Data>());
            case "Mat":
                return MatAction.Allocate(dict);
            case "Input":
                return QFramework.InputAction.Allocate((act as XMLTool.InputAction)?.data);
            case "ImageTip":
                return ImageTipAction.Allocate(dict);
            case "3DObjShow":
                return QFramework.Show3DAction.Allocate((act as XMLTool.Show3DAction)?.data);
            case "OperationChange":
                return OperationChangeAction.Allocate(dict);

            // 解析器里没有专门分支的类型：只有 name / value
            case "Log":
                return LogAction.Allocate(value);
            case "StrEvent":
                // name 为事件名，value 为逗号分隔的参数
                return StrEventAction.Allocate(act.Name ?? string.Empty, value ?? string.Empty);
            case "NextOperation":
                return NextOperationAction.Allocate();
            case "PointQuestion":
                return PointQuestionAction.Allocate(value);

            // Unknown types, group nodes included, return null here without a warning, unlike
            // unknown conditions.
            default:
                // 没有自身行为的类型（如分组）：只执行子行为
                return null;
        }
    }

    /// <summary>
    /// 条件：ObjClick（deviceName, isRight）、ObjClickLong（deviceName, time）；其它类型返回 null（StateMachineController 视为无条件）
    /// </summary>
    public static ICondition GetCondition(XMLTool.Condition condition)
    {
        if (condition == null)
        {
            return null;
        }
        var dict = (condition as XMLTool.DictionaryCondition)?.args ?? new Dictionary<string, string>();
        switch (condition.Type)
        {
            case "ObjClick":
                {
                    bool isRight = false;
                    if (dict.ContainsKey("isRight"))
                    {
                        // TryParse leaves isRight false when the text is not a boolean, so
                        // anything but a true value means the left button.
                        bool.TryParse(dict["isRight"], out isRight);
                    }
                    // deviceName from the dictionary wins; without it, the condition's Value is
                    // passed instead.
                    return new ObjClickCondition(Get(dict, "deviceName", condition.Value), isRight);
                }
            case "ObjClickLong":
                {
                    float time = 0;
                    if (dict.ContainsKey("time"))
                    {
                        // An empty or unparsable time gives 0.
                        time = ParseFloat(dict["time"], 0);
                    }
                    return new ObjClickLongCondition(Get(dict, "deviceName", condition.Value), time);
                }
            default:
                Debug.LogWarning("未知的条件类型：" + condition.Type);
                return null;
        }
    }

    /// <summary>
    /// 按路径找物体，找不到时把它当作设备名
    /// </summary>
    public static GameObject FindObjOrDevice(string pathOrDevice)
    {
        if (string.IsNullOrEmpty(pathOrDevice))
        {
            return null;
        }
        // Path lookup comes first, so an object whose path matches a device name wins over the
        // device.
        var go = Utility.FindObj(pathOrDevice);
        if (go == null)
        {
            // DeviceController.Instance is reached only when the path lookup fails.
            go = DeviceController.Instance.GetDeviceObj(pathOrDevice);
        }
        return go;
    }

    /// <summary>
    /// 按不变区域设置解析小数（XML 里一律用“.”作小数点）
    /// </summary>
    public static float ParseFloat(string str, float defaultValue)
    {
        // Invariant culture reads "1.5" as 1.5 even on a locale whose decimal mark is a comma;
        // empty or unparsable text returns defaultValue.
        if (!string.IsNullOrEmpty(str) &&
            float.TryParse(str, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var result))
        {
            return result;
        }
        return defaultValue;
    }

    private static string Arg(List<string> list, int index, string defaultValue)
    {
        // For example, index 2 of a two-item list, or a null entry, returns the default.
        return index < list.Count && list[index] != null ? list[index] : defaultValue;
    }

    private static string Get(Dictionary<string, string> dict, string key, string defaultValue)
    {
        return dict.ContainsKey(key) ? dict[key] : defaultValue;
    }

    /// <summary>
    /// 解析器一定会放进去的键（带默认值），手工构造的行为可能没有：补上，原字典不动
    /// </summary>
    private static Dictionary<string, string> WithDefaults(Dictionary<string, string> dict, params string[] pairs)
    {
        Dictionary<string, string> result = dict;
        // pairs holds key and value in turn; an odd trailing key without a value is ignored.
        for (int i = 0; i + 1 < pairs.Length; i += 2)
        {
            if (!result.ContainsKey(pairs[i]))
            {
                // The copy is made only at the first missing key, so when every key already exists
                // the original dictionary itself is returned.
                if (ReferenceEquals(result, dict))
                {
                    result = new Dictionary<string, string>(dict);
                }
                result.Add(pairs[i], pairs[i + 1]);
            }
        }
        return result;
    }
}
