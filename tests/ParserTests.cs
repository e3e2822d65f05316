/*
 * Checks XmlParser.ParseXml against Data/Parser.xml, read relative to the working directory. The
 * first test covers module data: devices, the action dictionary, FSM states and transitions, body
 * parts with parent links, and score items. The second walks one operation's nested steps and the
 * typed result of each sub-action. Parse rereads the file on every call, so the tests share no
 * parsed objects.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using XMLTool;
using Xunit;

public class ParserTests
{
    static AppData Parse() => XmlParser.ParseXml(File.ReadAllText(Path.Combine("Data", "Parser.xml")));

    [Fact]
    public void Module_devices_fsm_body_and_score_are_read()
    {
        var app = Parse();
        Assert.Equal("preload", app.preLoad.action.Value);
        // Assert.Single checks that there is exactly one module and returns it.
        var m = Assert.Single(app.Modules);
        Assert.Equal(("Exam", "滴定", "说明", "Lab"), (m.type, m.ModuleName, m.Descript, m.Scene));
        Assert.True(m.Devices[0].MeshCollider);
        // HighColor stays the raw string and is not converted to a Color.
        Assert.Equal("0,255,0,255", m.Devices[0].HighColor);
        Assert.False(m.Devices[1].MeshCollider);
        Assert.Equal("1,2,3", m.Devices[1].BoxColliderSize);
        Assert.Equal("hi", m.ActionDict["hello"].Value);

        var fsm = m.FSM["fsm"];
        Assert.Equal(new[] { "Idle", "Done" }, fsm.StateDict.Keys);
        Assert.Equal("out", fsm.StateDict["Idle"].Exit.Action.Value);
        // A state with no Enter element gets null.
        Assert.Null(fsm.StateDict["Done"].Enter);
        // Transition conditions become DictionaryCondition, with attribute values kept as strings
        // such as "true" and "2".
        var click = Assert.IsType<DictionaryCondition>(fsm.Transisions[0].Action);
        Assert.Equal(("any", "Done", "Beaker", "true"), (fsm.Transisions[0].From, fsm.Transisions[0].To, click.args["deviceName"], click.args["isRight"]));
        Assert.Equal("2", ((DictionaryCondition)fsm.Transisions[1].Action).args["time"]);

        var heart = m.body3d.parts["Heart"];
        Assert.False(heart.isShow);
        Assert.True(heart.isBodyList);
        Assert.Equal("1,0,0,1", heart.toggle.color.isOn);
        // A sub-part points back to the same parent instance, and its isShow is read separately
        // from the parent's.
        Assert.Same(heart, heart.subBody["Valve"].parent);
        Assert.True(heart.subBody["Valve"].isShow);
        // Score fields stay strings, including sum "10".
        Assert.Equal(("s1", "选择", "10", "q1"), (m.score.scores[0].step, m.score.scores[0].name, m.score.scores[0].sum, m.score.scores[0].bind));
    }

    [Fact]
    public void Steps_nest_and_actions_get_their_typed_args_and_defaults()
    {
        var op = Parse().Modules[0].Operations[0];
        Assert.Equal(("op", "Exam", false), (op.name, op.moduleType, op.freeStep));
        var s1 = op.Steps[0];
        // Sub-steps hold a reference to their parent step.
        Assert.Same(s1, s1.SubSteps[0].Parent);
        Assert.Equal("f", s1.SubSteps[0].Finished.Value);
        Assert.Null(op.Steps[1].Start);

        var subs = s1.Start.SubActions;
        Assert.Equal("Any", s1.Start.Type);
        // MoveOrAction turns 'to' into a Vector3 and 'time' into a float, while Value keeps the
        // object path.
        var move = Assert.IsType<MoveOrAction>(subs[0]);
        Assert.Equal((new Vector3(1, 2, 3), 0.5f, "Lab/Beaker"), (move.to, move.time, move.Value));
        Assert.Equal("3", ((DictionaryAction)subs[1]).args["frame"]);
        Assert.Equal(new[] { "true" }, ((StringListAction)subs[2]).args);
        // Omitted attributes become default strings such as "-1", "0.1" or "", so each argument
        // keeps its position in the list.
        Assert.Equal(new[] { "-1", "true", "" }, ((StringListAction)subs[3]).args);
        Assert.Equal(new[] { "", "0.1", "1,1" }, ((StringListAction)subs[4]).args);
        Assert.Equal(new[] { "0", "255,255,255,255" }, ((StringListAction)subs[5]).args);
        Assert.Equal(new[] { "" }, ((StringListAction)subs[6]).args);
        Assert.Equal(new[] { "Pipe", "x" }, ((StringListAction)subs[7]).args.Take(2));
        Assert.Equal("A|B", ((DictionaryAction)subs[8]).args["options"]);

        var points = Assert.IsType<Point3DQuestion>(subs[9]).datas;
        // Point data converts rotate to a Vector3 and order to an int.
        Assert.Equal((new Vector3(0, 90, 0), 2, "ev"), (points[0].rotate, points[0].order, points[0].clickEvent));
        Assert.Equal("Beaker", points[1].deviceName);
        var input = Assert.IsType<XMLTool.InputAction>(subs[10]).data;
        Assert.Equal(("填空", "done", "v", "1"), (input.title, input.finishedEvent, input.inputs[0].var, input.inputs[0].answer));
        Assert.True(input.btns[0].checkAnswer);
        Assert.Equal("Beaker", Assert.IsType<XMLTool.Show3DAction>(subs[11]).data.datas[0].deviceName);
        Assert.Equal("op2", ((DictionaryAction)subs[12]).args["name"]);
        // Type Other yields a base Condition that still carries its Type and Name.
        Assert.Equal(("Other", "c"), (subs[13].Type, subs[13].Name));
        Assert.IsType<Condition>(subs[13]);
    }
}
