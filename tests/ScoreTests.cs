/*
 * Exercises scoring in exam mode. Each test boots the app, enters through EnterExam, then answers
 * a question, changes scores through ScoreController, or fills the score panel and confirms or
 * downloads. Report tests redirect output to a temporary or download folder and delete the files
 * they add. They restore Global.reportPath and the platform afterwards, so later tests run on the
 * defaults.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ScoreTests
{
    const string Key = "选择题核对信息";

    /// <summary>考核模式进入样例的“评分考核”模块（只有一个考核模块时它自己开始）。</summary>
    static void EnterExam()
    {
        Lab.Do("click UIModeSelect/ExamBtn", "wait 1");
        // Checked after the 1 s wait, so an auto-started module has already hidden the list.
        if (Lab.Find("UIModuleSelect").activeSelf)
        {
            Lab.Do("click UIModuleSelect/Content/评分考核", "wait 1");
        }
    }

    static string Text(string path) => Lab.Find<TextMeshProUGUI>(path).text;

    [Fact]
    public void An_exam_answered_partly_right_shows_the_totals_in_the_score_panel()
    {
        Lab.Start();
        EnterExam();
        // Choosing option 1 earns 5 of 15, and the panel lists two item rows.
        Lab.Do("click UITextQuestion/OptionContent/1", "click UITextQuestion/BtnContent/提交", "wait 0.5");
        Lab.Do("click UIRightTop/Score/scoreBtn", "wait 0.5");
        Assert.Equal("5", Text("UIScore/Score"));
        Assert.Equal("15", Text("UIScore/Sum"));
        Assert.Equal(2, Lab.Find("UIScore/Content").transform.childCount);
    }

    [Fact]
    public void Score_items_clamp_to_their_sum_report_unknown_keys_and_reset_on_module_start()
    {
        Lab.Start();
        EnterExam();
        var score = ScoreController.Instance;
        // Add clamps to 0..sum: +100 gives 10 and -100 gives 0, and an unknown key is logged
        // rather than thrown.
        score.Add(Key, 100);
        Assert.Equal(10, score.GetCurScore()[Key].value);
        score.Add(Key, -100);
        Assert.Equal(0, score.GetCurScore()[Key].value);
        score.Add("没有这一项", 1);
        Assert.Contains(Lab.Logs, l => l.Contains("没有找到 评分点"));

        // The value set here must be back to 0 after leaving and re-entering.
        score.Set(Key, 7);
        Lab.Do("click UIRightTop/homeBtn", "click UITipWindow/BtnContent/是", "wait 0.5");
        EnterExam();
        Assert.Equal(0, score.GetCurScore()[Key].value);
    }

    [Fact]
    public void Confirm_with_an_empty_name_shows_the_tip_and_writes_nothing()
    {
        Lab.Start();
        EnterExam();
        // Only the id is filled, so confirm shows the tip and logs no save.
        Lab.Do("click UIRightTop/Score/scoreBtn", "input UIScore/InputId 2024001", "click UIScore/Confirm");
        Assert.Equal("姓名或者学号为空", Text("UITipWindow/Label"));
        Assert.DoesNotContain(Lab.Logs, l => l.StartsWith("实验报告已保存"));
    }

    [Fact]
    public void Confirm_with_a_name_writes_a_report_that_holds_the_name()
    {
        Lab.Start();
        // A unique folder keeps Assert.Single from seeing older reports, and the old path is kept
        // for restoring.
        var dir = Path.Combine(Path.GetTempPath(), "score-report-" + Guid.NewGuid().ToString("N"));
        var reportPath = Global.reportPath;
        Global.reportPath = dir;
        try
        {
            EnterExam();
            Lab.Do("click UIRightTop/Score/scoreBtn", "input UIScore/InputName 张三", "input UIScore/InputId 2024001", "click UIScore/Confirm");
            // Opens the single .docx read-only and checks its body text for the name line.
            var file = Assert.Single(Directory.GetFiles(dir, "*.docx"));
            using (var doc = WordprocessingDocument.Open(file, false))
                Assert.Contains("姓名：张三", doc.MainDocumentPart.Document.Body.InnerText);
            Assert.True(Lab.Find<Button>("UIScore/DownLoad").interactable);
        }
        finally
        {
            Global.reportPath = reportPath;
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void On_webgl_download_hands_the_template_and_the_data_to_the_page()
    {
        // Uses LABAPP_DOWNLOADS when set and non-empty, otherwise "Downloads"; files present
        // beforehand are excluded from the checks.
        var dir = Path.GetFullPath(Environment.GetEnvironmentVariable("LABAPP_DOWNLOADS") is { Length: > 0 } d ? d : "Downloads");
        var before = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
        try
        {
            Lab.Start();
            EnterExam();
            Lab.Do("platform WebGLPlayer", "click UIRightTop/Score/scoreBtn", "input UIScore/InputName 李四", "input UIScore/InputId 2024002",
                "click UIScore/DownLoad", "wait 0.5");
            var added = Directory.GetFiles(dir).Except(before).ToList();
            var docx = Assert.Single(added, f => f.EndsWith(".docx"));
            // The page receives the template bytes unchanged, while the data travels in the .json.
            Assert.Equal(File.ReadAllBytes(Global.reportDemoPath), File.ReadAllBytes(docx));
            Assert.Contains("李四", File.ReadAllText(Assert.Single(added, f => f.EndsWith(".json"))));
            foreach (var f in added) File.Delete(f);
        }
        finally
        {
            // Runs even on failure, so later tests do not run as WebGL.
            Lab.Do("platform LinuxPlayer");
        }
    }
}
