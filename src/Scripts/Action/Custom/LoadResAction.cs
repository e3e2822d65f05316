/*
 * Loads a configuration file whose path is under Global.xmlPath and feeds its XML into the
 * program's shared data. Allocate reads "resType" and "index" from the data dictionary, using
 * empty strings when either is missing. OnStart queues the file only for type "xml" and then
 * always starts the load. The action finishes in the load's completion callback.
 */
using System;
using System.Collections.Generic;
using XMLTool;
using Action = System.Action;

namespace QFramework
{
    internal class LoadResAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<LoadResAction> mPool =
            new SimpleObjectPool<LoadResAction>(() => new LoadResAction());

        private string fileName;
        private string type;
        private string index;
        public Action OnFinished { get; set; }

        private LoadResAction()
        {
        }

        public static LoadResAction Allocate(string fileName, Dictionary<string, string> datas, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.fileName = fileName;
            action.type = datas.ContainsKey("resType")? datas["resType"] : string.Empty;
            action.index = datas.ContainsKey("index")? datas["index"] : string.Empty;

            action.OnFinished = OnFinished;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            // The loader is local, so the completion callback below is the only place it is
            // recycled.
            ResLoader loader = ResLoader.Allocate();
            string assetPath = Global.xmlPath + fileName;
            if (type == "xml")
            {
                // The parse callback is registered only for "xml". Any other type queues nothing,
                // and the action still finishes once the empty load completes.
                loader.Add2Load(assetPath.ToLocalTextResName(), (success, res) =>
                {
                    if (success)
                    {
                        var text = res.As<LocalTextRes>().text;
                        if (!string.IsNullOrEmpty(text))
                        {
                            var xml = System.Xml.Linq.XDocument.Parse(text);
                            // With no index, the root is loaded straight into the app data. With
                            // an index, the root is stored in Global.moduleDict under that key for
                            // later use.
                            if (string.IsNullOrEmpty(index))
                            {
                                XmlParser.LoadModule(xml.Root, Global.Instance.appData);
                            }
                            else
                            {
                                Global.moduleDict.Add(index, xml.Root);
                            }
                        }
                    }
                });
            }
            // Recycling happens before Finish, so the loader is back in the cache by the time the
            // action is marked done.
            loader.LoadAsync(() =>
            {
                loader.Recycle2Cache();
                this.Finish();
            });
        }

        public void OnExecute(float dt)
        {
        }

        public void OnFinish()
        {
        }


        public void Reset()
        {
            Status = ActionStatus.NotStart;
            Paused = false;
        }

        public bool Paused { get; set; }

        public void Deinit()
        {
            if (!Deinited)
            {
                OnFinished = null;
                Deinited = true;
                mPool.Recycle(this);
            }
        }

        public bool Deinited { get; set; }
    }
}
