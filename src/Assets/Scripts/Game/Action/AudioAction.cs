/*
 * Loads an audio clip and plays it as music, voice or a sound effect, or stops the matching
 * channel when isPlay is false. Allocate parses every setting from text and fills in defaults.
 * OnStart starts an asynchronous load. Depending on waitFinished, the action finishes right before
 * playback starts or later from the player's completion callback. The ActionID captured in OnStart
 * keeps a late callback from finishing a later use of the same pooled object. Deinit recycles the
 * loader and returns the object to the pool.
 */
using QFramework;
using System;
using UnityEngine;

namespace QFramework
{
    /// <summary>
    /// 声音Action
    /// </summary>
    internal class AudioAction : IAction
    {
        private static readonly SimpleObjectPool<AudioAction> mPool =
                new SimpleObjectPool<AudioAction>(() => new AudioAction(), null, 10);
        private AudioAction()
        {

        }
        public string path;
        public string audioType;
        private bool loop;
        public bool waitFinished = true;
        private float volume;
        private bool isPlay = true;
        public System.Action OnFinished { get; set; }

        private ResLoader loader;

        /// <summary>
        /// Parsing rules: an unparsable loop gives false. An unparsable waitFinished or isPlay
        /// gives true. A null or empty volume takes the music volume setting, and any other
        /// unparsable volume gives 0. Example: volume "0.5" gives 0.5, while "abc" gives 0.
        /// </summary>
        public static AudioAction Allocate(string path, 
            string audioType, 
            string loop,
            string waitFinished,
            string volume,
            string isPlay,
            Action OnFinished = null)
        {
            AudioAction action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.path = path;
            action.audioType = audioType;
            // bool.TryParse writes false on failure, so a missing or invalid loop means no
            // looping.
            bool.TryParse(loop, out action.loop);
            if (!bool.TryParse(waitFinished, out action.waitFinished))
            {
                action.waitFinished = true;
            }
            action.OnFinished = OnFinished;
            if (!bool.TryParse(isPlay, out action.isPlay))
            {
                action.isPlay = true;
            }
            if(string.IsNullOrEmpty(volume))
            {
                // The music volume setting is the fallback for every audio type, including Voice
                // and Sound.
                action.volume = AudioKit.Settings.MusicVolume.Value;
            }
            else
            {
                float.TryParse(volume, out action.volume);
            }
            return action;
        }


        public ulong ActionID { get; set; }

        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            if (isPlay)
            {
                // 播放中被回收又被申请时 ActionID 会变：旧声音的结束不再结束新的这次使用
                var id = ActionID;
                // A new loader is allocated on each start. Deinit recycles whichever one is held.
                loader = ResLoader.Allocate();
                // The path is relative to Global.audioPath, and the combined string is converted
                // to a resource name before loading.
                string temp = Global.audioPath + path;
                loader.Add2Load(temp.ToLocalAudioResName(), (bool success, IRes res) =>
                {
                    if (success)
                    {
                        AudioClip clip = res.Asset.As<AudioClip>();
                        switch (audioType)
                        {
                            case "Music":
                                // With waitFinished set, completion is deferred to the player's
                                // finished callback. That callback only acts if the object still
                                // has the ID captured at start.
                                if (waitFinished)
                                {
                                    AudioKit.PlayMusic(clip, loop, null, () => { if (ActionID == id) OnPlayFinished(); });
                                }
                                else
                                {
                                    // Without waitFinished, the action is marked finished before
                                    // playback begins.
                                    this.Finish();
                                    AudioKit.PlayMusic(clip, loop, null, null);
                                }
                            break;

                            case "Voice":
                                if (waitFinished)
                                {
                                    AudioKit.PlayVoice(clip, loop, null, () => { if (ActionID == id) OnPlayFinished(); });
                                }
                                else
                                {
                                    this.Finish();
                                    AudioKit.PlayVoice(clip, loop, null, null);
                                }
                                break;

                            case "Sound":
                                if (waitFinished)
                                {
                                    // PlaySound's result is null-checked before the volume is set,
                                    // so a null player skips the volume call.
                                    AudioKit.PlaySound(clip,loop, p => { if (ActionID == id) OnSoundPlayFinished(p); })?.SetVolume(volume);
                                }
                                else
                                {
                                    this.Finish();
                                    AudioKit.PlaySound(clip, loop)?.SetVolume(volume);
                                }
                                break;

                            default:
                                break;
                        }
                        //音量：未给出时取设置里的音量
                        (audioType == "Music" ? AudioKit.MusicPlayer : audioType == "Voice" ? AudioKit.VoicePlayer : null)?.SetVolume(volume);
                    }
                    else
                    {
                        // A failed load still finishes the action, so whatever is waiting on it
                        // does not stall.
                        this.Finish();
                    }
                });
                loader.LoadAsync();
            }
            else
            {
                // When isPlay is false, nothing is loaded. The named channel is stopped, where
                // Sound stops all sound effects, and the action finishes immediately.
                switch (audioType)
                {
                    case "Music":
                        AudioKit.StopMusic();
                        break;

                    case "Voice":
                        AudioKit.StopVoice();
                        break;

                    case "Sound":
                        AudioKit.StopAllSound();
                        break;

                    default:
                        break;
                }
                this.Finish();
            }
        }

        public void OnPlayFinished()
        {
            Debug.LogError($"OnPlayFinished");
            this.Finish();
        }
        /// <summary>
        /// Adapts to the callback signature PlaySound expects. The player argument is ignored.
        /// </summary>
        public void OnSoundPlayFinished(AudioPlayer player)
        {
            OnPlayFinished();
        }
        /// <summary>
        /// Completion is entirely callback-driven, so nothing happens per frame.
        /// </summary>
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
            if (Deinited)
            {
                return;
            }
            OnFinished = null;
            Deinited = true;
            // The loader is null when OnStart never ran or when isPlay was false.
            loader?.Recycle2Cache();
            loader = null;
            mPool.Recycle(this);
        }

        public bool Deinited { get; set; }
    }
}
