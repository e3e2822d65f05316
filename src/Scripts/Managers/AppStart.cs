/*
 * Parses App.xml into Global.Instance.appData before anything reads it, then starts the preload
 * action, when ActionHelper returns one, and the opening of the mode-select panel as separate
 * global actions.
 */
using System.IO;
using QFramework;
using QFramework.Example;
using UnityEngine;
using XMLTool;

/// <summary>
/// 程序入口：第一个场景里的启动对象。读取 App.xml，执行预加载行为，打开模式选择界面。
/// </summary>
public class AppStart : MonoBehaviour
{
    private void Start()
    {
        Global.Instance.appData = XmlParser.ParseXml(File.ReadAllText(Global.appXmlPath));
        ActionHelper.GetActionAndSub(Global.Instance.appData.preLoad?.action)?.StartGlobal();
        UIKit.OpenPanelAsync<UIModeSelect>(UILevel.Common).ToAction().StartGlobal();
    }
}
