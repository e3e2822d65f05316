/*
 * Holds app-wide state: static data-folder paths, the app type, settings and the module XML map,
 * plus the current module and body part on a Singleton instance that can be reached only through
 * its base, since the constructor is private.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using QFramework;
using XMLTool;

/// <summary>
/// 全局对象
/// </summary>
public class Global : Singleton<Global>
{
    /// <summary>
    /// 应用类型
    /// </summary>
    public enum AppType
    {
        /// <summary>
        /// Each value is a separate bit (1, 2, 4, 8), so values can be combined; Study | Exam is 6.
        /// </summary>
        UnKnow = 1,
        Study = 1 << 1,
        Exam = 1 << 2,
        All = 1 << 3,
    }

    public static string dataPath = Application.dataPath + "/../Data";
    public static string deviceIconsPath = Global.dataPath + "/DeviceIcons/";
    public static string audioPath = Global.dataPath + "/Audio/";
    public static string appXmlPath = Global.dataPath + "/App.xml";
    public static string imagePath = Global.dataPath + "/Image/";
    public static string videoPath = Global.dataPath + "/Video/";

    public static string xmlPath = Global.dataPath + "/Xml/";

    public static string reportPath = Global.dataPath + "/Report/";

    /// <summary>
    /// Static initializers run in file order, so reportPath must stay above this line; if it were
    /// moved below, it would still be null and this path would be just Demo.docx.
    /// </summary>
    public static string reportDemoPath = Global.reportPath + "Demo.docx";

    /// <summary>
    /// App全局设置
    /// </summary>
    public static APPSetting appSetting { get; } = new();

    public static string HighLightTrigger = "HighLightTrigger";
    public static AppType appTpe = AppType.UnKnow; //整个程序的类型：单练还是考试还是演示

    /// <summary>
    /// 程序数据
    /// </summary>
    public AppData appData;

    public Module curModule;
    public static Dictionary<string, XElement> moduleDict = new Dictionary<string, XElement>();
    public Body3D.Body cur3DPart;

    private Global()
    {
    }
}
