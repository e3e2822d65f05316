/*
 * Turns an XML string into an AppData object graph: an optional PreLoad action, plus a list of
 * modules. Each module holds devices, named actions, state machines, operations built from nested
 * steps, a tree of 3D bodies and score items. ParseXml parses the document and hands the root to
 * LoadModules, which calls LoadModule once per Module element; LoadModule fills the module's
 * collections through ParseAction, ParseCondition, ParserStep and ParseBody. ParseAction and
 * ParseCondition choose a concrete action or condition class from the element's type attribute,
 * then pass every child element through ParseActions and ParserActionItem, so actions and
 * conditions nest into a tree. The class keeps no state between calls; each call builds fresh
 * objects from the elements it is given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace XMLTool
{

    /// <summary>
    /// Stateless static parser. Every method builds new model objects from the XElement it receives
    /// and returns them or adds them to the container passed in, so calls can be made in any order
    /// on separate documents.
    /// </summary>
    public class XmlParser
    {
        /// <summary>
        /// Entry point: builds the whole AppData from the text of an XML document. XDocument.Parse
        /// throws an XmlException on malformed text, so nothing is returned for a bad document. The
        /// root element's name is not checked; only its PreLoad and Module children are read.
        /// </summary>
        public static AppData ParseXml(string xmlString)
        {
            XElement XmlRoot = XDocument.Parse(xmlString).Root;

            var appData = new AppData();
            // The module list must exist before LoadModules runs, because LoadModule appends each
            // module to it; a document with no Module elements still yields an empty list rather
            // than null.
            appData.Modules = new List<Module>();

            var preLoadElement = XmlRoot.Element("PreLoad");
            // PreLoad is optional. Without it appData.preLoad stays unassigned by this method.
            if (preLoadElement != null)
            {
                appData.preLoad = new PreLoad();
                // Each Action child is parsed in document order and assigned to the same field, so
                // after the loop preLoad.action holds the last Action child. If PreLoad has no
                // Action child, the PreLoad object is created but its action is never set here.
                foreach (var actionElement in preLoadElement.Elements("Action"))
                {
                    var action = ParseAction(actionElement);
                    appData.preLoad.action = action;
                }
            }

            LoadModules(XmlRoot, appData);
            return appData;
        }


        /// <summary>
        /// Walks only the direct Module children of the given element, in document order, so
        /// modules appear in appData.Modules in the same order they appear in the XML.
        /// </summary>
        public static void LoadModules(XElement appDataElement, AppData appData)
        {
            foreach (XElement moduleElement in appDataElement.Elements("Module"))
            {
                LoadModule(moduleElement, appData);
            }
        }

        /// <summary>
        /// Builds one Module from a Module element and appends it to appData.Modules. A null
        /// element is ignored so callers can pass the result of Element("Module") without checking.
        /// </summary>
        public static void LoadModule(XElement moduleElement, AppData appData)
        {
            if (moduleElement != null)
            {
                // The devices, action dictionary and operation list are created before any child
                // is read, so a module with no such children ends up with empty collections, not
                // null ones.
                var module = new Module();
                module.Devices = new List<Device>();
                module.ActionDict = new Dictionary<string, Action>();
                module.Operations = new List<Operation>();
                // The module is added to the list before its fields are filled. If a later step
                // throws, for example on a duplicate action name, the partly built module is
                // already in appData.Modules.
                appData.Modules.Add(module);

                // Each ?.Value yields null when the child element is missing, so these string
                // fields are null rather than empty for absent elements.
                module.type = moduleElement.Element("Type")?.Value;
                module.ModuleName = moduleElement.Element("Name")?.Value;
                // Trim only runs when Descript exists; leading and trailing whitespace and line
                // breaks inside the element are removed from the description.
                module.Descript = moduleElement.Element("Descript")?.Value.Trim();
                module.Scene = moduleElement.Element("Scene")?.Value;

                // One Device per Device child. Every field is read with ?. so a device with no
                // children still becomes a Device whose strings are all null.
                foreach (var deviceElement in moduleElement.Elements("Device"))
                {
                    var device = new Device();
                    device.Name = deviceElement.Element("Name")?.Value;
                    device.Icon = deviceElement.Element("Icon")?.Value;
                    // The highlight colour comes from the color attribute of a HighLight child,
                    // kept as a raw string; no colour parsing happens here.
                    device.HighColor = deviceElement.Element("HighLight")?.Attribute("color")?.Value;
                    device.Path = deviceElement.Element("Path")?.Value;
                    device.Tip = deviceElement.Element("Tip")?.Value;
                    // The collider flag depends only on whether a MeshCollider element exists; its
                    // content and attributes are ignored, so an empty MeshCollider element gives
                    // true.
                    device.MeshCollider = deviceElement.Element("MeshCollider") != null;
                    // Center and size are looked up separately on the same BoxCollider element and
                    // kept as unparsed strings. Either can be null independently when its
                    // attribute is missing.
                    device.BoxColliderCenter = deviceElement.Element("BoxCollider")?.Attribute("center")?.Value;
                    device.BoxColliderSize = deviceElement.Element("BoxCollider")?.Attribute("size")?.Value;
                    module.Devices.Add(device);
                }

                // Module-level actions are stored by their name attribute. Dictionary.Add throws
                // ArgumentException when two Action elements share a name and
                // ArgumentNullException when the name attribute is missing. ParseAction itself
                // throws when the type attribute is missing.
                foreach (var actionElement in moduleElement.Elements("Action"))
                {
                    var action = ParseAction(actionElement);
                    module.ActionDict.Add(action.Name, action);
                }

                // Each FSM element becomes one state machine with its states keyed by name and its
                // transitions kept as a list in document order.
                foreach (var FSMElement in moduleElement.Elements("FSM"))
                {
                    var fsm = new FSM();
                    fsm.Name = FSMElement.Attribute("name")?.Value;
                    fsm.StateDict = new Dictionary<string, State>();
                    fsm.Transisions = new List<Transision>();

                    foreach (var stateElement in FSMElement.Elements("State"))
                    {
                        var state = new State();
                        state.Name = stateElement.Attribute("name")?.Value;
                        // States are keyed by their name attribute. A repeated or missing name
                        // makes Dictionary.Add throw, which stops the whole parse.
                        fsm.StateDict.Add(state.Name, state);

                        // Enter and Exit are both optional. A StatePart is only created when its
                        // element exists, and each part keeps only its first Action child.
                        var enterElement = stateElement.Element("Enter");
                        var exitElement = stateElement.Element("Exit");
                        if (enterElement != null)
                        {
                            state.Enter = new StatePart();
                            // If Enter exists but has no Action child, Element returns null,
                            // ParseAction returns null, and state.Enter is non-null with a null
                            // Action.
                            state.Enter.Action = ParseAction(enterElement.Element("Action"));
                        }
                        if (exitElement != null)
                        {
                            state.Exit = new StatePart();
                            state.Exit.Action = ParseAction(exitElement.Element("Action"));
                        }
                    }

                    // Transitions record from and to as raw state-name strings. They are not
                    // checked against StateDict here, so a name that matches no state is kept as
                    // is.
                    foreach (var transisionElement in FSMElement.Elements("Transision"))
                    {
                        var transision = new Transision();
                        transision.Name = transisionElement.Attribute("name")?.Value;
                        transision.From = transisionElement.Attribute("from")?.Value;
                        transision.To = transisionElement.Attribute("to")?.Value;
                        // The transition's Action field holds a Condition parsed from the
                        // Condition child; it is null when that child is absent.
                        transision.Action = ParseCondition(transisionElement.Element("Condition"));
                        fsm.Transisions.Add(transision);
                    }

                    // The finished machine is registered on the module under its name attribute,
                    // after all of its states and transitions are in place.
                    module.FSM.Add(fsm.Name, fsm);
                }

                // Each Operation holds a list of top-level steps plus a freeStep flag; its name
                // and moduleType attributes are kept as raw strings.
                foreach (var operationElement in moduleElement.Elements("Operation"))
                {
                    var operation = new Operation();
                    operation.Steps = new List<Step>();
                    operation.name = operationElement.Attribute("name")?.Value;
                    operation.moduleType = operationElement.Attribute("moduleType")?.Value;
                    var freeStepAttribute = operationElement.Attribute("freeStep");
                    // freeStep defaults to true when the attribute is absent. When it is present,
                    // bool.TryParse overwrites it: freeStep="False" or "false" gives false, and an
                    // unparsable value such as "1" or "yes" also gives false, because TryParse
                    // writes false on failure.
                    bool freeStep = true;
                    if (freeStepAttribute != null)
                    {
                        bool.TryParse(freeStepAttribute.Value, out freeStep);
                    }
                    operation.freeStep = freeStep;
                    foreach (var stepNode in operationElement.Elements("Step"))
                    {
                        // Top-level steps get a null parent; ParserStep builds each step's nested
                        // Step children recursively.
                        var step = ParserStep(stepNode, null);
                        operation.Steps.Add(step);
                    }
                    module.Operations.Add(operation);
                }

                //ModuleBody3D
                var body3DElement = moduleElement.Element("Body3D");
                // Body3D is optional. Each direct Body child becomes a root body keyed by its name
                // attribute; deeper Body elements are attached as sub-bodies by ParseBody.
                if (body3DElement != null)
                {
                    module.body3d = new Body3D();
                    foreach (var bodyElement in body3DElement.Elements("Body"))
                    {
                        var item = ParseBody(bodyElement);
                        module.body3d.parts.Add(item.Name, item);
                    }
                }

                //ModuleScore
                var scoreElement = moduleElement.Element("Score");
                // Score is optional. Each Item's step, name, sum and bind attributes are copied as
                // raw strings, with null for any that are missing; sum is not converted to a
                // number here.
                if (scoreElement != null)
                {
                    module.score = new Score();
                    module.score.scores = new List<ScoreStep>();
                    foreach (var itemElement in scoreElement.Elements("Item"))
                    {
                        module.score.scores.Add(new ScoreStep()
                        {
                            step = itemElement.Attribute("step")?.Value,
                            name = itemElement.Attribute("name")?.Value,
                            sum = itemElement.Attribute("sum")?.Value,
                            bind = itemElement.Attribute("bind")?.Value
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Recursively builds a body and all of its nested Body children. The parent argument is
        /// null for root bodies and is the enclosing body for nested ones, so every node can walk
        /// up the tree.
        /// </summary>
        private static Body3D.Body ParseBody(XElement bodyElement, Body3D.Body parent = null)
        {
            var bodyItem = new Body3D.Body();
            // All descriptive attributes, including FocusDistance, are kept as unparsed strings,
            // and each is null when missing.
            bodyItem.Icon = bodyElement.Attribute("icon")?.Value;
            bodyItem.Name = bodyElement.Attribute("name")?.Value;
            bodyItem.Path = bodyElement.Attribute("path")?.Value;
            bodyItem.Tip = bodyElement.Attribute("tip")?.Value;
            bodyItem.Audio = bodyElement.Attribute("audio")?.Value;
            bodyItem.FocusDistance = bodyElement.Attribute("FocusDistance")?.Value;

            // isShow and isBodyList are only touched when the attribute exists, so an absent
            // attribute leaves whatever default the Body type gives. A present but invalid value
            // such as "yes" sets the field to false, because TryParse writes false on failure;
            // bool.TryParse ignores case.
            var showAttribute = bodyElement.Attribute("isShow");
            if (showAttribute != null)
            {
                bool.TryParse(showAttribute.Value, out bodyItem.isShow);
            }
            var bodyListAttribute = bodyElement.Attribute("isBodyList");
            if (bodyListAttribute != null)
            {
                bool.TryParse(bodyListAttribute.Value, out bodyItem.isBodyList);
            }

            // The toggle object is only created when an ObjectToggle element exists. Its color
            // part is only created when a Color child exists, so consumers must check both levels
            // for null.
            var objectToggleElement = bodyElement.Element("ObjectToggle");
            if (objectToggleElement != null)
            {
                bodyItem.toggle = new ObjectToggle();

                //For Toggle
                var toggleColorElement = objectToggleElement.Element("Color");
                if (toggleColorElement != null)
                {
                    bodyItem.toggle.color = new ColorToggle();
                    bodyItem.toggle.color.isOn = toggleColorElement.Attribute("isOn")?.Value;
                    bodyItem.toggle.color.isOff = toggleColorElement.Attribute("isOff")?.Value;
                }

            }

            // Child bodies are parsed depth-first with this body as their parent, so the recursion
            // depth equals the nesting depth of Body elements. They are keyed by name inside
            // subBody.
            foreach (var subBodyElement in bodyElement.Elements("Body"))
            {
                var subBodyItem = ParseBody(subBodyElement, bodyItem);
                bodyItem.subBody.Add(subBodyItem.Name, subBodyItem);
            }

            // The parent link is set after the children are built. Children do not depend on it,
            // because each recursive call already received this object as its parent.
            bodyItem.parent = parent;
            return bodyItem;
        }

        /// <summary>
        /// Builds one Step and, through ParserSteps, all of its nested steps. The Reset, Start and
        /// Finished phases each take only the first Action inside their wrapper element.
        /// </summary>
        public static Step ParserStep(XElement stepNode, Step parent)
        {
            var step = new Step();
            step.Name = stepNode.Attribute("name")?.Value;
            // The ?. chain means a missing wrapper and a wrapper without an Action both call
            // ParseAction(null), which returns null, so any of the three phases may be null.
            step.Reset = ParseAction(stepNode.Element("Reset")?.Element("Action"));
            step.Start = ParseAction(stepNode.Element("Start")?.Element("Action"));
            step.Finished = ParseAction(stepNode.Element("Finished")?.Element("Action"));
            // This step is passed as the parent for its own children, so the tree links parent to
            // child and child to parent in a single pass.
            step.SubSteps = ParserSteps(stepNode, step);
            step.Parent = parent;
            return step;
        }

        /// <summary>
        /// Parses the direct Step children of the given element; the parameter is the XML element,
        /// not a model Step. A leaf step gets an empty list, never null, so callers can iterate
        /// SubSteps without checking.
        /// </summary>
        public static List<Step> ParserSteps(XElement step, Step parent)
        {
            List<Step> subSteps = new List<Step>();
            if (step.Elements("Step").Any())
            {
                foreach (var stepNode in step.Elements("Step"))
                {
                    subSteps.Add(ParserStep(stepNode, parent));
                }
            }
            return subSteps;
        }


        /// <summary>
        /// Builds one action node from an Action-like element. The type attribute chooses a
        /// concrete class and decides which attributes it collects; the shared fields and child
        /// items are filled after the switch for every type. A null element returns null, which
        /// lets callers pass optional lookups straight in.
        /// </summary>
        public static Action ParseAction(XElement action)
        {
            if (action == null)
            {
                return default;
            }
            // The type attribute is required here: a missing one makes .Value throw
            // NullReferenceException. ParseCondition instead tolerates a missing type.
            var type = action.Attribute("type").Value;
            Action actionNode = null;
            switch (type)
            {
                // Move, Rotate and Scale share one class. The to and time attributes are required:
                // a missing one throws NullReferenceException, and non-numeric time text makes
                // float.Parse throw FormatException.
                case "Move":
                case "Rotate":
                case "Scale":
                    var moveOrAction = new MoveOrAction();
                    moveOrAction.to = Utility.GetVector3FromStrArray(action.Attribute("to").Value);
                    // InvariantCulture makes "0.5" parse as one half whatever the machine's
                    // locale, and rejects a comma decimal such as "0,5".
                    moveOrAction.time = float.Parse(action.Attribute("time").Value, CultureInfo.InvariantCulture);
                    actionNode = moveOrAction;
                    break;
                // DictionaryAction types store each known attribute under a fixed key and skip
                // absent ones, so consumers must expect missing keys rather than null values. For
                // example, an Anim with only animName yields a dictionary with that single key.
                case "Anim":
                    {
                    var animAction = new DictionaryAction();
                    var animName = action.Attribute("animName");
                    if (animName != null)
                    {
                        animAction.args.Add("animName", animName.Value);
                    }
                    var frame = action.Attribute("frame");
                    if (frame != null)
                    {
                        animAction.args.Add("frame", frame.Value);
                    }
                    var speed = action.Attribute("speed");
                    if (speed != null)
                    {
                        animAction.args.Add("speed", speed.Value);
                    }
                    var animDeviceName = action.Attribute("deviceName");
                    if (animDeviceName != null)
                    {
                        animAction.args.Add("deviceName", animDeviceName.Value);
                    }
                    actionNode = animAction;
                    }
                    break;
                // devices and answers are required for UITools: a missing one throws
                // NullReferenceException. All remaining attributes are optional and copied only
                // when present.
                case "UITools"://UI工具集
                    {
                        DictionaryAction toolsAction = new DictionaryAction();
                        toolsAction.args.Add("devices", action.Attribute("devices").Value);
                        toolsAction.args.Add("answers", action.Attribute("answers").Value);
                        var attSetActive = action.Attribute("setActive");
                        if (attSetActive != null)
                        {
                            toolsAction.args.Add("setActive", attSetActive.Value);
                        }

                        var attRightLabel = action.Attribute("rightLabel");
                        if (attRightLabel != null)
                        {
                            toolsAction.args.Add("rightLabel", attRightLabel.Value);
                        }
                        var attWrongLabel = action.Attribute("wrongLabel");
                        if (attWrongLabel != null)
                        {
                            toolsAction.args.Add("wrongLabel", attWrongLabel.Value);
                        }
                        var attRightEvent = action.Attribute("rightEvent");
                        if (attRightEvent != null)
                        {
                            toolsAction.args.Add("rightEvent", attRightEvent.Value);
                        }
                        var attWrongEvent = action.Attribute("wrongEvent");
                        if (attWrongEvent != null)
                        {
                            toolsAction.args.Add("wrongEvent", attWrongEvent.Value);
                        }
                        var attRightScore = action.Attribute("rightScore");
                        if (attRightScore != null)
                        {
                            toolsAction.args.Add("rightScore", attRightScore.Value);
                        }
                        var attWrongScore = action.Attribute("wrongScore");
                        if (attWrongScore != null)
                        {
                            toolsAction.args.Add("wrongScore", attWrongScore.Value);
                        }
                        var attTotalScore = action.Attribute("totalScore");
                        if (attTotalScore != null)
                        {
                            toolsAction.args.Add("totalScore", attTotalScore.Value);
                        }
                        var attScoreStepName = action.Attribute("scoreStepName");
                        if (attScoreStepName != null)
                        {
                            toolsAction.args.Add("scoreStepName", attScoreStepName.Value);
                        }
                        var attAutoHide = action.Attribute("autoHide");
                        if (attAutoHide != null)
                        {
                            toolsAction.args.Add("autoHide", attAutoHide.Value);
                        }
                        var attRandom = action.Attribute("random");
                        if (attRandom != null)
                        {
                            toolsAction.args.Add("random", attRandom.Value);
                        }
                        var attScrollSpeed = action.Attribute("scrollSpeed");
                        if (attScrollSpeed != null)
                        {
                            toolsAction.args.Add("scrollSpeed", attScrollSpeed.Value);
                        }
                        var position = action.Attribute("position");
                        if (position != null)
                        {
                            toolsAction.args.Add("position", position.Value);
                        }
                        actionNode = toolsAction;
                    }
                    break;
                // Same pattern as UITools with a shorter attribute set: devices is required, and
                // random, scrollSpeed and position are optional.
                case "UIBackPack"://UI工具集
                    {
                        DictionaryAction toolsAction = new DictionaryAction();
                        toolsAction.args.Add("devices", action.Attribute("devices").Value);
                        var attRandom = action.Attribute("random");
                        if (attRandom != null)
                        {
                            toolsAction.args.Add("random", attRandom.Value);
                        }
                        var attScrollSpeed = action.Attribute("scrollSpeed");
                        if (attScrollSpeed != null)
                        {
                            toolsAction.args.Add("scrollSpeed", attScrollSpeed.Value);
                        }
                        var position = action.Attribute("position");
                        if (position != null)
                        {
                            toolsAction.args.Add("position", position.Value);
                        }
                        actionNode = toolsAction;
                    }
                    break;
                // Every TextQuestion attribute is optional and copied verbatim under its own name,
                // except wrongScore, noted below.
                case "TextQuestion"://UI选择题
                    {
                        DictionaryAction textQuestionAction = new DictionaryAction();
                        var attTitle = action.Attribute("title");
                        if (attTitle != null)
                        {
                            textQuestionAction.args.Add("title", attTitle.Value);
                        }
                        var attOptions = action.Attribute("options");
                        if (attOptions != null)
                        {
                            textQuestionAction.args.Add("options", attOptions.Value);
                        }
                        var attAnswers = action.Attribute("answers");
                        if (attAnswers != null)
                        {
                            textQuestionAction.args.Add("answers", attAnswers.Value);
                        }
                        var attBtns = action.Attribute("btns");
                        if (attBtns != null)
                        {
                            textQuestionAction.args.Add("btns", attBtns.Value);
                        }

                        var attWait = action.Attribute("wait");
                        if (attWait != null)
                        {
                            textQuestionAction.args.Add("wait", attWait.Value);
                        }
                        var attShowAnswer = action.Attribute("showAnswer");
                        if (attShowAnswer != null)
                        {
                            textQuestionAction.args.Add("showAnswer", attShowAnswer.Value);
                        }

                        var attRightScore = action.Attribute("rightScore");
                        if (attRightScore != null)
                        {
                            textQuestionAction.args.Add("rightScore", attRightScore.Value);
                        }
                        // The wrongScore attribute is stored under the key "errorScore", not
                        // "wrongScore", so consumers of TextQuestion look it up by that key;
                        // UITools keeps "wrongScore" for the same attribute.
                        var attWrongScore = action.Attribute("wrongScore");
                        if (attWrongScore != null)
                        {
                            textQuestionAction.args.Add("errorScore", attWrongScore.Value);
                        }
                        var attScoreName = action.Attribute("scoreName");
                        if (attScoreName != null)
                        {
                            textQuestionAction.args.Add("scoreName", attScoreName.Value);
                        }
                        var attAbsolutely = action.Attribute("absolutely");
                        if (attAbsolutely != null)
                        {
                            textQuestionAction.args.Add("absolutely", attAbsolutely.Value);
                        }
                        var attFormat = action.Attribute("format");
                        if (attFormat != null)
                        {
                            textQuestionAction.args.Add("format", attFormat.Value);
                        }
                        var attFinishedEvent = action.Attribute("finishedEvent");
                        if (attFinishedEvent != null)
                        {
                            textQuestionAction.args.Add("finishedEvent", attFinishedEvent.Value);
                        }
                        var attOptionType = action.Attribute("optionType");
                        if (attOptionType != null)
                        {
                            textQuestionAction.args.Add("optionType", attOptionType.Value);
                        }

                        actionNode = textQuestionAction;
                    }
                    break;
                // StringListAction types are positional: consumers read args by index, so every
                // branch must add its entries in a fixed order and add a default when the
                // attribute is absent. UIShow adds a single entry that defaults to "true".
                case "UIShow":
                    {
                        var uiShowAction = new StringListAction();

                        var attIsShow = action.Attribute("isShow");
                        if (attIsShow == null)
                        {
                            uiShowAction.args.Add("true");
                        }
                        else
                        {
                            uiShowAction.args.Add(attIsShow.Value);
                        }
                        actionNode = uiShowAction;
                    }
                    break;
                // Hint always produces exactly three entries in this order: time, icon, audio. The
                // defaults are "-1", "true" and an empty string, so <Action type="Hint"
                // icon="false"/> yields ["-1", "false", ""].
                case "Hint":
                    {
                        var uihintAction = new StringListAction();
                        var attTime = action.Attribute("time");
                        if (attTime != null)
                        {
                            uihintAction.args.Add(attTime.Value);
                        }
                        else
                        {
                            uihintAction.args.Add("-1");
                        }

                        var attIcon = action.Attribute("icon");
                        if (attIcon != null)
                        {
                            uihintAction.args.Add(attIcon.Value);
                        }
                        else
                        {
                            uihintAction.args.Add("true");
                        }
                        var attAudio = action.Attribute("audio");
                        if (attAudio != null)
                        {
                            uihintAction.args.Add(attAudio.Value);
                        }
                        else
                        {
                            uihintAction.args.Add("");
                        }
                        actionNode = uihintAction;
                    }
                    break;
                // Show copies only the attributes present among isShow, isDevice, deviceName and
                // isRoot.
                case "Show":
                    {
                        var showAction = new DictionaryAction();
                        var attIsShow = action.Attribute("isShow");
                        if (attIsShow != null)
                        {
                            showAction.args.Add("isShow", attIsShow.Value);
                        }
                        var attIsDevice = action.Attribute("isDevice");
                        if (attIsDevice != null)
                        {
                            showAction.args.Add("isDevice", attIsDevice.Value);
                        }
                        var attDeviceName = action.Attribute("deviceName");
                        if (attDeviceName != null)
                        {
                            showAction.args.Add("deviceName", attDeviceName.Value);
                        }
                        var attIsRoot = action.Attribute("isRoot");
                        if (attIsRoot != null)
                        {
                            showAction.args.Add("isRoot", attIsRoot.Value);
                        }

                        actionNode = showAction;
                    }

                    break;
                // For each camera end, a device name takes precedence over explicit coordinates.
                // When nearDevice is present, nearPos and nearRot are ignored even if given;
                // normalDevice, normalPos and normalRot work the same way.
                case "CameraSwitch":
                    {
                        var cameraSwitchAction = new DictionaryAction();

                        var attNearDevice = action.Attribute("nearDevice");
                        if (attNearDevice != null)
                        {
                            cameraSwitchAction.args.Add("nearDevice", attNearDevice.Value);
                        }
                        else
                        {
                            var attNearPos = action.Attribute("nearPos");
                            if (attNearPos != null)
                            {
                                cameraSwitchAction.args.Add("nearPos", attNearPos.Value);
                            }
                            var attNearRot = action.Attribute("nearRot");
                            if (attNearRot != null)
                            {
                                cameraSwitchAction.args.Add("nearRot", attNearRot.Value);
                            }
                        }

                        var attNormalDevice = action.Attribute("normalDevice");
                        if (attNormalDevice != null)
                        {
                            cameraSwitchAction.args.Add("normalDevice", attNormalDevice.Value);
                        }
                        else
                        {
                            var attNormalPos = action.Attribute("normalPos");
                            if (attNormalPos != null)
                            {
                                cameraSwitchAction.args.Add("normalPos", attNormalPos.Value);
                            }
                            var attNormalRot = action.Attribute("normalRot");
                            if (attNormalRot != null)
                            {
                                cameraSwitchAction.args.Add("normalRot", attNormalRot.Value);
                            }
                        }


                        // Unlike the position keys, nearTime and normalTime are always present,
                        // defaulting to "0". An action with only nearDevice="A" therefore yields
                        // nearDevice, nearTime="0" and normalTime="0".
                        var attNearTime = action.Attribute("nearTime");
                        if (attNearTime != null)
                        {
                            cameraSwitchAction.args.Add("nearTime", attNearTime.Value);
                        }
                        else
                        {
                            cameraSwitchAction.args.Add("nearTime", "0");
                        }

                        var attNormalTime = action.Attribute("normalTime");
                        if (attNormalTime != null)
                        {
                            cameraSwitchAction.args.Add("normalTime", attNormalTime.Value);
                        }
                        else
                        {
                            cameraSwitchAction.args.Add("normalTime", "0");
                        }

                        // isOn is optional and copied only when present.
                        var attIsOn = action.Attribute("isOn");
                        if (attIsOn != null)
                        {
                            cameraSwitchAction.args.Add("isOn", attIsOn.Value);
                        }
                        actionNode = cameraSwitchAction;
                    }
                    break;
                // CameraLock records only isMove and isRotate, each when present.
                case "CameraLock":
                    {
                        var cameraLockAction = new DictionaryAction();

                        var attIsMove = action.Attribute("isMove");
                        if (attIsMove != null)
                        {
                            cameraLockAction.args.Add("isMove", attIsMove.Value);
                        }
                        var attIsRotate = action.Attribute("isRotate");
                        if (attIsRotate != null)
                        {
                            cameraLockAction.args.Add("isRotate", attIsRotate.Value);
                        }
                        actionNode = cameraLockAction;
                    }
                    break;
                // TipWindow and TextTip share one parser and the same four optional keys; the
                // resulting actions differ only in the Type field set after the switch.
                case "TipWindow":
                case "TextTip":
                    {
                        var tipAction = new DictionaryAction();

                        var attAudio = action.Attribute("audio");
                        if (attAudio != null)
                        {
                            tipAction.args.Add("audio", attAudio.Value);
                        }
                        var attBtns = action.Attribute("btns");
                        if (attBtns != null)
                        {
                            tipAction.args.Add("btns", attBtns.Value);
                        }
                        var attTitle = action.Attribute("title");
                        if (attTitle != null)
                        {
                            tipAction.args.Add("title", attTitle.Value);
                        }
                        var attAlpha = action.Attribute("alpha");
                        if (attAlpha != null)
                        {
                            tipAction.args.Add("alpha", attAlpha.Value);
                        }
                        actionNode = tipAction;
                    }
                    break;
                // TextWindow collects the TipWindow keys except alpha, plus scrollSpeed and
                // position.
                case "TextWindow":
                    {
                        var textWindowAction = new DictionaryAction();

                        var attAudio = action.Attribute("audio");
                        if (attAudio != null)
                        {
                            textWindowAction.args.Add("audio", attAudio.Value);
                        }
                        var attBtns = action.Attribute("btns");
                        if (attBtns != null)
                        {
                            textWindowAction.args.Add("btns", attBtns.Value);
                        }
                        var attTitle = action.Attribute("title");
                        if (attTitle != null)
                        {
                            textWindowAction.args.Add("title", attTitle.Value);
                        }
                        var attScrollSpeed = action.Attribute("scrollSpeed");
                        if (attScrollSpeed != null)
                        {
                            textWindowAction.args.Add("scrollSpeed", attScrollSpeed.Value);
                        }
                        var position = action.Attribute("position");
                        if (position != null)
                        {
                            textWindowAction.args.Add("position", position.Value);
                        }
                        actionNode = textWindowAction;
                    }
                    break;
                // Video always produces four positional entries: size, offset, finishedEvent and
                // closeEvent. Missing size and offset fall back to the fixed strings "792,458" and
                // "0,0"; missing events become empty strings.
                case "Video":
                    {
                        var videoAction = new StringListAction();

                        var attSize = action.Attribute("size");
                        if (attSize != null)
                        {
                            videoAction.args.Add(attSize.Value);
                        }
                        else
                        {
                            videoAction.args.Add("792,458");
                        }
                        var offset = action.Attribute("offset");
                        if (offset != null)
                        {
                            videoAction.args.Add(offset.Value);
                        }
                        else
                        {
                            videoAction.args.Add("0,0");
                        }
                        var finishedEvent = action.Attribute("finishedEvent");
                        if (finishedEvent != null)
                        {
                            videoAction.args.Add(finishedEvent.Value);
                        }
                        else
                        {
                            videoAction.args.Add("");
                        }
                        var closeEvent = action.Attribute("closeEvent");
                        if (closeEvent != null)
                        {
                            videoAction.args.Add(closeEvent.Value);
                        }
                        else
                        {
                            videoAction.args.Add("");
                        }
                        actionNode = videoAction;
                    }
                    break;
                // HighLight collects isHigh, color, deviceName, isIndependent and visibility, each
                // only when present.
                case "HighLight":
                    {
                        var highAction = new DictionaryAction();

                        var attIsHigh = action.Attribute("isHigh");
                        if (attIsHigh != null)
                        {
                            highAction.args.Add("isHigh", attIsHigh.Value);
                        }

                        var attColor = action.Attribute("color");
                        if (attColor != null)
                        {
                            highAction.args.Add("color", attColor.Value);
                        }
                        var attDeviceName = action.Attribute("deviceName");
                        if (attDeviceName != null)
                        {
                            highAction.args.Add("deviceName", attDeviceName.Value);
                        }
                        actionNode = highAction;

                        var attIdependent = action.Attribute("isIndependent");
                        if(attIdependent != null)
                        {
                            highAction.args.Add("isIndependent", attIdependent.Value);
                        }

                        var attVisibility = action.Attribute("visibility");
                        if(attVisibility != null)
                        {
                            highAction.args.Add("visibility", attVisibility.Value);
                        }
                        actionNode = highAction;
                    }
                    break;
                // HighLightFlash takes the HighLight keys except visibility handling order, plus
                // time, count and finishedEvent; every key is optional.
                case "HighLightFlash": 
                    {
                        var highAction = new DictionaryAction();

                        var attIsHigh = action.Attribute("isHigh");
                        if (attIsHigh != null)
                        {
                            highAction.args.Add("isHigh", attIsHigh.Value);
                        }

                        var attColor = action.Attribute("color");
                        if (attColor != null)
                        {
                            highAction.args.Add("color", attColor.Value);
                        }
                        var attDeviceName = action.Attribute("deviceName");
                        if (attDeviceName != null)
                        {
                            highAction.args.Add("deviceName", attDeviceName.Value);
                        }
                        actionNode = highAction;

                        var attIdependent = action.Attribute("isIndependent");
                        if(attIdependent != null)
                        {
                            highAction.args.Add("isIndependent", attIdependent.Value);
                        }

                        var attTime = action.Attribute("time");
                        if(attTime != null)
                        {
                            highAction.args.Add("time", attTime.Value);
                        }

                        var attCount = action.Attribute("count");
                        if(attCount != null)
                        {
                            highAction.args.Add("count", attCount.Value);
                        }

                        var attEvent = action.Attribute("finishedEvent");
                        if(attEvent != null)
                        {
                            highAction.args.Add("finishedEvent", attEvent.Value);
                        }

                        var attVisibility = action.Attribute("visibility");
                        if(attVisibility != null)
                        {
                            highAction.args.Add("visibility", attVisibility.Value);
                        }

                        actionNode = highAction;
                    }
                    break;
                // LoadRes records resType and index as strings when present; neither is validated
                // here.
                case "LoadRes"://加载资源
                    {
                        var loadResAction = new DictionaryAction();
                        var attResType = action.Attribute("resType");
                        if (attResType != null)
                        {
                            loadResAction.args.Add("resType", attResType.Value);
                        }
                        var attIndex = action.Attribute("index");
                        if (attIndex != null)
                        {
                            loadResAction.args.Add("index", attIndex.Value);
                        }
                        actionNode = loadResAction;
                    }
                    break;
                // Audio always yields five positional entries: audioType, loop, waitFinished,
                // volume and isPlay. The defaults are "Sound", "false", an empty string, an empty
                // string and "true", so <Action type="Audio" loop="true"/> gives ["Sound", "true",
                // "", "", "true"].
                case "Audio":
                    {
                        var audioAction = new StringListAction();

                        var attAudioType = action.Attribute("audioType");
                        if (attAudioType != null)
                        {
                            audioAction.args.Add(attAudioType.Value);
                        }
                        else
                        {
                            audioAction.args.Add("Sound");
                        }
                        var loop = action.Attribute("loop");
                        if (loop != null)
                        {
                            audioAction.args.Add(loop.Value);
                        }
                        else
                        {
                            audioAction.args.Add("false");
                        }
                        var waitFinished = action.Attribute("waitFinished");
                        if (waitFinished != null)
                        {
                            audioAction.args.Add(waitFinished.Value);
                        }
                        else
                        {
                            audioAction.args.Add("");
                        }
                        var volume = action.Attribute("volume");
                        if (volume != null)
                        {
                            audioAction.args.Add(volume.Value);
                        }
                        else
                        {
                            audioAction.args.Add("");
                        }
                        var isPlay = action.Attribute("isPlay");
                        if (isPlay != null)
                        {
                            audioAction.args.Add(isPlay.Value);
                        }
                        else
                        {
                            audioAction.args.Add("true");
                        }
                        actionNode = audioAction;
                    }
                    break;
                // Line yields three positional entries: color (default empty), width (default
                // "0.1") and lineScale (default "1,1"). The values stay strings for the consumer
                // to parse.
                case "Line":
                    {
                        var lineAction = new StringListAction();

                        var color = action.Attribute("color");
                        if (color != null)
                        {
                            lineAction.args.Add(color.Value);
                        }
                        else
                        {
                            lineAction.args.Add("");
                        }
                        var width = action.Attribute("width");
                        if (width != null)
                        {
                            lineAction.args.Add(width.Value);
                        }
                        else
                        {
                            lineAction.args.Add("0.1");
                        }
                        var lineScale = action.Attribute("lineScale");
                        if (lineScale != null)
                        {
                            lineAction.args.Add(lineScale.Value);
                        }
                        else
                        {
                            lineAction.args.Add("1,1");
                        }
                        actionNode = lineAction;
                    }
                    break;
                // ResultTip records isRight, finishedEvent and autoHide when present.
                case "ResultTip":
                    {
                        var resultTipAction = new DictionaryAction();

                        var attRight = action.Attribute("isRight");
                        if (attRight != null)
                        {
                            resultTipAction.args.Add("isRight", attRight.Value);
                        }
                        var attFinishedEvent = action.Attribute("finishedEvent");
                        if (attFinishedEvent != null)
                        {
                            resultTipAction.args.Add("finishedEvent", attFinishedEvent.Value);
                        }
                        var attAutoHide = action.Attribute("autoHide");
                        if (attAutoHide != null)
                        {
                            resultTipAction.args.Add("autoHide", attAutoHide.Value);
                        }
                        actionNode = resultTipAction;
                    }
                    break;
                // Led yields two positional entries: number (default "0") and color (default
                // "255,255,255,255").
                case "Led":
                    {
                        var ledAction = new StringListAction();

                        var number = action.Attribute("number");
                        if (number != null)
                        {
                            ledAction.args.Add(number.Value);
                        }
                        else
                        {
                            ledAction.args.Add("0");
                        }
                        var color = action.Attribute("color");
                        if (color != null)
                        {
                            ledAction.args.Add(color.Value);
                        }
                        else
                        {
                            ledAction.args.Add("255,255,255,255");
                        }
                        actionNode = ledAction;
                    }
                    break;
                // Script yields one positional entry, the finishedEvent name, or an empty string
                // when absent.
                case "Script":
                    {
                        var scriptAction = new StringListAction();

                        var finishedEvent = action.Attribute("finishedEvent");
                        if (finishedEvent != null)
                        {
                            scriptAction.args.Add(finishedEvent.Value);
                        }
                        else
                        {
                            scriptAction.args.Add("");
                        }
                        actionNode = scriptAction;
                    }
                    break;
                // Collider yields three positional entries: deviceName (default empty),
                // colliderType (default a fixed placeholder string) and args (default empty).
                case "Collider"://碰撞体控制
                    {
                        var colliderAction = new StringListAction();

                        var deviceName = action.Attribute("deviceName");
                        if (deviceName != null)
                        {
                            colliderAction.args.Add(deviceName.Value);
                        }
                        else
                        {
                            colliderAction.args.Add("");
                        }
                        var colliderType = action.Attribute("colliderType");
                        if (colliderType != null)
                        {
                            colliderAction.args.Add(colliderType.Value);
                        }
                        else
                        {
                            colliderAction.args.Add("空");
                        }
                        var args = action.Attribute("args");
                        if (args != null)
                        {
                            colliderAction.args.Add(args.Value);
                        }
                        else
                        {
                            colliderAction.args.Add("");
                        }
                        actionNode = colliderAction;
                    }
                    break;
                // TimeTip always has a time key, defaulting to "0"; values, format, finishedEvent,
                // needClick and reverse are added only when present.
                case "TimeTip":
                    {
                        var timeTip = new DictionaryAction();

                        var time = action.Attribute("time");
                        if (time != null)
                        {
                            timeTip.args.Add("time", time.Value);
                        }
                        else
                        {
                            timeTip.args.Add("time", "0");
                        }
                        var values = action.Attribute("values");
                        if (values != null)
                        {
                            timeTip.args.Add("values", values.Value);
                        }
                        var format = action.Attribute("format");
                        if (format != null)
                        {
                            timeTip.args.Add("format", format.Value);
                        }
                        var finishedEvent = action.Attribute("finishedEvent");
                        if (finishedEvent != null)
                        {
                            timeTip.args.Add("finishedEvent", finishedEvent.Value);
                        }
                        var needClick = action.Attribute("needClick");
                        if (needClick != null)
                        {
                            timeTip.args.Add("needClick", needClick.Value);
                        }
                        var reverse = action.Attribute("reverse");
                        if (reverse != null)
                        {
                            timeTip.args.Add("reverse", reverse.Value);
                        }
                        actionNode = timeTip;
                    }
                    break;
                // SkinnedBake records only an optional deviceName.
                case "SkinnedBake":
                    {
                        var skinnedBake = new DictionaryAction();
                        var deviceName = action.Attribute("deviceName");
                        if (deviceName != null)
                        {
                            skinnedBake.args.Add("deviceName", deviceName.Value);
                        }
                        actionNode = skinnedBake;
                    }
                    break;
                // TimeLine collects deviceName, isShow, finishedEvent, isWait, frame, endFrame and
                // speed, each only when present.
                case "TimeLine"://时间轴动画
                    {
                        var animAction = new DictionaryAction();
                        var deviceName = action.Attribute("deviceName");
                        if (deviceName != null)
                        {
                            animAction.args.Add("deviceName", deviceName.Value);
                        }

                        var attShow = action.Attribute("isShow");
                        if (attShow != null)
                        {
                            animAction.args.Add("isShow", attShow.Value);
                        }
                        var attEvent = action.Attribute("finishedEvent");
                        if (attEvent != null)
                        {
                            animAction.args.Add("finishedEvent", attEvent.Value);
                        }
                        var isWait = action.Attribute("isWait");
                        if (isWait != null)
                        {
                            animAction.args.Add("isWait", isWait.Value);
                        }
                        var frame = action.Attribute("frame");
                        if (frame != null)
                        {
                            animAction.args.Add("frame", frame.Value);
                        }
                        var endFrame = action.Attribute("endFrame");
                        if (endFrame != null)
                        {
                            animAction.args.Add("endFrame", endFrame.Value);
                        }
                        var speed = action.Attribute("speed");
                        if (speed != null)
                        {
                            animAction.args.Add("speed", speed.Value);
                        }
                        actionNode = animAction;
                    }
                    break;
                // Builds one question entry per Data child, in document order. The Data elements
                // are read here into typed fields rather than into an args dictionary.
                case "Point3DQuestion":
                    {
                        var question = new Point3DQuestion();
                        foreach (var data in action.Elements("Data"))
                        {
                            Point3DQuestion.Data da = new Point3DQuestion.Data();
                            da.name = data.Attribute("name")?.Value;

                            // A deviceName makes the entry refer to an existing device, and
                            // position, rotate and scale are then not read. Without it the three
                            // vectors come from attributes, and a missing attribute passes null to
                            // the vector helper.
                            var deviceName = data.Attribute("deviceName");
                            if (deviceName != null)
                            {
                                da.deviceName = deviceName.Value;
                            }
                            else
                            {
                                da.pos = Utility.GetVector3FromStrArray(data.Attribute("position")?.Value);
                                da.rotate = Utility.GetVector3FromStrArray(data.Attribute("rotate")?.Value);
                                da.scale = Utility.GetVector3FromStrArray(data.Attribute("scale")?.Value);
                            }

                            // float.TryParse with null input returns false and writes 0, so a
                            // missing or invalid rotateSpeed becomes 0. order is parsed with the
                            // current culture and becomes 0 when invalid, but it is left untouched
                            // when absent.
                            float.TryParse(data.Attribute("rotateSpeed")?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out da.rotateSpeed);
                            var orderAttribute = data.Attribute("order");
                            if (orderAttribute != null)
                            {
                                int.TryParse(orderAttribute.Value, out da.order);
                            }
                            da.clickEvent = data.Attribute("clickEvent")?.Value;
                            question.datas.Add(da);
                        }
                        actionNode = question;
                    }
                    break;
                // Mat records value, deviceName, matName, index and mainTexture, each only when
                // present.
                case "Mat":
                    {
                        var matAction = new DictionaryAction();
                        var valueAttribute = action.Attribute("value");
                        if (valueAttribute != null)
                        {
                            matAction.args.Add("value", valueAttribute.Value);
                        }
                        var deviceNameAttribute = action.Attribute("deviceName");
                        if (deviceNameAttribute != null)
                        {
                            matAction.args.Add("deviceName", deviceNameAttribute.Value);
                        }
                        var matNameAttribute = action.Attribute("matName");
                        if (matNameAttribute != null)
                        {
                            matAction.args.Add("matName", matNameAttribute.Value);
                        }
                        var indexAttribute = action.Attribute("index");
                        if (indexAttribute != null)
                        {
                            matAction.args.Add("index", indexAttribute.Value);
                        }
                        var mainTextureAttribute = action.Attribute("mainTexture");
                        if (mainTextureAttribute != null)
                        {
                            matAction.args.Add("mainTexture", mainTextureAttribute.Value);
                        }

                        actionNode = matAction;
                    }
                    break;
                // Input builds typed UI data: a title and finishedEvent from the action, one input
                // entry per Input child and one button entry per Btn child, both in document
                // order.
                case "Input":
                    {
                        var inputAction = new InputAction();
                        inputAction.data = new QFramework.Example.UIInputData();
                        inputAction.data.title = action.Attribute("title")?.Value;
                        inputAction.data.finishedEvent = action.Attribute("finishedEvent")?.Value;
                        foreach (var node in action.Elements("Input"))
                        {
                            var data = new QFramework.Example.UIInputData.InputData();
                            data.answer = node.Attribute("answer")?.Value;
                            data.var = node.Attribute("var")?.Value;
                            data.name = node.Attribute("name")?.Value;
                            inputAction.data.inputs.Add(data);
                        }
                        foreach (var node in action.Elements("Btn"))
                        {
                            var data = new QFramework.Example.UIInputData.BtnData();
                            data.name = node.Attribute("name")?.Value;
                            data.clickEvent = node.Attribute("clickEvent")?.Value;
                            // Each numeric or boolean button field is only written when its
                            // attribute exists, so absent ones keep the type's default. A present
                            // but invalid value becomes false or 0, because TryParse writes the
                            // default on failure.
                            var checkAnswerAttribute = node.Attribute("checkAnswer");
                            if (checkAnswerAttribute != null)
                            {
                                bool.TryParse(checkAnswerAttribute.Value, out data.checkAnswer);
                            }
                            data.wrongLabel = node.Attribute("wrongLabel")?.Value;
                            data.wrongEvent = node.Attribute("wrongEvent")?.Value;

                            var wrongCountAttribute = node.Attribute("wrongCount");
                            if (wrongCountAttribute != null)
                            {
                                // wrongCount is parsed with the current culture, while autoHide,
                                // rightScore and wrongScore below use InvariantCulture, so "1.5"
                                // always parses for the float fields.
                                int.TryParse(wrongCountAttribute.Value, out data.wrongCount);
                            }

                            var autoHideAttribute = node.Attribute("autoHide");
                            if (autoHideAttribute != null)
                            {
                                float.TryParse(autoHideAttribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.autoHide);
                            }

                            data.scoreStepName = node.Attribute("scoreStepName")?.Value;
                            var attRightScore = node.Attribute("rightScore");
                            if (attRightScore != null)
                            {
                                float.TryParse(attRightScore.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.rightScore);
                            }

                            var attWrongScore = node.Attribute("wrongScore");
                            if (attWrongScore != null)
                            {
                                float.TryParse(attWrongScore.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.wrongScore);
                            }

                            inputAction.data.btns.Add(data);
                        }

                        actionNode = inputAction;
                    }
                    break;
                // ImageTip records path, size, isDrag and position, each only when present.
                case "ImageTip":
                    {
                        DictionaryAction imageTipAction = new DictionaryAction();
                        var path = action.Attribute("path");
                        if (path != null)
                        {
                            imageTipAction.args.Add("path", path.Value);
                        }
                        var size = action.Attribute("size");
                        if (size != null)
                        {
                            imageTipAction.args.Add("size", size.Value);
                        }
                        var isDrag = action.Attribute("isDrag");
                        if (isDrag != null)
                        {
                            imageTipAction.args.Add("isDrag", isDrag.Value);
                        }
                        var position = action.Attribute("position");
                        if (position != null)
                        {
                            imageTipAction.args.Add("position", position.Value);
                        }
                        actionNode = imageTipAction;
                    }
                    break;
                // 3DObjShow creates its object list here and adds one entry per Object child.
                // Vectors and floats are only written when their attribute exists, so absent ones
                // keep the ObjData defaults.
                case "3DObjShow":
                    {
                        var show3dAction = new Show3DAction();

                        show3dAction.data = new QFramework.Example.UI3DObjShowData();
                        show3dAction.data.datas = new List<QFramework.Example.UI3DObjShowData.ObjData>();
                        foreach (var node in action.Elements("Object"))
                        {
                            var data = new QFramework.Example.UI3DObjShowData.ObjData();
                            data.deviceName = node.Attribute("deviceName")?.Value;
                            var attPos = node.Attribute("position");
                            if (attPos != null)
                            {
                                data.position = Utility.GetVector3FromStrArray(attPos.Value);
                            }
                            var attRotate = node.Attribute("rotate");
                            if (attRotate != null)
                            {
                                data.rotate = Utility.GetVector3FromStrArray(attRotate.Value);
                            }
                            var attScale = node.Attribute("scale");
                            if (attScale != null)
                            {
                                data.scale = Utility.GetVector3FromStrArray(attScale.Value);
                            }
                            var attRorateSpeed = node.Attribute("rotateSpeed");
                            if (attRorateSpeed != null)
                            {
                                // All float fields use InvariantCulture; an invalid value such as
                                // "fast" leaves 0 in the field because TryParse writes 0 on
                                // failure.
                                float.TryParse(attRorateSpeed.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.rotateSpeed);
                            }
                            var attMoveSpeed = node.Attribute("moveSpeed");
                            if (attMoveSpeed != null)
                            {
                                float.TryParse(attMoveSpeed.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.moveSpeed);
                            }
                            var attDistance = node.Attribute("distance");
                            if (attDistance != null)
                            {
                                float.TryParse(attDistance.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.distance);
                            }
                            var attMin = node.Attribute("distanceMin");
                            if (attMin != null)
                            {
                                float.TryParse(attMin.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.distanceMin);
                            }
                            var attMax = node.Attribute("distanceMax");
                            if (attMax != null)
                            {
                                float.TryParse(attMax.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.distanceMax);
                            }
                            var attPitchMin = node.Attribute("pitchMin");
                            if (attPitchMin != null)
                            {
                                float.TryParse(attPitchMin.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.pitchMin);
                            }
                            var attPitchMax = node.Attribute("pitchMax");
                            if (attPitchMax != null)
                            {
                                float.TryParse(attPitchMax.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out data.pitchMax);
                            }
                            show3dAction.data.datas.Add(data);
                        }

                        actionNode = show3dAction;
                    }
                    break;
                // OperationChange copies the name attribute into args as well. The same attribute
                // also becomes the action's Name after the switch, so both hold the same text.
                case "OperationChange":
                    {
                        var act = new DictionaryAction();

                        var attName = action.Attribute("name");
                        if (attName != null)
                        {
                            act.args.Add("name", attName.Value);
                        }

                        actionNode = act;
                    }
                    break;
                // Unrecognised types still parse: they become a plain Action carrying only the
                // shared fields and child items, so a new type needs no code here unless it has
                // its own attributes.
                default:
                    actionNode = new Action();
                    break;
            }
            // Shared fields are set after the switch so every branch gets them. Type repeats the
            // attribute already required at the top, and Name and Value are null when absent.
            actionNode.Type = action.Attribute("type")?.Value;
            actionNode.Name = action.Attribute("name")?.Value;
            actionNode.Value = action.Attribute("value")?.Value;
            // Every child element goes through ParserActionItem, not only Action and Condition.
            // Children with other names, such as Data, Input, Btn or Object, each add a null
            // entry, so a Point3DQuestion with two Data children gets two nulls in SubActions.
            actionNode.SubActions = ParseActions(action);
            return actionNode;
        }

        /// <summary>
        /// Builds one condition node. Unlike ParseAction, the type attribute is optional here: a
        /// missing type falls to the default branch and yields a plain Condition with a null Type.
        /// A null element returns null.
        /// </summary>
        public static Condition ParseCondition(XElement action)
        {
            if (action == null)
            {
                return default;
            }
            Condition action_Condition = null;
            var type = action.Attribute("type")?.Value;
            switch (type)
            {
                // ObjClick records deviceName and isRight when present.
                case "ObjClick":
                    {
                        var clickCondition = new DictionaryCondition();

                        var attClickDeviceName = action.Attribute("deviceName");
                        if (attClickDeviceName != null)
                        {
                            clickCondition.args.Add("deviceName", attClickDeviceName.Value);
                        }
                        var attIsRight = action.Attribute("isRight");
                        if (attIsRight != null)
                        {
                            clickCondition.args.Add("isRight", attIsRight.Value);
                        }
                        action_Condition = clickCondition;
                    }
                    break;
                // ObjClickLong records deviceName and time when present; the time stays a string.
                case "ObjClickLong":
                    var longClickCondition = new DictionaryCondition();

                    var attDeviceName = action.Attribute("deviceName");
                    if (attDeviceName != null)
                    {
                        longClickCondition.args.Add("deviceName", attDeviceName.Value);
                    }
                    var attTime = action.Attribute("time");
                    if (attTime != null)
                    {
                        longClickCondition.args.Add("time", attTime.Value);
                    }
                    action_Condition = longClickCondition;
                    break;
                // Any other type, or a missing one, becomes a plain Condition with only the shared
                // fields.
                default:
                    action_Condition = new Condition();
                    break;
            }
            // Conditions get the same shared fields as actions, and their children are parsed the
            // same way, so a Condition can hold nested Action or Condition items.
            action_Condition.Type = type;
            action_Condition.Name = action.Attribute("name")?.Value;
            action_Condition.Value = action.Attribute("value")?.Value;
            action_Condition.SubActions = ParseActions(action);
            return action_Condition;
        }

        /// <summary>
        /// Dispatches on the element's local name: Action and Condition elements are parsed, and
        /// any other element name returns null. The recursion between ParseAction, ParseCondition
        /// and ParseActions passes through here.
        /// </summary>
        public static ActionItem ParserActionItem(XElement element)
        {
            ActionItem item = null;
            switch (element.Name.LocalName)
            {
                case "Action":
                    item = ParseAction(element);
                    break;
                case "Condition":
                    item = ParseCondition(element);
                    break;
            }
            return item;
        }

        #region other parser
        /// <summary>
        /// Converts every direct child element, in document order, into one entry. The list is
        /// empty for an element with no children and may contain nulls for children that are
        /// neither Action nor Condition.
        /// </summary>
        private static List<ActionItem> ParseActions(XElement actionElement)
        {
            List<ActionItem> actionItems = new List<ActionItem>();
            foreach (var item in actionElement.Elements())
            {
                actionItems.Add(ParserActionItem(item));
            }
            return actionItems;
        }
        #endregion
    }
}
