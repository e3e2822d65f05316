/*
 * Drives the app's start screens and a loaded module through Lab, which takes UI commands as
 * strings such as click, slide and wait, and then checks panels, texts, logs and controller state.
 * Most tests call Lab.Start first and reach a module with Enter, which goes through the Study mode
 * button and the module list. The state they read lives in shared singletons such as
 * Global.Instance, OperationController.Instance and AudioKit.Settings. The two settings tests
 * change persisted values and put them back in finally through Defaults, so later tests begin from
 * volume 1 and mouse speed 0.05.
 */
using System.Linq;
using QFramework;
using QFramework.Example;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Highlight colour that the operation list gives a picked step's name. It is built from 0–255
    /// channel values divided by 255 because Color takes floats from 0 to 1.
    /// </summary>
    static readonly Color High = new Color(25f / 255, 224f / 255, 224f / 255);

    /// <summary>
    /// activeInHierarchy is false when any parent is inactive, so a hidden panel also hides every
    /// path under it. Paths here are relative to UIRoot.
    /// </summary>
    static bool Shown(string path) => Lab.Find("UIRoot/" + path).activeInHierarchy;
    static string Text(string path) => Lab.Find<TMP_Text>("UIRoot/" + path).text;

    /// <summary>Study → the module of that name in the list, then the frames its start takes.</summary>
    static void Enter(string module)
    {
        // Waits one second after the pick, so the asserts that follow read the state after the
        // module has started.
        Lab.Do("click UIModeSelect/TechBtn", "click UIModuleSelect/Content/" + module, "wait 1");
    }

    [Fact]
    public void Start_parses_the_app_runs_preload_and_opens_the_mode_choice()
    {
        Lab.Start();
        // The module list must be parsed by Lab.Start, and the startup log line shows that the
        // preload ran before the mode choice appeared.
        Assert.NotNull(Global.Instance.appData.Modules);
        Assert.Contains("程序启动", Lab.Logs);
        Assert.True(Lab.Find("UIRoot/UIModeSelect/TechBtn").activeInHierarchy);
    }

    [Fact]
    public void Study_lists_the_study_modules_and_a_pick_loads_it_and_starts_its_controllers()
    {
        Lab.Start();
        Lab.Do("click UIModeSelect/TechBtn");
        // The Study button sets the global app type before the list is built, and the list is
        // filtered by it.
        Assert.Equal(Global.AppType.Study, Global.appTpe);
        var listed = Lab.Find("UIModuleSelect/Content").transform.Cast<Transform>().Select(t => t.Find("Label").GetComponent<TMP_Text>().text).ToList();
        // Assert.Equal on two sequences also compares their order. The list must keep the data's
        // order and include modules typed All as well as Study.
        var expected = Global.Instance.appData.Modules.Where(m => m.type == "Study" || m.type == "All").Select(m => m.ModuleName);
        Assert.Equal(expected, listed);
        Assert.Contains("天平的使用", listed);

        Enter("天平的使用");
        Assert.Equal("天平的使用", Global.Instance.curModule.ModuleName);
        Assert.Contains("LoadScene Lab", Lab.Logs);
        Assert.Equal("天平的使用", Text("UIRightTop/Title"));
        // In Study the score area stays hidden. The exam case of the theory below checks the
        // opposite.
        Assert.False(Shown("UIRightTop/Score"));
        Assert.False(Shown("UIModuleSelect"));
        Assert.False(Shown("UILoading"));
        // The module starts its first operation, 称量, and the log shows that its first step, 准备器材,
        // ran.
        Assert.Equal("称量", OperationController.Instance.operation.name);
        Assert.Contains("准备器材", Lab.Logs);
    }

    [Theory]
    [InlineData("TechBtn", "学习模块", false)]
    [InlineData("ExamBtn", "考核模块", true)]
    public void The_one_matching_module_starts_at_once_and_the_score_area_shows_only_in_exam(string btn, string module, bool score)
    {
        // OneModule.xml has only one module for each mode, so the mode button starts it directly
        // without the list. The wait covers the load.
        Lab.Start("OneModule.xml");
        Lab.Do("click UIModeSelect/" + btn, "wait 1");
        Assert.Equal(module, Text("UIRightTop/Title"));
        Assert.Equal(score, Shown("UIRightTop/Score"));
        Lab.Do("click UIRightTop/backBtn"); // 只有一个同类模块：返回即回首页
        Assert.Equal("是否返回首页？", Text("UITipWindow/Label"));
    }

    [Fact]
    public void The_module_list_goes_back_opens_the_settings_and_closes()
    {
        Lab.Start();
        // The list's back button returns to the mode choice.
        Lab.Do("click UIModeSelect/TechBtn", "click UIModuleSelect/set/backBtn");
        Assert.True(Shown("UIModeSelect"));
        Assert.False(Shown("UIModuleSelect"));
        Lab.Do("click UIModeSelect/TechBtn", "click UIModuleSelect/set/setBtn");
        Assert.True(Shown("UISetting"));
        // The close button on the list quits at once with no prompt, which the Application.Quit
        // log line proves.
        Lab.Do("click UISetting/ConfirmBtn", "click UIModuleSelect/set/closeBtn");
        Assert.Contains("Application.Quit", Lab.Logs);
    }

    [Fact]
    public void Top_bar_back_and_home_ask_then_quit_the_module_and_close_asks_before_quitting()
    {
        Lab.Start();
        Enter("天平的使用");
        Lab.Do("click UIRightTop/backBtn");
        Assert.Equal("是否退出当前模块？", Text("UITipWindow/Label"));
        // Yes on the quit-module prompt returns to the module list after half a second and clears
        // the running operation.
        Lab.Do("click UITipWindow/BtnContent/是", "wait 0.5");
        Assert.True(Shown("UIModuleSelect/Content"));
        Assert.False(Shown("UIRightTop"));
        Assert.Null(OperationController.Instance.operation);

        Enter("天平的使用");
        // No keeps the module running, so the top bar stays.
        Lab.Do("click UIRightTop/homeBtn", "click UITipWindow/BtnContent/否");
        Assert.True(Shown("UIRightTop"));
        // homeIcon asks the same go-home question as homeBtn.
        Lab.Do("click UIRightTop/homeIcon");
        Assert.Equal("是否返回首页？", Text("UITipWindow/Label"));
        Lab.Do("click UITipWindow/BtnContent/是", "wait 0.5");
        Assert.True(Shown("UIModeSelect"));
        Assert.False(Shown("UIRightTop"));

        Enter("天平的使用");
        Lab.Do("click UIRightTop/closeBtn");
        Assert.Equal("是否关闭软件？", Text("UITipWindow/Label"));
        // The quit is logged only after yes, so the prompt must stand between close and
        // Application.Quit.
        Assert.DoesNotContain("Application.Quit", Lab.Logs);
        Lab.Do("click UITipWindow/BtnContent/是");
        Assert.Contains("Application.Quit", Lab.Logs);
    }

    [Fact]
    public void Instruction_shows_the_description_switches_tabs_and_no_keeps_it_from_showing_again()
    {
        Lab.Start();
        int hidden = 0;
        // Counts UIInstructionHide events, so the test can check that closing the instruction
        // panel sends exactly one.
        StringEventSystem.Global.Register("UIInstructionHide", () => hidden++);
        Enter("天平的使用");
        Assert.Equal("学习电子天平的使用：准备器材，称量，完成。", Text("UIInstruction/TrainContent/ContentText"));
        Assert.True(Shown("UIInstruction/TrainContent"));
        // With NoToggle on, the first confirm switches to the Operation tab instead of closing.
        // Only the second confirm closes the panel.
        Lab.Do("click UIInstruction/NoToggle", "click UIInstruction/ConfirmBtn");
        Assert.True(Lab.Find<Toggle>("UIRoot/UIInstruction/Operation").isOn);
        Assert.True(Shown("UIInstruction/OperationContent"));
        Assert.False(Shown("UIInstruction/TrainContent"));
        Lab.Do("click UIInstruction/ConfirmBtn");
        Assert.False(Shown("UIInstruction"));
        Assert.Equal(1, hidden);

        // Going home and entering the same module again checks that the NoToggle choice lasts
        // beyond the module.
        Lab.Do("click UIRightTop/homeBtn", "click UITipWindow/BtnContent/是");
        Enter("天平的使用");
        Assert.False(Shown("UIInstruction"));
        Lab.Do("click UIRightTop/desBtn"); // 右上角“说明”总会打开，且没有“不再显示”
        Assert.True(Shown("UIInstruction"));
        Assert.False(Shown("UIInstruction/NoToggle"));
    }

    [Fact]
    public void Instruction_without_a_description_says_so()
    {
        Lab.Start();
        Enter("仪器认识");
        Lab.Do("click UIRightTop/desBtn");
        // Fallback text for a module whose data has no description.
        Assert.Equal("没有Descript相关配置", Text("UIInstruction/TrainContent/ContentText"));
    }

    [Fact]
    public void Settings_set_the_volumes_and_the_mouse_speed_persist_them_and_reach_the_camera()
    {
        Lab.Start();
        // The settings are written to PlayerPrefs and to shared singletons, so finally resets them
        // to keep them from carrying into other tests.
        try
        {
            Enter("天平的使用");
            // One voice slider drives both the music and the voice volume. The mouse slider drives
            // the setting, the free camera's rotateSpeed and PlayerPrefs.
            Lab.Do("click UIRightTop/setBtn", "slide UISetting/Voice/VoiceSlider 0.5", "slide UISetting/Mouse/MouseSlider 0.08");
            Assert.Equal(0.5f, AudioKit.Settings.MusicVolume.Value);
            Assert.Equal(0.5f, AudioKit.Settings.VoiceVolume.Value);
            Assert.Equal(0.08f, Global.appSetting.MouseMoveSpeed.Value);
            Assert.Equal(0.08f, FreeCameraController.instance.rotateSpeed);
            Assert.Equal(0.08f, PlayerPrefs.GetFloat(APPSetting.MOUSE_MOVE_SPEED));
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("QF_AUDIOKIT_VOICE_VOLUME"));
            Lab.Do("click UISetting/ConfirmBtn");
            Assert.False(Shown("UISetting"));
        }
        finally { Defaults(); }
    }

    [Fact]
    public void Plus_and_minus_step_both_volumes_once_and_stop_at_the_bounds()
    {
        Lab.Start();
        try
        {
            Defaults();
            // From volume 1, one minus click gives 0.9, and the slider follows the value. The
            // comparisons use 4 decimal places because the steps are float sums.
            Lab.Do("click UIModeSelect/TechBtn", "click UIModuleSelect/set/setBtn", "click UISetting/Voice/VoiceSub");
            Assert.Equal(0.9f, AudioKit.Settings.MusicVolume.Value, 4);
            Assert.Equal(0.9f, AudioKit.Settings.VoiceVolume.Value, 4);
            Assert.Equal(0.9f, Lab.Find<Slider>("UIRoot/UISetting/Voice/VoiceSlider").value, 4);
            // Two plus clicks from 0.9 would reach 1.1, but the volume stops at 1.
            Lab.Do("click UISetting/Voice/VoiceAdd", "click UISetting/Voice/VoiceAdd");
            Assert.Equal(1f, AudioKit.Settings.VoiceVolume.Value, 4);
            // The step is 0.01, as the later minus click shows. Six plus clicks from 0.05 would
            // reach 0.11 but stop at 0.1, and one minus click then gives 0.09.
            for (int i = 0; i < 6; i++) Lab.Do("click UISetting/Mouse/MouseAdd");
            Assert.Equal(0.1f, Global.appSetting.MouseMoveSpeed.Value, 4);
            Lab.Do("click UISetting/Mouse/MouseSub");
            Assert.Equal(0.09f, Global.appSetting.MouseMoveSpeed.Value, 4);
        }
        finally { Defaults(); }
    }

    /// <summary>
    /// The values that the plus/minus arithmetic starts from: both volumes at 1 and mouse speed at
    /// 0.05.
    /// </summary>
    static void Defaults()
    {
        AudioKit.Settings.MusicVolume.Value = AudioKit.Settings.VoiceVolume.Value = 1f;
        Global.appSetting.MouseMoveSpeed.Value = 0.05f;
    }

    [Fact]
    public void Operation_list_shows_the_steps_colours_them_and_a_click_jumps_to_a_step()
    {
        Lab.Start();
        Enter("天平的使用");
        Assert.True(Shown("UIMain"));
        // Step 0 sits at the top level. Step 1 heads a Step(Clone) group whose SubContent holds
        // steps 2 and 3 and starts collapsed.
        var list = "UIOperationList/StepContent/";
        Assert.Equal("准备器材", Text(list + "0/StepLabel"));
        Assert.Equal("称量", Text(list + "Step(Clone)/1/Name"));
        Assert.Equal("读取示数", Text(list + "Step(Clone)/SubContent/3/StepLabel"));
        Assert.False(Shown(list + "Step(Clone)/SubContent"));

        // Clicking the group head runs it, colours its name High and opens its sub steps.
        Lab.Do("click " + list + "Step(Clone)/1");
        Assert.Contains("放置烧杯", Lab.Logs);
        Assert.Equal(High, Lab.Find<TMP_Text>("UIRoot/" + list + "Step(Clone)/1/Name").color);
        Assert.True(Shown(list + "Step(Clone)/SubContent/2"));

        // Going back to step 0 puts the group's name back to white.
        Lab.Do("click " + list + "0"); // 回到第一步：后面的步骤复位
        Assert.Equal(Color.white, Lab.Find<TMP_Text>("UIRoot/" + list + "Step(Clone)/1/Name").color);

        // Jumping to step 4 finishes the operation after half a second. UIBtns then exists as a
        // panel but is hidden.
        Lab.Do("click " + list + "4", "wait 0.5");
        Assert.Contains("实验完成", Lab.Logs);
        Assert.NotNull(UIKit.GetPanel<UIBtns>()); // 由 UIShow 按名字打开，步骤结束即隐藏
        Assert.False(Shown("UIBtns"));

        // Keeps a reference so the test can check that this item is destroyed when the list is
        // rebuilt.
        var before = Lab.Find("UIRoot/" + list + "0");
        OperationController.Instance.ChangeOperation("称量"); // 切换操作：列表重建
        Lab.Do("wait 0.2");
        // Unity overloads == so that a destroyed object compares equal to null. Assert.Null checks
        // the plain reference and would fail here.
        Assert.True(before == null);
        Assert.Equal("准备器材", Text(list + "0/StepLabel"));
    }

    [Fact]
    public void Without_free_steps_a_click_on_the_list_does_not_jump()
    {
        Lab.Start();
        Enter("天平的使用");
        // With freeStep off, list clicks must not jump, so the end-of-experiment log never
        // appears.
        OperationController.Instance.operation.freeStep = false;
        Lab.Do("click UIOperationList/StepContent/4", "wait 0.5");
        Assert.DoesNotContain("实验完成", Lab.Logs);
    }
}
