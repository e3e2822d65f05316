/*
 * Drives the 场景与设备 module. Enter boots the app, queues the Scene commands so the lab objects are
 * created and configured when the module's scene loads, enters the module in tech mode and can
 * click one step. Clicking a step runs its actions. Tests inspect the components those actions add
 * or change, such as highlights, colliders, materials, lines, timelines and the camera frame, and
 * search Lab.Logs for messages.
 */
using System.Linq;
using HighlightPlus;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

/// <summary>样例“场景与设备”模块：场景物体随场景加载创建（onload），每个工作是操作列表里的一步。</summary>
public class SceneTests
{
    /// <summary>
    /// The Beaker starts with the Plastic material so the Mat step's swap shows. The Door's
    /// director neither plays on awake nor runs past 3 s.
    /// </summary>
    static readonly string[] Scene =
    {
        "new Lab/Beaker MeshRenderer", "set Lab/Beaker MeshRenderer.sharedMaterial Plastic", "new Lab/Tube MeshRenderer",
        "new Lab/Led/D0 MeshRenderer", "new Lab/Led/D1 MeshRenderer", "new Lab/Led/D2 MeshRenderer",
        "new Lab/Hand SkinnedMeshRenderer MeshCollider", "new Lab/Door PlayableDirector",
        "set Lab/Door PlayableDirector.playOnAwake false", "set Lab/Door PlayableDirector.duration 3",
    };

    static void Enter(int step = 0)
    {
        Lab.Start();
        // The onload prefix defers each command until the scene loads, after Start has destroyed
        // all objects.
        Lab.Do(Scene.Select(s => "onload " + s).ToArray());
        Lab.Do("click UIModeSelect/TechBtn", "click UIModuleSelect/Content/场景与设备", "wait 0.5");
        // Step 0 clicks nothing and leaves the module on its opening step.
        if (step > 0) Lab.Do($"click UIOperationList/StepContent/{step}");
    }

    static GameObject Go(string path) => Lab.Find(path);

    [Fact]
    public void Devices_get_highlight_colliders_and_tips_hover_shows_them_the_trigger_event_switches_and_quit_clears()
    {
        Enter();
        var beaker = Go("Lab/Beaker");
        // On entry the devices get a yellow outline, a MeshCollider on the beaker and a 0.2×1×0.2
        // box on the tube.
        Assert.Equal(new Color(1, 1, 0, 1), beaker.GetComponent<HighlightEffect>().outlineColor);
        Assert.NotNull(beaker.GetComponent<MeshCollider>());
        Assert.Equal(new Vector3(0.2f, 1, 0.2f), Go("Lab/Tube").GetComponent<BoxCollider>().size);

        // Hovering highlights the beaker and shows its tip after 0.2 s; moving on to the tube
        // clears both.
        Lab.Do("hover Lab/Beaker", "wait 0.2");
        Assert.True(beaker.GetComponent<HighlightEffect>().highlighted);
        Assert.True(Go("UIDeviceTip/Point").activeSelf);
        Assert.Equal("烧杯\n盛放液体", Lab.Find<TextMeshProUGUI>("UIDeviceTip/Point/Label").text);
        Lab.Do("hover Lab/Tube");
        Assert.False(beaker.GetComponent<HighlightEffect>().highlighted);
        Assert.False(Go("UIDeviceTip/Point").activeSelf);

        // Step 13 disables the beaker's HighlightTrigger.
        Lab.Do("click UIOperationList/StepContent/13");
        Assert.False(beaker.GetComponent<HighlightTrigger>().enabled);

        // Going home clears deviceDict; hovering the old beaker and entering another module must
        // then log no NullReferenceException.
        Lab.Do("click UIRightTop/homeBtn", "click UITipWindow/BtnContent/是");
        Assert.Empty(DeviceController.Instance.deviceDict);
        Lab.Do("hover Lab/Beaker", "click UIModeSelect/TechBtn", "click UIModuleSelect/Content/动作演示", "wait 0.2");
        Assert.DoesNotContain(Lab.Logs, l => l.Contains("NullReferenceException"));
    }

    [Fact]
    public void Show_hides_children_of_a_root_and_a_device_and_logs_a_missing_object()
    {
        // Step 1 keeps the Led root active but hides its children and the tube, and a missing path
        // is logged rather than thrown.
        Enter(1);
        Assert.True(Go("Lab/Led").activeSelf);
        Assert.All(new[] { "D0", "D1", "D2" }, d => Assert.False(Go("Lab/Led/" + d).activeSelf));
        Assert.False(Go("Lab/Tube").activeSelf);
        Assert.Contains(Lab.Logs, l => l.Contains("没有找到物体 path:Lab/Cup"));
    }

    [Fact]
    public void HighLight_colours_the_device_until_the_step_is_done()
    {
        // Step 2 gives the beaker a red, always-on-top, independent outline until the touch ends
        // the step.
        Enter(2);
        var effect = Go("Lab/Beaker").GetComponent<HighlightEffect>();
        Assert.True(effect.highlighted);
        Assert.Equal(Color.red, effect.outlineColor);
        Assert.Equal(Visibility.AlwaysOnTop, effect.outlineVisibility);
        Assert.True(effect.outlineIndependent);
        Lab.Do("touch Lab/Beaker");
        Assert.False(effect.highlighted);
        Lab.Do("click UIOperationList/StepContent/14");
        Assert.Equal(Color.green, Go("Lab/Tube").GetComponent<HighlightEffect>().outlineColor);
    }

    [Fact]
    public void HighLightFlash_pulses_the_outline_count_times_then_stops_and_fires_its_event()
    {
        Enter();
        var fired = 0;
        // Registered after Start, which clears handlers, and before step 3 runs, so the event is
        // counted once.
        StringEventSystem.Global.Register("闪烁结束", () => fired++);
        Lab.Do("click UIOperationList/StepContent/3");
        var effect = Go("Lab/Tube").GetComponent<HighlightEffect>();
        Assert.True(effect.highlighted);
        // Mid-flash the outline width lies between its limits.
        Assert.InRange(effect.outline, 0.02f, 0.99f);
        // By 0.9 s the pulses are over, the event has fired once and the highlight is off.
        Lab.Do("wait 0.9");
        Assert.Equal(1, fired);
        Assert.False(effect.highlighted);
        // Builds a HighLightFlash with isHigh false straight from XML and runs it on Lab, checking
        // only that no NullReferenceException is logged.
        ActionHelper.GetActionAndSub(XMLTool.XmlParser.ParseAction(System.Xml.Linq.XElement.Parse("<Action type='HighLightFlash' value='Lab/Beaker' isHigh='false' />"))).Start(Go("Lab"));
        Lab.Do("wait 0.1");
        Assert.DoesNotContain(Lab.Logs, l => l.Contains("NullReferenceException"));
        // After step 15 and 2.5 s, the beaker is left highlighted in green.
        Lab.Do("click UIOperationList/StepContent/15", "wait 2.5");
        effect = Go("Lab/Beaker").GetComponent<HighlightEffect>();
        Assert.True(effect.highlighted);
        Assert.Equal(Color.green, effect.outlineColor);
    }

    [Fact]
    public void Collider_adds_a_box_disables_the_device_colliders_and_logs_an_unknown_type()
    {
        Enter(4);
        // Last picks the box the Collider action appended rather than any earlier one.
        var box = Go("Lab/Tube").GetComponents<BoxCollider>().Last();
        Assert.Equal(new Vector3(0, 1, 0), box.center);
        Assert.Equal(new Vector3(1, 2, 1), box.size);
        Assert.False(Go("Lab/Beaker").GetComponent<MeshCollider>().enabled);
        Assert.Contains(Lab.Logs, l => l.Contains("找不到类型：Sphere"));
    }

    [Fact]
    public void Mat_swaps_the_material_and_sets_its_texture()
    {
        Enter(5);
        var mat = Go("Lab/Beaker").GetComponent<MeshRenderer>().materials[0];
        // Unity names instanced materials after their source with a suffix, hence StartsWith.
        Assert.StartsWith("Glass", mat.name);
        Assert.Equal("Water", mat.mainTexture.name);
    }

    [Fact]
    public void Led_shows_the_number_digit_by_digit_with_the_point_and_masks_the_rest()
    {
        Enter(6);
        var led = Go("Lab/Led").transform;
        // Each digit goes to one child renamed after its glyph, and the point joins the preceding
        // digit as "3.".
        Assert.Equal(new[] { "5", "3.", "D2" }, Enumerable.Range(0, 3).Select(i => led.GetChild(i).name));
        Assert.Equal("3.", led.GetChild(1).GetComponent<MeshRenderer>().material.mainTexture.name);
        Assert.Equal(Color.red, led.GetChild(0).GetComponent<MeshRenderer>().material.color);
        // The unused third digit keeps its name and gets the Mask texture.
        Assert.Equal("Mask", led.GetChild(2).GetComponent<MeshRenderer>().material.mainTexture.name);
    }

    [Fact]
    public void Line_draws_the_points_and_bakes_them_into_a_mesh_collider()
    {
        Enter(7);
        var line = Lab.Find<LineRenderer>("导线");
        Assert.Equal(3, line.positionCount);
        Assert.Equal(new Vector3(1, 1, 0), line.GetPosition(2));
        Assert.Equal(0.05f, line.startWidth);
        Assert.Equal(new Vector2(2, 1), line.textureScale);
        // The baked collider mesh has 6 vertices for the 3 line points.
        Assert.Equal(6, line.GetComponent<MeshCollider>().sharedMesh.vertices.Length);
    }

    [Fact]
    public void SkinnedBake_gives_the_mesh_collider_the_baked_mesh()
    {
        Enter(8);
        Assert.NotNull(Go("Lab/Hand").GetComponent<MeshCollider>().sharedMesh);
    }

    [Fact]
    public void TimeLine_plays_from_frame_to_end_frame_at_speed_and_fires_its_event()
    {
        Enter();
        var fired = 0;
        StringEventSystem.Global.Register("开门完成", () => fired++);
        var door = Lab.Find<PlayableDirector>("Lab/Door");
        // Step 9 plays the door; by 0.4 s it has reached time 1.5, stopped and fired once, and
        // step 16 plays it again.
        Lab.Do("click UIOperationList/StepContent/9");
        Assert.Equal(PlayState.Playing, door.state);
        Lab.Do("wait 0.4");
        Assert.Equal(1, fired);
        Assert.Equal(1.5, door.evaluatedTime, 3);
        Assert.NotEqual(PlayState.Playing, door.state);
        Lab.Do("click UIOperationList/StepContent/16");
        Assert.Equal(PlayState.Playing, door.state);
    }

    [Fact]
    public void CameraSwitch_moves_the_frame_near_or_normal_and_WASD_leaves_both_with_one_tip()
    {
        Enter(10);
        var frame = Go("UIRoot/ZFrame").transform;
        Lab.Do("wait 0.5");
        // After 0.5 s the frame sits at the near position (0,1,-1); Far moves it and the camera to
        // (0,2,-4).
        Assert.Equal(new Vector3(0, 1, -1), frame.position);
        Lab.Do("click UICameraSwitch/Far", "wait 0.5");
        Assert.Equal(new Vector3(0, 2, -4), frame.position);
        Assert.Equal(frame.position, Go("UIRoot/ZFrame/Main Camera").transform.position);
        Assert.False(Lab.Find<Toggle>("UICameraSwitch/Near").isOn);
        // W turns Far off and shows the tip window; after confirming, Near plus D shows no second
        // tip.
        Lab.Do("key W");
        Assert.False(Lab.Find<Toggle>("UICameraSwitch/Far").isOn);
        Assert.True(Go("UITipWindow").activeSelf);
        Lab.Do("click UITipWindow/BtnContent/确定", "click UICameraSwitch/Near", "key D");
        Assert.False(Go("UITipWindow").activeSelf);
    }

    [Fact]
    public void CameraLock_stops_moving_but_right_drag_still_rotates_within_the_pitch_limit()
    {
        Enter(11);
        var cam = Go("UIRoot/ZFrame/Main Camera").transform;
        var pos = cam.position;
        Lab.Do("key W");
        Assert.Equal(pos, cam.position);
        // A right drag far down stops at 80° pitch, while the yaw equals 100 pixels times
        // rotateSpeed.
        Lab.Do("mouse move 0 0", "mouse down 1", "mouse move 100 -100000", "mouse up 1");
        Assert.Equal(80, cam.eulerAngles.x, 2);
        Assert.Equal(100 * FreeCameraController.instance.rotateSpeed, cam.eulerAngles.y, 2);
    }

    [Fact]
    public void BackPack_lists_the_devices_with_their_icons_on_the_left()
    {
        Enter(12);
        var content = Go("UIBackPack/bg/Scroll/Content").transform;
        Assert.Equal(new[] { "烧杯", "试管" }, content.Cast<Transform>().Select(t => t.Find("Name").GetComponent<TextMeshProUGUI>().text));
        Assert.NotNull(content.GetChild(0).Find("IconBg/Icon").GetComponent<Image>().sprite);
        Assert.Equal(new Vector2(0, 0.5f), Lab.Find<Image>("UIBackPack/bg").rectTransform.pivot);
        // A second BackPack action rebuilds the list in the given order, drops the unknown name
        // and moves the pivot to the right.
        var again = """<Action type="UIBackPack" devices="试管,未知,烧杯" position="right" />""";
        ActionHelper.GetAction(XMLTool.XmlParser.ParseAction(System.Xml.Linq.XElement.Parse(again))).Start(Go("Lab"));
        Lab.Do("wait 0.1");
        Assert.Equal(new[] { "试管", "烧杯" }, content.Cast<Transform>().Select(t => t.Find("Name").GetComponent<TextMeshProUGUI>().text));
        Assert.Equal(new Vector2(1, 0.5f), Lab.Find<Image>("UIBackPack/bg").rectTransform.pivot);
    }
}
