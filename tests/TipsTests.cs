/*
 * Checks the tip, media, question and tool panels that steps of the 提示与媒体 and 问答与工具 sample modules
 * open. Open restarts the app, enters a module through the Study menus and, for a step above 0,
 * clicks that step in the operation list. Each call therefore starts fresh, and one test can open
 * twice. Heard and the inline TypeEventSystem handlers record the string and step events in the
 * order they fire. Score reads the current score by key, and the waits let timed fades, voices and
 * closes run before the assertions.
 */
using System.Linq;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Tips, questions and media: each job runs from a step of the sample's 提示与媒体 / 问答与工具 modules.</summary>
public class TipsTests
{
    /// <summary>Chooses the module in the mode/module menus like a trainee, then the step in the operation list.</summary>
    static void Open(string module, int step = 0)
    {
        Lab.Start();
        // The onload commands come before the module pick, so Lab/Beaker and Lab/Tube exist for
        // the steps that look them up. Step 0 needs no click because the module starts on it.
        Lab.Do("click UIModeSelect/TechBtn", "onload new Lab/Beaker", "onload new Lab/Tube", "click UIModuleSelect/Content/" + module, "wait 1");
        if (step > 0) Lab.Do($"click UIOperationList/StepContent/{step}");
    }

    /// <summary>Collects the string events the app sends.</summary>
    static System.Collections.Generic.List<string> Heard(params string[] keys)
    {
        var heard = new System.Collections.Generic.List<string>();
        // Each handler adds its own key, so the list keeps the order in which the events fire, not
        // the order of the keys.
        foreach (var k in keys) StringEventSystem.Global.Register(k, () => heard.Add(k));
        return heard;
    }

    /// <summary>
    /// Reads the value stored under key in the current score set.
    /// </summary>
    static float Score(string key) => ScoreController.Instance.GetCurScore()[key].value;
    static string Text(string path) => Lab.Find<TMP_Text>(path).text;
    static bool Shown(string path) => Lab.Find(path).activeInHierarchy;

    [Fact]
    public void TextTip_shows_title_lines_buttons_mask_and_voice_and_a_button_hides_it()
    {
        Open("提示与媒体");
        Assert.Equal("注意", Text("UITextTip/Title"));
        Assert.Equal("第一行\n第二行", Text("UITextTip/Des"));
        // Mask alpha 0.5 and the 0.3 s voice log show that the tip's mask and voice settings
        // reached the panel.
        Assert.Equal(0.5f, Lab.Find<Image>("UITextTip/Mask").color.a);
        Assert.Contains("AudioKit: play voice \"tip\" (0.3 s, volume 1)", Lab.Logs);
        Assert.True(Shown("UITextTip/BtnContent/取消"));
        Lab.Do("click UITextTip/BtnContent/确定");
        Assert.False(Shown("UITextTip"));
    }

    [Fact]
    public void TextWindow_sits_left_with_its_scroll_at_the_top()
    {
        Open("提示与媒体", 1);
        // Moving to step 1 closes the text tip from step 0.
        Assert.False(Shown("UITextTip"));
        Assert.Equal("说明", Text("UITextWindow/Content/Title"));
        Assert.Equal("实验步骤说明", Text("UITextWindow/Content/Scroll/Des"));
        // A pivot of (0, 0.5) places the window by its left middle point.
        // verticalNormalizedPosition 1 is the top of the scroll.
        Assert.Equal(new Vector2(0, 0.5f), Lab.Find<Image>("UITextWindow/Content").rectTransform.pivot);
        Assert.Equal(1f, Lab.Find<ScrollRect>("UITextWindow/Content/Scroll").verticalNormalizedPosition);
        Assert.True(Shown("UITextWindow/Content/BtnContent/关闭"));
    }

    [Fact]
    public void TipWindow_shows_its_text_and_voice_and_its_button_hides_it()
    {
        Open("提示与媒体", 2);
        Assert.Equal("请确认器材齐全", Text("UITipWindow/Label"));
        Assert.Contains("AudioKit: play voice \"tip\" (0.3 s, volume 1)", Lab.Logs);
        Lab.Do("click UITipWindow/BtnContent/好的");
        Assert.False(Shown("UITipWindow"));
    }

    [Fact]
    public void Hint_fades_in_without_its_icon_and_goes_when_its_time_is_up()
    {
        Open("提示与媒体", 3);
        Assert.Equal("请观察现象", Text("UIHint/ItemPrefab/Label"));
        Assert.False(Shown("UIHint/ItemPrefab/Icon"));
        // After 0.5 s the fade-in has reached full alpha. After one more second the hint has
        // closed.
        Lab.Do("wait 0.5");
        Assert.Equal(1f, Lab.Find<Image>("UIHint/ItemPrefab").color.a);
        Assert.Contains("AudioKit: play voice \"tip\" (0.3 s, volume 1)", Lab.Logs);
        Lab.Do("wait 1");
        Assert.False(Shown("UIHint"));
        var done = 0;
        // Counts only the Finished reports for step 3.
        TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(c => done += c.curIndex == 3 && c.status == OperationController.StepStatus.Finished ? 1 : 0);
        string Step(int i) => "click UIOperationList/StepContent/" + i;
        // Leaving steps 2 and 3 and entering them again quickly must not let an earlier start of
        // step 3 finish it within this half second.
        Lab.Do(Step(2), Step(3), Step(2), Step(3), "wait 0.5");
        Assert.Equal(0, done);
    }

    [Fact]
    public void ResultTip_shows_the_right_image_and_a_click_hides_it_and_sends_its_event()
    {
        Open("提示与媒体", 4);
        // Registered after Open, so only events from the click below are recorded.
        var heard = Heard("结果已读");
        Assert.True(Shown("UIResultTip/Right"));
        Assert.False(Shown("UIResultTip/Wrong"));
        Assert.Equal("操作正确", Text("UIResultTip/Right/Bg/Label"));
        Lab.Do("click UIResultTip/Right");
        Assert.False(Shown("UIResultTip"));
        Assert.Equal(new[] { "结果已读" }, heard);
    }

    [Fact]
    public void TimeTip_counts_its_values_up_and_ends_on_a_click_with_its_event()
    {
        Open("提示与媒体", 5);
        var heard = Heard("计时结束");
        var tip = Lab.Find<QFramework.Example.UITimeTip>("UITimeTip");
        // After one second the values have counted up to their final 60 and 80, and the image
        // shows the last sprite. The end event waits for the click.
        Lab.Do("wait 1");
        Assert.Equal("加热 60 秒，80 ℃", Text("UITimeTip/Label"));
        Assert.Same(tip.sprites[^1], Lab.Find<Image>("UITimeTip/Img").sprite);
        Assert.Empty(heard);
        Lab.Do("click UITimeTip/Bg");
        Assert.Equal(new[] { "计时结束" }, heard);
        Assert.False(Shown("UITimeTip"));
    }

    [Fact]
    public void ImageTip_loads_the_image_at_its_size_and_place_without_drag_and_closes()
    {
        Open("提示与媒体", 6);
        var img = Lab.Find<Image>("UIImageTip/Img");
        Assert.True(img.gameObject.activeSelf);
        Assert.False(Shown("UIImageTip/Loading"));
        // The image takes the size and position given for the step, with dragging turned off.
        Assert.Equal(new Vector2(200, 100), img.rectTransform.sizeDelta);
        Assert.Equal(new Vector2(10, 20), img.rectTransform.anchoredPosition);
        Assert.False(img.GetComponent<UIDragItem>().enabled);
        Lab.Do("click UIImageTip/CloseBtn");
        Assert.False(Shown("UIImageTip"));
    }

    [Fact]
    public void Video_plays_at_its_size_and_offset_sends_its_end_and_close_events()
    {
        Open("提示与媒体", 7);
        var heard = Heard("视频结束", "视频关闭");
        var content = Lab.Find<RectTransform>("UIVideo/Content");
        Assert.Equal(new Vector2(640, 360), content.sizeDelta);
        Assert.Equal(new Vector2(0, 50), content.anchoredPosition);
        Assert.True(Lab.Find<UnityEngine.Video.VideoPlayer>("UIVideo/Content/Player").isPlaying);
        // Waiting 5.2 s lets the video reach its end, which sends only the end event. Closing then
        // adds the close event.
        Lab.Do("wait 5.2");
        Assert.Equal(new[] { "视频结束" }, heard);
        Lab.Do("click UIVideo/Content/CloseBtn");
        Assert.Equal(new[] { "视频结束", "视频关闭" }, heard);
        Assert.False(Shown("UIVideo"));
        // Leaving to step 6 and coming back to 7 plays the video again. The third entry shows that
        // the replay sends its end event and no extra close.
        Lab.Do("click UIOperationList/StepContent/6", "click UIOperationList/StepContent/7", "wait 5.2");
        Assert.Equal(new[] { "视频结束", "视频关闭", "视频结束" }, heard);
    }

    [Fact]
    public void Audio_waits_for_the_voice_then_loops_music_at_its_volume_until_stopped()
    {
        Open("提示与媒体", 8);
        // Music starts only after the step's voice, so right after the step no music player
        // exists. 0.3 s later it loops at volume 0.5.
        Assert.Null(AudioKit.MusicPlayer);
        Lab.Do("wait 0.3");
        Assert.True(AudioKit.MusicPlayer.Loop);
        Assert.Equal(0.5f, AudioKit.MusicPlayer.Volume);
        var finished = new System.Collections.Generic.List<int>();
        TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(e =>
        {
            if (e.status == OperationController.StepStatus.Finished) finished.Add(e.curIndex);
        });
        // Clicking step 9 stops the music and reports step 9 as finished.
        Lab.Do("click UIOperationList/StepContent/9");
        Assert.Null(AudioKit.MusicPlayer);
        Assert.Contains(9, finished);
        Lab.Do("click UIOperationList/StepContent/10");
        Assert.Contains(10, finished);
        foreach (var step in new[] { 11, 10, 11 }) // 声音未完时离开又回来：旧声音的结束不结束新的一次
        {
            // Clicks go straight through EventSystem, and PlayerLoop.Run keeps exactly 0.05 s
            // between the entries.
            EventSystem.current.Click(Lab.Find($"UIOperationList/StepContent/{step}"));
            PlayerLoop.Run(0.05f);
        }
        // The first start of step 11 is now 0.35 s old and the last one 0.25 s. Step 11 must stay
        // unfinished, so an end from the first start does not count.
        PlayerLoop.Run(0.2f);
        Assert.DoesNotContain(11, finished);
        // After 0.2 s more, the last start is 0.45 s old and finishes step 11.
        Lab.Do("wait 0.2");
        Assert.Contains(11, finished);
    }

    [Fact]
    public void TextQuestion_takes_several_answers_colours_them_scores_and_closes_after_its_wait()
    {
        Open("问答与工具");
        var heard = Heard("答题结束");
        Assert.Equal("哪些是玻璃仪器？", Text("UITextQuestion/Title"));
        // Without a toggle group, several options can be picked together.
        Assert.Null(Lab.Find<Toggle>("UITextQuestion/OptionContent/1").group);
        Lab.Do("click UITextQuestion/OptionContent/1", "click UITextQuestion/OptionContent/2", "click UITextQuestion/BtnContent/提交");
        // Right answers turn green on submit. Option 3 was not picked and keeps another colour.
        Assert.Equal(Color.green, Lab.Find<TMP_Text>("UITextQuestion/OptionContent/2/Label").color);
        Assert.NotEqual(Color.green, Lab.Find<TMP_Text>("UITextQuestion/OptionContent/3/Label").color);
        // Options 1 and 2 together score 10. The panel closes and sends its end event only after
        // 0.5 s.
        Assert.Equal(10f, Score("问答选择题"));
        Assert.True(Shown("UITextQuestion"));
        Lab.Do("wait 0.5");
        Assert.Equal(new[] { "答题结束" }, heard);
        Assert.False(Shown("UITextQuestion"));
    }

    [Fact]
    public void TextQuestion_absolutely_gives_nothing_for_half_the_answers()
    {
        Open("问答与工具");
        // Only one of the two right answers scores 0, so there is no partial credit.
        Lab.Do("click UITextQuestion/OptionContent/1", "click UITextQuestion/BtnContent/提交");
        Assert.Equal(0f, Score("问答选择题"));

        string[] all = { "click UITextQuestion/OptionContent/1", "click UITextQuestion/OptionContent/2", "click UITextQuestion/OptionContent/3", "click UITextQuestion/BtnContent/提交" };
        // Adding the wrong option 3 to both right ones also scores 0.
        Open("问答与工具");
        Lab.Do(all);
        Assert.Equal(0f, Score("问答选择题"));
        Lab.Start("WrongScore.xml");
        Lab.Do("click UIModeSelect/ExamBtn", "wait 1");
        // The deduction item is set to 10 in the WrongScore.xml exam, and a pick that includes the
        // wrong option takes it to 0.
        ScoreController.Instance.Set("选择题扣分", 10);
        Lab.Do(all);
        Assert.Equal(0f, Score("选择题扣分"));
    }

    [Fact]
    public void Input_stores_the_value_shows_the_wrong_tip_then_scores_the_right_answer()
    {
        Open("问答与工具", 1);
        var heard = Heard("读数错误", "填写结束");
        Assert.Equal("体积(mL)", Text("UIInput/InputContent/InputItem(Clone)/Name"));
        // The typed 20 is stored in the variable 体积 before the check. It is wrong, so the wrong
        // result tip shows, and its event follows after 0.5 s.
        Lab.Do("input UIInput/InputContent/InputItem(Clone)/Input 20", "click UIInput/BtnContent/检查");
        Assert.Equal(20f, XMLTool.VarController.Instance.Get("体积"));
        Assert.Equal("读数不对", Text("UIResultTip/Wrong/Bg/Label"));
        Lab.Do("wait 0.5");
        Assert.Equal(new[] { "读数错误" }, heard);
        // 25 is right: it scores 10, closes the panel and sends the end event.
        Lab.Do("input UIInput/InputContent/InputItem(Clone)/Input 25", "click UIInput/BtnContent/检查");
        Assert.Equal(10f, Score("问答填空"));
        Assert.False(Shown("UIInput"));
        Assert.Equal(new[] { "读数错误", "填写结束" }, heard);
    }

    [Fact]
    public void Input_closes_after_its_wrong_tries_and_a_plain_button_fires_its_event()
    {
        Open("问答与工具", 1);
        // Two wrong checks of the empty input close the panel with no score. The half-second wait
        // lets the first wrong result finish before the second check.
        Lab.Do("click UIInput/BtnContent/检查", "wait 0.5", "click UIInput/BtnContent/检查");
        Assert.False(Shown("UIInput"));
        Assert.Equal(0f, Score("问答填空"));

        Open("问答与工具", 1);
        var heard = Heard("跳过填空", "填写结束");
        // A plain button closes the panel and fires the end event before its own event.
        Lab.Do("click UIInput/BtnContent/跳过");
        Assert.False(Shown("UIInput"));
        Assert.Equal(new[] { "填写结束", "跳过填空" }, heard);
    }

    [Fact]
    public void UITools_lists_the_devices_marks_picks_shows_the_device_and_scores()
    {
        Open("问答与工具", 2);
        // Beaker is hidden first, so the test can see the right pick show it again.
        Lab.Find("Lab/Beaker").SetActive(false);
        var heard = Heard("仪器选好", "仪器选错");
        const string list = "UITools/bg/Scroll/Content/";
        // A device with no config is logged and left out of the list, which keeps 烧杯 and then 试管.
        Assert.Contains("天平:没有找到对应的Device配置", Lab.Logs);
        Assert.Equal(new[] { "烧杯", "试管" }, Lab.Find(list.TrimEnd('/')).transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(new Vector2(0, 0.5f), Lab.Find<Image>("UITools/bg").rectTransform.pivot);
        // The score starts at 5. The wrong pick takes 2 away to reach 3, and the right pick adds 5
        // to reach 8.
        Assert.Equal(5f, Score("问答工具"));

        Lab.Do("click " + list + "试管");
        Assert.Equal(3f, Score("问答工具"));
        Assert.Equal("选错了", Text("UIResultTip/Wrong/Bg/Label"));
        // The Wrong mark on the item is checked after the wrong result tip has been clicked away.
        Lab.Do("click UIResultTip/Wrong");
        Assert.True(Shown(list + "试管/IconBg/Icon/Wrong"));

        Lab.Do("click " + list + "烧杯");
        Assert.True(Shown(list + "烧杯/IconBg/Icon/Right"));
        Assert.True(Lab.Find("Lab/Beaker").activeSelf);
        Assert.Equal(8f, Score("问答工具"));
        Assert.Equal("选对了", Text("UIResultTip/Right/Bg/Label"));
        Lab.Do("click UIResultTip/Right");
        Assert.Equal(new[] { "仪器选错", "仪器选好" }, heard);
    }

    [Fact]
    public void PointQuestion_numbers_a_marker_on_each_object_and_logs_a_missing_path()
    {
        Open("问答与工具", 3);
        // A missing object path is logged, and markers numbered 1 and 2 are made for the objects
        // that were found.
        Assert.Contains("没有找到路径Lab/Scale", Lab.Logs);
        Assert.Equal(new[] { "1", "2" }, Lab.Find("UIPointQuestion/Content").transform.Cast<Transform>().Select(t => t.name));
        Lab.Find("Lab/Tube").transform.position = new Vector3(1, 2, 3);
        Lab.Do("wait 0.1");
        // After the tube moves, one 0.1 s wait puts marker 2 at the tube's screen point as seen by
        // the main camera.
        Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(1, 2, 3)), Lab.Find("UIPointQuestion/Content/2").transform.position);
    }

    [Fact]
    public void Point3DQuestion_places_markers_and_a_click_fires_its_event_and_removes_them_all()
    {
        Open("问答与工具", 4);
        var heard = Heard("点中标记");
        // 标记1 is placed at a world position, while 标记2 is parented to Lab/Beaker.
        Assert.Equal(new Vector3(0, 1, 0), Lab.Find("标记1").transform.position);
        Assert.Same(Lab.Find("Lab/Beaker").transform, Lab.Find("Lab/Beaker/标记2").transform.parent);
        // Touching one marker fires the event and removes every Point3DItem, not just the one
        // touched.
        Lab.Do("touch 标记1", "wait 0.1");
        Assert.Equal(new[] { "点中标记" }, heard);
        Assert.Empty(Object.FindObjectsOfType<Point3DItem>());

        Open("问答与工具", 4);
        Assert.Equal(2, Object.FindObjectsOfType<Point3DItem>().Length);
        // Leaving the step through the list also removes the markers.
        Lab.Do("click UIOperationList/StepContent/0", "wait 0.1");
        Assert.Empty(Object.FindObjectsOfType<Point3DItem>());
    }
}
