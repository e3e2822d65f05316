/*
 * Builds the data for a scoring popup panel from a string dictionary and opens that panel.
 * Allocate takes a pooled instance and copies each setting as a raw string, with an empty string
 * for any missing key except setActive. OnStart parses those strings into a UIToolsData, applying
 * defaults where parsing fails, and then opens the UITools panel asynchronously. Deinit returns
 * the instance to the shared pool.
 */
using System.Collections.Generic;
using System.Linq;
using QFramework;
using QFramework.Example;
using UnityEngine;
public class UIToolsAction : IAction
{
    private string answer;
    private string devices;
    private string setActive;
    private string rightLabel;
    private string wrongLabel;
    private string rightEvent;
    private string wrongEvent;
    private string rightScore;
    private string wrongScore;
    private string totalScore;
    private string scoreStepName;
    private string autoHide;
    private string random;
    private string scrollSpeed;
    private string position;
    public ulong ActionID { get; set; }

    public bool Deinited { get; set; }

    public bool Paused { get; set; }

    public ActionStatus Status { get; set; }

    public static UIToolsAction Allocate(Dictionary<string, string> datas, System.Action onDelayFinish = null)
    {
        // Instances are reused, so every field is overwritten here, and Reset clears the status
        // left over from the previous use.
        var action = mPool.Allocate();
        action.ActionID = ActionKit.ID_GENERATOR++;
        action.Deinited = false;
        action.Reset();
        action.answer = datas.ContainsKey("answers") ? datas["answers"] : "";
        action.devices = datas.ContainsKey("devices") ? datas["devices"] : "";
        // A missing setActive defaults to "true", whereas every other missing key becomes an empty
        // string.
        action.setActive = datas.ContainsKey("setActive") ? datas["setActive"] : "true";
        action.rightLabel = datas.ContainsKey("rightLabel") ? datas["rightLabel"] : "";
        action.wrongLabel = datas.ContainsKey("wrongLabel") ? datas["wrongLabel"] : "";
        action.rightEvent = datas.ContainsKey("rightEvent") ? datas["rightEvent"] : "";
        action.wrongEvent = datas.ContainsKey("wrongEvent") ? datas["wrongEvent"] : "";
        action.rightScore = datas.ContainsKey("rightScore") ? datas["rightScore"] : "";
        action.wrongScore = datas.ContainsKey("wrongScore") ? datas["wrongScore"] : "";
        action.totalScore = datas.ContainsKey("totalScore") ? datas["totalScore"] : "";
        action.scoreStepName = datas.ContainsKey("scoreStepName") ? datas["scoreStepName"] : "";
        action.autoHide = datas.ContainsKey("autoHide") ? datas["autoHide"] : "";
        action.random = datas.ContainsKey("random") ? datas["random"] : "";
        action.scrollSpeed = datas.ContainsKey("scrollSpeed") ? datas["scrollSpeed"] : "";
        action.position = datas.ContainsKey("position") ? datas["position"] : "";
        return action;
    }

    public void Deinit()
    {
        if (!Deinited)
        {
            Deinited = true;
            // The Deinited guard keeps a second Deinit call from pushing the same instance into
            // the pool twice.
            mPool.Recycle(this);
        }
    }

    public void OnExecute(float dt)
    {
    }

    public void OnFinish()
    {
    }

    public void OnStart()
    {
        var toolsData = new UIToolsData();
        toolsData.answer = answer;
        // Split on an empty string yields a list with one empty entry, not an empty list.
        toolsData.devices = devices.Split(',').ToList();
        toolsData.rightEvent = rightEvent;
        toolsData.rightLable = rightLabel;
        toolsData.wrongLabel = wrongLabel;
        toolsData.wrongEvent = wrongEvent;
        // If parsing fails, TryParse writes 0, so a missing or malformed score becomes 0.
        float.TryParse(rightScore, out toolsData.rightScore);
        float.TryParse(wrongScore, out toolsData.wrongScore);
        float.TryParse(totalScore, out toolsData.totalScore);
        toolsData.scoreStepName = scoreStepName;
        // An unparsable setActive leaves SetActive false.
        bool.TryParse(setActive, out toolsData.SetActive);
        if (!bool.TryParse(random, out toolsData.random))
        {
            toolsData.random = false;
        }
        if (!float.TryParse(scrollSpeed, out toolsData.scrollSpeed))
        {
            // Without a valid scrollSpeed, the speed defaults to 25.
            toolsData.scrollSpeed = 25;
        }
        if (!float.TryParse(autoHide, out toolsData.autoHideResult))
        {
            // Without a valid autoHide number, autoHideResult is set to -1.
            toolsData.autoHideResult = -1;
        }
        toolsData.position = position;
        // The action finishes as soon as the panel open action completes, not when the panel is
        // closed.
        UIKit.OpenPanelAsync<UITools>(UILevel.PopUI, toolsData).ToAction()
            .StartGlobal(() =>
            {
                this.Finish();
            });
    }

    public void Reset()
    {
        Status = ActionStatus.NotStart;
        Paused = false;
    }
    /// <summary>
    /// The pool creates instances with a parameterless constructor, has no reset callback, and
    /// starts with 10 instances.
    /// </summary>
    private static readonly SimpleObjectPool<UIToolsAction> mPool = new SimpleObjectPool<UIToolsAction>(() => new UIToolsAction(), null, 10);
}
