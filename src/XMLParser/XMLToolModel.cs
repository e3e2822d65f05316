/*
 * Plain data that XmlParser.ParseXml returns for App.xml: AppData holds the modules and a preload
 * action, and each Module carries devices, named actions and state machines, operations with
 * nested steps, a tree of 3D parts and score entries. Actions and conditions share ActionItem's
 * fields and can nest through SubActions, with subclasses adding parsed arguments for particular
 * kinds. Collections without an initializer stay null until parsing assigns them, while the ones
 * created here start empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace XMLTool
{
    /// <summary>
    /// App.xml 的根：所有模块与预加载
    /// </summary>
    public class AppData
    {
        public List<Module> Modules;
        /// <summary>
        /// Null when App.xml has no preload; AppStart reads it through null-conditional calls.
        /// </summary>
        public PreLoad preLoad;
    }

    /// <summary>
    /// 预加载（程序启动时执行的行为）
    /// </summary>
    public class PreLoad
    {
        public Action action;
    }

    /// <summary>
    /// 模块：学习 / 考试 / 全部
    /// </summary>
    public class Module
    {
        /// <summary>Study、Exam 或 All</summary>
        public string type;
        public string ModuleName;
        public string Descript;
        public string Scene;
        public List<Device> Devices;
        /// <summary>
        /// Actions by name; null until assigned, unlike FSM below.
        /// </summary>
        public Dictionary<string, Action> ActionDict;
        /// <summary>状态机，按名字索引（不为 null）</summary>
        public Dictionary<string, FSM> FSM = new Dictionary<string, FSM>();
        public List<Operation> Operations;
        public Body3D body3d;
        public Score score;
    }

    /// <summary>
    /// 设备（场景中的物体）
    /// </summary>
    public class Device
    {
        public string Name;
        public string Icon;
        /// <summary>高亮颜色</summary>
        public string HighColor;
        /// <summary>场景中的路径</summary>
        public string Path;
        public string Tip;
        /// <summary>
        /// Collider settings; the box centre and size are kept as unparsed strings.
        /// </summary>
        public bool MeshCollider;
        public string BoxColliderCenter;
        public string BoxColliderSize;
    }

    #region 行为与条件

    /// <summary>
    /// 行为/条件的公共部分
    /// </summary>
    public class ActionItem
    {
        public string Type;
        public string Name;
        public string Value;
        /// <summary>
        /// Children of the same base type, so actions and conditions can nest; null unless set.
        /// </summary>
        public List<ActionItem> SubActions;
    }

    public class Action : ActionItem
    {
    }

    /// <summary>
    /// 参数为 键 -> 值 的行为
    /// </summary>
    public class DictionaryAction : Action
    {
        /// <summary>
        /// Starts empty, so an action with no arguments still has a usable dictionary.
        /// </summary>
        public Dictionary<string, string> args = new Dictionary<string, string>();
    }

    /// <summary>
    /// 参数为按顺序排列的字符串的行为
    /// </summary>
    public class StringListAction : Action
    {
        public List<string> args = new List<string>();
    }

    /// <summary>
    /// Move / Rotate / Scale
    /// </summary>
    public class MoveOrAction : Action
    {
        /// <summary>
        /// Target vector and the time to reach it.
        /// </summary>
        public Vector3 to;
        public float time;
    }

    /// <summary>
    /// 点击3D物体的问题
    /// </summary>
    public class Point3DQuestion : Action
    {
        public class Data
        {
            public string name;
            public string deviceName;
            public Vector3 pos;
            public Vector3 rotate;
            public Vector3 scale;
            public float rotateSpeed;
            public int order;
            public string clickEvent;
        }

        public List<Data> datas = new List<Data>();
    }

    /// <summary>
    /// 输入框（数据交给 UIInput）
    /// </summary>
    public class InputAction : Action
    {
        public QFramework.Example.UIInputData data;
    }

    /// <summary>
    /// 3D物体展示（数据交给 UI3DObjShow）
    /// </summary>
    public class Show3DAction : Action
    {
        public QFramework.Example.UI3DObjShowData data;
    }

    /// <summary>
    /// Same fields as Action but a separate type, so a transition cannot be given an Action where a
    /// Condition belongs.
    /// </summary>
    public class Condition : ActionItem
    {
    }

    /// <summary>
    /// 参数为 键 -> 值 的条件
    /// </summary>
    public class DictionaryCondition : Condition
    {
        public Dictionary<string, string> args = new Dictionary<string, string>();
    }

    #endregion

    #region 状态机

    public class FSM
    {
        public string Name;
        /// <summary>
        /// States by name; transitions refer to them through their From and To strings.
        /// </summary>
        public Dictionary<string, State> StateDict;
        public List<Transision> Transisions;
    }

    public class State
    {
        public string Name;
        public StatePart Enter;
        public StatePart Exit;
    }

    public class StatePart
    {
        public Action Action;
    }

    /// <summary>
    /// 状态切换：from -> to，满足条件时切换
    /// </summary>
    public class Transision
    {
        public string Name;
        public string From;
        public string To;
        /// <summary>
        /// Named Action but typed Condition: the test a transition waits on.
        /// </summary>
        public Condition Action;
    }

    #endregion

    #region 操作步骤

    public class Operation
    {
        public string name;
        /// <summary>Study、Exam 或 All，空为 All</summary>
        public string moduleType;
        /// <summary>是否可以自由选择步骤</summary>
        public bool freeStep;
        public List<Step> Steps;
    }

    public class Step
    {
        public string Name;
        public Action Reset;
        public Action Start;
        public Action Finished;
        public List<Step> SubSteps;
        /// <summary>
        /// Link to the enclosing step, so the step tree can be walked up as well as down through
        /// SubSteps.
        /// </summary>
        public Step Parent;
    }

    #endregion

    #region 3D 结构

    public class Body3D
    {
        public class Body
        {
            public string Icon;
            public string Name;
            public string Path;
            public string Tip;
            public string Audio;
            /// <summary>
            /// Kept as a string, like the device collider fields.
            /// </summary>
            public string FocusDistance;
            /// <summary>
            /// Parts are shown unless the data turns this off.
            /// </summary>
            public bool isShow = true;
            /// <summary>子物体以 +/- 按钮逐个显示</summary>
            public bool isBodyList;
            public ObjectToggle toggle;
            /// <summary>
            /// Child parts keyed by name, starting empty; parent links back up the tree.
            /// </summary>
            public Dictionary<string, Body> subBody = new Dictionary<string, Body>();
            public Body parent;
        }

        public Dictionary<string, Body> parts = new Dictionary<string, Body>();
    }

    /// <summary>
    /// 物体可以点选（数据）
    /// </summary>
    public class ObjectToggle
    {
        public ColorToggle color;
    }

    /// <summary>
    /// 选中 / 未选中时的颜色
    /// </summary>
    public class ColorToggle
    {
        public string isOn;
        public string isOff;
    }

    #endregion

    #region 评分

    public class Score
    {
        public List<ScoreStep> scores;
    }

    public class ScoreStep
    {
        /// <summary>
        /// The full mark is a string and the earned value a float, so comparing them needs a parse
        /// first.
        /// </summary>
        public string step;
        public string name;
        /// <summary>满分</summary>
        public string sum;
        public string bind;
        /// <summary>得分</summary>
        public float value;
    }

    #endregion
}
