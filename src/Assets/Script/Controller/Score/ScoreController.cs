/*
 * Keeps per-module score tables for modules of type Exam or All. InitData creates an empty table
 * for each such module in the app data. Init subscribes to module start and quit only when the
 * current module is of one of those types. OnQuit removes both subscriptions, so Init has to be
 * called again for each module. On start, the module's score entries are zeroed and stored under a
 * key made of their step and name, and Add and Set change them by that key.
 */
using System.Collections.Generic;
using QFramework;
using XMLTool;
using UnityEngine;
public class ScoreController : MonoSingleton<ScoreController>
{
    /// <summary>
    /// Holds entries only for Exam and All modules. The indexer in OnStart, GetCurScore, Add and
    /// Set throws KeyNotFoundException for any other current module.
    /// </summary>
    public Dictionary<string,Data> moduleDict ;

    public class Data
    {
        public Dictionary<string, ScoreStep> scoreDict;
    }

    public override void OnSingletonInit()
    {
        base.OnSingletonInit();
        InitData();
    }

    public void Init()
    {
        if (Singleton<Global>.Instance.curModule.type == "Exam" || Singleton<Global>.Instance.curModule.type == "All")
        {
            TypeEventSystem.Global.Register<OnModuleStart>(OnStart);
            TypeEventSystem.Global.Register<OnModuleQuit>(OnQuit);
        }
    }

    public void InitData()
    {
        moduleDict = new Dictionary<string, Data>();
        foreach (var item in Singleton<Global>.Instance.appData.Modules)
        {
            if (item.type == "Exam" || item.type == "All")
            {
                Data d = new Data() { scoreDict = new Dictionary<string, ScoreStep>() };
                moduleDict.Add(item.ModuleName, d);
            }
        }
    }

    private void OnStart(OnModuleStart start)
    {
        var scoreDict = moduleDict[Singleton<Global>.Instance.curModule.ModuleName].scoreDict;
        scoreDict.Clear();
        foreach (var item in Singleton<Global>.Instance.curModule.score.scores)
        {
            // Values are reset on every module start. The key is step and name joined with nothing
            // between them, so step "3" and name "A" give "3A", and duplicate keys make Add throw.
            item.value = 0;
            scoreDict.Add(item.step + item.name, item);
        }
    }
    public Dictionary<string,ScoreStep> GetCurScore()
    {
        return moduleDict[Singleton<Global>.Instance.curModule.ModuleName].scoreDict;
    }

    public void Add(string key,float value)
    {
        var scoreDict = moduleDict[Singleton<Global>.Instance.curModule.ModuleName].scoreDict;
        if (scoreDict.ContainsKey(key))
        {
            scoreDict[key].value += value;
            // The maximum is parsed from the sum string on every call, and the result is clamped
            // to the range from 0 to sum. For example, with sum "10" and a value of 8, Add(key, 5)
            // gives 10, and then Add(key, -20) gives 0.
            float sum = float.Parse(scoreDict[key].sum);
            if (scoreDict[key].value > sum)
            {
                scoreDict[key].value = sum;
            }

            if (scoreDict[key].value <= 0)
            {
                scoreDict[key].value = 0;
            }
        }
        else
        {
            Debug.LogError("没有找到 评分点："+key);
        }
    }

    public void Set(string key, float value)
    {
        var scoreDict = moduleDict[Singleton<Global>.Instance.curModule.ModuleName].scoreDict;
        if (scoreDict.ContainsKey(key))
        {
            // Set applies no clamping, and unknown keys are ignored without logging.
            scoreDict[key].value = value;
        }
    }

    private void OnQuit(OnModuleQuit quit)
    {
        TypeEventSystem.Global.UnRegister<OnModuleStart>(OnStart);
        TypeEventSystem.Global.UnRegister<OnModuleQuit>(OnQuit);
    }
}
