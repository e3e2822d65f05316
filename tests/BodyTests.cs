/*
 * Drives the 3D body module end to end through Lab. Enter boots a fresh app, queues blank
 * placeholder objects to be built when the module's scene loads, opens the module in tech mode and
 * can pick the first part. Each test then sends UI, mouse and touch commands through Lab.Do. It
 * asserts on objects found by path, on the singletons Body3DController, Show3DCamera and
 * ScreenShotPainter, and on TextMeshPro labels. Lab.Start wipes root objects, event handlers and
 * logs first, so each test depends only on its own Enter call.
 */
using System.Linq;
using QFramework;
using QFramework.Example;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The sample's 3D body module: part choice, the body viewer and its tools, the device viewer, drawing.</summary>
public class BodyTests
{
    /// <summary>
    /// These part paths serve both as Lab.Find paths and as targets of "touch" commands.
    /// </summary>
    const string Skull = "Body/Human/Bone/Skull", Rib = "Body/Human/Bone/Rib", Skin = "Body/Human/Skin";

    /// <summary>Enters the module "人体结构"; its scene's objects are blank placeholders made as the scene loads.</summary>
    static void Enter(bool pick = true)
    {
        // Must come before the onload lines, because Start destroys every root object and clears
        // the previous test's handlers and logs.
        Lab.Start();
        // Each placeholder gets a BoxCollider, which Unity raycasts need in order to hit it, and a
        // MeshRenderer whose material ColorOf reads.
        foreach (var p in new[] { Skull, Rib, Skin, "Body/Human/Muscle/Outer", "Body/Human/Muscle/Inner", "Body/Microscope", "Body/Beaker" })
            Lab.Do($"onload new {p} BoxCollider MeshRenderer");
        // The 0.5 s wait lets the module's scene load, and that is when the onload placeholders
        // are created.
        Lab.Do("click UIModeSelect/TechBtn", "click UIModuleSelect/Content/人体结构", "wait 0.5");
        // BtnItem(Clone) resolves to the first entry of the list, which the first test shows is
        // 人体.
        if (pick) Lab.Do("click UI3DObjSelect/Content/BtnItem(Clone)");
    }

    /// <summary>
    /// activeSelf reads the object's own flag, not whether a parent hides it, so tests check
    /// parents and children separately.
    /// </summary>
    static bool Active(string path) => Lab.Find(path).activeSelf;
    /// <summary>
    /// Renderer.material returns this renderer's own material instance, so each part's colour and
    /// alpha are read independently.
    /// </summary>
    static Color ColorOf(string path) => Lab.Find<MeshRenderer>(path).material.color;
    static string Text(string path) => Lab.Find<TextMeshProUGUI>(path).text;
    /// <summary>
    /// Presses and releases near the screen corner, away from the placeholders at the origin.
    /// </summary>
    static void ClickEmptySpace() => Lab.Do("mouse move 10 10", "mouse down 0", "mouse up 0");

    [Fact]
    public void The_first_step_lists_the_parts_and_a_pick_opens_the_body_viewer_on_it()
    {
        // Skips the pick so the part list can still be read.
        Enter(pick: false);
        // GetComponentsInChildren returns labels in hierarchy order, so the expected array also
        // fixes the order of the entries.
        var labels = Lab.Find("UI3DObjSelect/Content").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text);
        Assert.Equal(new[] { "人体", "心脏" }, labels);

        Lab.Do("click UI3DObjSelect/Content/BtnItem(Clone)");
        Assert.Equal("人体", Global.Instance.cur3DPart.Name);
        Assert.False(Active("UIRoot/UI3DObjSelect"));
        Assert.True(Active("UIRoot/UIBody3D") && Show3DCamera.instance.isActiveAndEnabled);
        // After the pick, the skull's Body3DOjbItem has its objToggle assigned.
        Assert.NotNull(Lab.Find<Body3DOjbItem>(Skull).objToggle);
        // The show camera starts 2 units back along -z from the origin.
        Assert.Equal(new Vector3(0, 0, -2), Show3DCamera.instance.transform.position);

        // Going to step 1 and back to step 0 shows the part list again, and a second pick must
        // again hide it and open the viewer.
        Lab.Do("click UIOperationList/StepContent/1", "click UIOperationList/StepContent/0", "click UI3DObjSelect/Content/BtnItem(Clone)");
        Assert.False(Active("UIRoot/UI3DObjSelect"));
        Assert.True(Active("UIRoot/UIBody3D"));
    }

    [Fact]
    public void Clicking_parts_selects_one_or_a_group_empty_space_clears_and_a_double_click_focuses()
    {
        Enter();
        // A single touch selects the part: it turns cyan (0,1,1) and the info panel shows its
        // name.
        Lab.Do($"touch {Skull}");
        Assert.Equal(new Color(0, 1, 1), ColorOf(Skull));
        Assert.Equal("头骨", Text("UIBody3DInfo/Content/PartName"));
        // Touching another part replaces the selection, so Skull returns to white and isOnList
        // holds only Rib.
        Lab.Do($"touch {Rib}");
        Assert.Equal(Color.white, ColorOf(Skull));
        Assert.Equal(new[] { "Rib" }, Body3DController.Instance.isOnList.Select(g => g.name));
        // Clicking empty space clears the selection list and hides the info panel.
        ClickEmptySpace();
        Assert.Empty(Body3DController.Instance.isOnList);
        Assert.False(Active("UIBody3DInfo"));

        // The Group toggle switches to multi-select, so the touch on Rib adds it beside Skull and
        // the label reads 多选.
        Lab.Do($"touch {Skull}", "click UIBody3DInfo/Content/Group", $"touch {Rib}");
        Assert.Equal("多选", Text("UIBody3DInfo/Content/Group/Label"));
        // In group mode a click on empty space keeps both parts selected.
        ClickEmptySpace();
        Assert.Equal(2, Body3DController.Instance.isOnList.Count);

        Lab.Do($"touch {Skull}", $"touch {Skull}", "wait 1"); // two clicks within 0.3 s: focus at the part's FocusDistance
        // The camera ends 0.5 units in front of the part at the origin, moving from (0,0,-2); the
        // 1 s wait lets the move finish.
        Assert.Equal(new Vector3(0, 0, -0.5f), Show3DCamera.instance.transform.position);
    }

    [Fact]
    public void The_viewer_shows_parts_steps_lists_and_drags_hides_and_restores_parts()
    {
        Enter();
        // On entry only the bone group is shown, and skin and outer muscle start hidden.
        Assert.True(Active("Body/Human/Bone") && !Active(Skin) && !Active("Body/Human/Muscle/Outer"));
        // The first BodyItem toggles the bone layer: one click hides it, and the next click shows
        // it again.
        Lab.Do("click UIBody3D/RightContent/BodyContent/BodyItem(Clone)");
        Assert.False(Active("Body/Human/Bone"));
        // Choosing 肌肉 from the body list shows the outer muscle layer only.
        Lab.Do("click UIBody3D/RightContent/BodyContent/BodyItem(Clone)", "click UIBody3D/RightContent/BodyList/肌肉");
        Assert.True(Active("Body/Human/Muscle/Outer") && !Active("Body/Human/Muscle/Inner"));
        // Clicks the BodyList's second child by index rather than by path, which hides the outer
        // muscle layer again.
        EventSystem.current.Click(Lab.Find("UIBody3D/RightContent/BodyList").transform.GetChild(1).gameObject);
        Assert.False(Active("Body/Human/Muscle/Outer"));

        // In drag mode the skull is selected, then pressed at screen centre and moved by (100,100)
        // pixels, which takes it off the origin.
        Lab.Do("click UIBody3D/LeftContent/DragBtn", $"touch {Skull}", "mouse move 960 540");
        // Press targets the skull object directly, so the following mouse move drags that part.
        SendMouseEvents.Press(Lab.Find(Skull));
        Lab.Do("mouse move 1060 640");
        SendMouseEvents.Release();
        Assert.NotEqual(Vector3.zero, Lab.Find(Skull).transform.position);
        // DragReset puts the dragged skull back at the origin.
        Lab.Do("click UIBody3D/LeftContent/DragBtn/SubBtns/DragReset");
        Assert.Equal(Vector3.zero, Lab.Find(Skull).transform.position);
        // A second DragBtn click leaves drag mode; in ActiveBtn mode a touch hides the touched
        // part, and ActiveBack restores it.
        Lab.Do("click UIBody3D/LeftContent/DragBtn", "click UIBody3D/LeftContent/ActiveBtn", $"touch {Rib}");
        Assert.False(Active(Rib));
        Lab.Do("click UIBody3D/LeftContent/ActiveBtn/SubBtns/ActiveBack");
        Assert.True(Active(Rib));

        // HideAll slides the left panel to x = -300, relabels its button 显示 and hides the close
        // button; the wait covers the slide.
        Lab.Do("click UIBody3D/HideAll", "wait 0.5");
        Assert.Equal(new Vector2(-300, 0), Lab.Find<RectTransform>("UIBody3D/LeftContent").anchoredPosition);
        Assert.Equal("显示", Text("UIBody3D/HideAll/Label"));
        Assert.False(Active("UIBody3D/CloseBtn"));
    }

    [Fact]
    public void The_info_panel_names_the_part_and_hides_or_shows_through_it_the_part_or_the_others()
    {
        Enter();
        // Touching Rib fills the panel with its description and a breadcrumb 人体, 骨骼, 肋骨, each
        // ending in '>'.
        Lab.Do($"touch {Rib}");
        Assert.Equal("保护心肺", Text("UIBody3DInfo/Content/Center/Des"));
        Assert.Equal(new[] { "人体>", "骨骼>", "肋骨>" }, Lab.Find("UIBody3DInfo/Content/ListContent").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
        // Single isolates the selected part: Rib stays, Skull is hidden, and BackBtn appears to
        // undo it.
        Lab.Do("click UIBody3DInfo/Content/Single");
        Assert.True(Active(Rib) && !Active(Skull) && Active("UIBody3DInfo/Content/BackBtn"));
        // BackBtn restores the others; TransparentOther then sets Skull's alpha to 0.3 while the
        // selected Rib keeps alpha 1.
        Lab.Do("click UIBody3DInfo/Content/BackBtn", "click UIBody3DInfo/Content/TransparentOther");
        Assert.True(Active(Skull));
        Assert.Equal((0.3f, 1f), (ColorOf(Skull).a, ColorOf(Rib).a));
        // Active hides the selected part, and ShowTip resizes the panel to height 500 once its 0.5
        // s change ends.
        Lab.Do("click UIBody3DInfo/Content/Active", "click UIBody3DInfo/Content/ShowTip", "wait 0.5");
        Assert.False(Active(Rib));
        Assert.Equal(500, Lab.Find<RectTransform>("UIBody3DInfo/Content").sizeDelta.y);
    }

    [Fact]
    public void The_menu_tree_shows_and_hides_parts_with_their_children_and_parents_and_searches()
    {
        Enter();
        // Opening the menu tree turns HideAll on, and Close turns it off again.
        Lab.Do("click UIBody3D/LeftContent/MenuBtn");
        Assert.True(Lab.Find<UIBody3D>("UIBody3D").HideAll.isOn);
        const string bone = "UIBody3DMenuTree/RootContent/Content/骨骼";
        // The UI toggle expands the bone row; checking only 头骨 leaves the bone row marked Half.
        Lab.Do($"click {bone}/ToggleContent/UI", $"click {bone}/SubContent/头骨/ToggleContent/Obj");
        Assert.True(Active($"{bone}/SubContent/头骨") && Active($"{bone}/ToggleContent/Obj/Half"));
        // Clicking the row's Obj marks every child Full; a second click hides the group and its
        // children in the scene.
        Lab.Do($"click {bone}/ToggleContent/Obj");
        Assert.True(Active($"{bone}/SubContent/肋骨/ToggleContent/Obj/Full"));
        Lab.Do($"click {bone}/ToggleContent/Obj");
        Assert.False(Active("Body/Human/Bone") || Active(Skull) || Active(Rib));

        // Searching 骨 lists the group first, prefixed 组, then the matching parts.
        Lab.Do("input UIBody3DMenuTree/RootContent/Input 骨");
        Assert.Equal(new[] { "组骨骼>", "头骨>", "肋骨>" }, Lab.Find("UIBody3DMenuTree/RootContent/SearchContent").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
        // Picking the group result shows it with its children and marks its tree row Full.
        Lab.Do("click UIBody3DMenuTree/RootContent/SearchContent/SearchItem(Clone)/Button");
        Assert.True(Active("Body/Human/Bone") && Active(Rib) && Active($"{bone}/ToggleContent/Obj/Full"));
        Lab.Do("input UIBody3DMenuTree/RootContent/Input 层");
        Assert.Equal(new[] { "浅层>", "深层>" }, Lab.Find("UIBody3DMenuTree/RootContent/SearchContent").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
        Lab.Do("click UIBody3DMenuTree/RootContent/Close");
        Assert.False(Lab.Find<UIBody3D>("UIBody3D").HideAll.isOn);
        // Reopening after Close shows the tree again with its row labels in place.
        Lab.Do("click UIBody3D/LeftContent/MenuBtn", "wait 1");
        Assert.True(Active("UIRoot/UIBody3DMenuTree") && Text($"{bone}/ToggleContent/Label") == "骨骼");
    }

    [Fact]
    public void The_crosshair_names_the_part_under_it_and_select_toggles_it()
    {
        Enter();
        // With the crosshair on, BodyName shows 头骨 as the part under it.
        Lab.Do("click UIBody3D/LeftContent/MouseBtn");
        Assert.Equal("头骨", Text("UIBody3DMouse/Content/BodyName"));
        // SelectBtn toggles the named part: the first click selects it and the second clears
        // isOnList.
        Lab.Do("click UIBody3DMouse/Content/SelectBtn");
        Assert.Equal("头骨", Text("UIBody3DInfo/Content/PartName"));
        Lab.Do("click UIBody3DMouse/Content/SelectBtn");
        Assert.Empty(Body3DController.Instance.isOnList);
        // A second MouseBtn click closes the crosshair panel.
        Lab.Do("click UIBody3D/LeftContent/MouseBtn");
        Assert.False(Active("UIBody3DMouse"));
    }

    [Fact]
    public void The_show_camera_orbits_with_the_mouse_within_its_pitch_and_distance_limits()
    {
        Enter();
        var cam = Show3DCamera.instance.transform;
        // A 90 px horizontal drag turns the camera to 90° yaw, so here one pixel gives one degree.
        Lab.Do("mouse move 960 540", "mouse down 0", "mouse move 1050 540", "mouse up 0");
        Assert.Equal(90, cam.eulerAngles.y, 1);
        // A very large vertical drag stops at the 80° pitch limit.
        Lab.Do("mouse down 0", "mouse move 1050 -500", "mouse up 0");
        Assert.Equal(80, cam.eulerAngles.x, 1);
        // With lockMove set, drags are ignored and the yaw stays at 90.
        Show3DCamera.instance.lockMove = true;
        Lab.Do("mouse down 0", "mouse move 0 0", "mouse up 0");
        Assert.Equal(90, cam.eulerAngles.y, 1);
        Show3DCamera.instance.lockMove = false;
        // A large negative scroll zooms out until the distance to the origin stops at 20.
        Input.SetAxis("Mouse ScrollWheel", -100);
        Lab.Do("wait 0.1");
        Assert.Equal(20, Vector3.Distance(cam.position, Vector3.zero), 1);
    }

    [Fact]
    public void The_device_viewer_lists_the_devices_and_orbits_a_posed_copy_until_hidden()
    {
        Enter(pick: false);
        // Step 1 opens the device viewer, listing the devices in order.
        Lab.Do("click UIOperationList/StepContent/1");
        Assert.Equal(new[] { "显微镜", "烧杯" }, Lab.Find("UI3DObjShow/Scroll/Content").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
        // The first device's clone sits at (0,0,5) with 30° yaw, and the camera stands one unit in
        // front at (0,0,4).
        var copy = Lab.Find("Microscope(Clone)").transform;
        Assert.Equal((new Vector3(0, 0, 5), 30f), (copy.position, copy.eulerAngles.y));
        Assert.Equal(new Vector3(0, 0, 4), Show3DCamera.instance.transform.position);
        // Choosing another device destroys the previous clone, so Lab.Find throws
        // ArgumentException for its path.
        Lab.Do("click UI3DObjShow/Scroll/Content/烧杯");
        Assert.Throws<System.ArgumentException>(() => Lab.Find("Microscope(Clone)"));
        Assert.NotNull(Lab.Find("Beaker(Clone)"));
        // Leaving the step hides the viewer, deactivates the show camera and destroys the
        // remaining clone.
        Lab.Do("click UIOperationList/StepContent/2");
        Assert.False(Active("UIRoot/UI3DObjShow") || Show3DCamera.instance.gameObject.activeSelf);
        Assert.Throws<System.ArgumentException>(() => Lab.Find("Beaker(Clone)"));
    }

    [Fact]
    public void Drawing_records_strokes_in_the_chosen_tool_colour_and_alpha_undoes_clears_and_closes()
    {
        Enter();
        // Drawing turns HideAll on and locks the show camera, so drags draw instead of orbiting.
        Lab.Do("click UIBody3D/LeftContent/DrawBtn");
        Assert.True(Lab.Find<UIBody3D>("UIBody3D").HideAll.isOn && Show3DCamera.instance.lockMove);
        // The same list reference is read after each command, so the painter changes this list in
        // place.
        var strokes = ScreenShotPainter.instance.strokes;
        // The default tool is a red pen, and a press plus one move records two points.
        Lab.Do("mouse move 100 100", "mouse down 0", "mouse move 200 150", "mouse up 0");
        Assert.Equal((ScreenShotPainter.Status.Pen, Color.red, 2), (strokes[0].status, strokes[0].color, strokes[0].points.Count));
        // Blue with the alpha slider at 50 gives (0,0,1,0.5), and the Rect tool records a Rect
        // stroke.
        Lab.Do("click UIDraw/Content/Colors/Blue", "slide UIDraw/Content/AlphaSlider 50", "click UIDraw/Content/Tools/Rect",
            "mouse down 0", "mouse move 300 300", "mouse up 0");
        Assert.Equal((ScreenShotPainter.Status.Rect, new Color(0, 0, 1, 0.5f)), (strokes[1].status, strokes[1].color));
        // With the pen-size slider at 100, the eraser stroke's size is 192×192.
        Lab.Do("click UIDraw/Content/Tools/Eraser", "slide UIDraw/Content/PenSizeSlider 100", "mouse down 0", "mouse move 310 300", "mouse up 0");
        Assert.Equal(new Vector2(192, 192), strokes[2].size);
        // BackBtn removes the last stroke, taking the count from 3 to 2, and ClearBtn empties the
        // list.
        Lab.Do("click UIDraw/Content/BackBtn");
        Assert.Equal(2, strokes.Count);
        Lab.Do("click UIDraw/Content/ClearBtn");
        Assert.Empty(strokes);
        // Closing undoes HideAll and unlocks the camera.
        Lab.Do("click UIDraw/CloseBtn");
        Assert.False(Active("UIDraw") || Lab.Find<UIBody3D>("UIBody3D").HideAll.isOn || Show3DCamera.instance.lockMove);
    }
}
