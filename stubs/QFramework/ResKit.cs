// Stand-in for QFramework's ResKit: ResLoader (Allocate, Add2Load + LoadAsync, LoadSync, Recycle2Cache),
// IRes/LocalTextRes, and the resource-name helpers the project builds (ToLocalAudioResName,
// ToLocalTextResName, ToNetImageResName). Those names point at files (under the data folder): audio files
// become AudioClips (length read from a WAV header / estimated for MP3), text files LocalTextRes.text,
// images Texture2Ds (size read from PNG/JPEG headers). Any other name is a Resources path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace QFramework
{
    public enum ResState
    {
        Waiting,
        Loading,
        Ready,
        Failed,
    }

    public interface IRes
    {
        string AssetName { get; }
        Object Asset { get; }
        ResState State { get; }
    }

    public class Res : IRes
    {
        public string AssetName { get; internal set; }
        public Object Asset { get; internal set; }
        public ResState State { get; internal set; } = ResState.Waiting;
        public override string ToString() => "Res(" + AssetName + ", " + State + ")";
    }

    /// <summary>A text file loaded by path (name made with ToLocalTextResName).</summary>
    public class LocalTextRes : Res
    {
        public string text { get; internal set; }
    }

    public static class LocalAudioResUtil
    {
        public const string Prefix = "localaudio://";
        public static string ToLocalAudioResName(this string filePath) => Prefix + filePath;
    }

    public static class LocalTextResUtil
    {
        public const string Prefix = "localtext://";
        public static string ToLocalTextResName(this string filePath) => Prefix + filePath;
    }

    public static class NetImageResUtil
    {
        public const string Prefix = "netimage://";
        public static string ToNetImageResName(this string urlOrPath) => Prefix + urlOrPath;
    }

    public class ResLoader
    {
        class Request
        {
            public string name;
            public Type type;
            public Action<bool, IRes> listener;
        }

        readonly List<Request> mWaiting = new List<Request>();
        readonly List<IRes> mLoaded = new List<IRes>();
        int mGeneration;

        static readonly List<Action> mNextFrame = new List<Action>();
        static bool mHooked;

        /// <summary>
        /// Each call builds a new loader here, while ResKit takes ResLoader instances from an
        /// object pool.
        /// </summary>
        public static ResLoader Allocate() => new ResLoader();

        public void Add2Load(string assetName, Action<bool, IRes> listener = null, bool lastOrder = true) =>
            Add(assetName, null, listener, lastOrder);

        public void Add2Load<T>(string assetName, Action<bool, IRes> listener = null, bool lastOrder = true) where T : Object =>
            Add(assetName, typeof(T), listener, lastOrder);

        void Add(string assetName, Type type, Action<bool, IRes> listener, bool lastOrder)
        {
            var r = new Request { name = assetName, type = type, listener = listener };
            if (lastOrder) mWaiting.Add(r); else mWaiting.Insert(0, r);
        }

        /// <summary>Loads what was added, on the next frame: each Add2Load listener in order, then onAllLoaded.</summary>
        public void LoadAsync(Action onAllLoaded = null)
        {
            var batch = mWaiting.ToArray();
            mWaiting.Clear();
            var generation = mGeneration;
            // The whole batch is loaded synchronously inside one PlayerLoop update on the next
            // frame, and no Res ever passes through the Loading state; ResKit loads asynchronously
            // and can spread the work over several frames.
            NextFrame(() =>
            {
                if (generation != mGeneration) return;          // recycled meanwhile
                foreach (var r in batch)
                {
                    if (generation != mGeneration) return;
                    var res = Load(r.name, r.type);
                    mLoaded.Add(res);
                    try { r.listener?.Invoke(res.State == ResState.Ready, res); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                if (generation != mGeneration) return;
                try { onAllLoaded?.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
            });
        }

        public T LoadSync<T>(string assetName) where T : Object
        {
            var res = Load(assetName, typeof(T));
            mLoaded.Add(res);
            return res.Asset as T;
        }

        /// <summary>Drops what this loader holds and cancels loads not yet done (their listeners are not called).</summary>
        public void Recycle2Cache()
        {
            // Only the lists are cleared and pending callbacks are cancelled by the generation
            // bump; assets are not released or unloaded here, unlike ResKit, which releases its
            // references to the loaded resources.
            mGeneration++;
            mWaiting.Clear();
            mLoaded.Clear();
        }

        static void NextFrame(Action a)
        {
            if (!mHooked)
            {
                mHooked = true;
                PlayerLoop.OnUpdate += () =>
                {
                    if (mNextFrame.Count == 0) return;
                    var now = mNextFrame.ToArray();
                    mNextFrame.Clear();
                    foreach (var x in now) x();
                };
            }
            mNextFrame.Add(a);
        }

        // ---------------------------------------------------------------- loading

        static IRes Load(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return new Res { AssetName = name, State = ResState.Failed };
            if (name.StartsWith(LocalTextResUtil.Prefix)) return LoadText(name, name.Substring(LocalTextResUtil.Prefix.Length));
            if (name.StartsWith(LocalAudioResUtil.Prefix)) return LoadFile(name, name.Substring(LocalAudioResUtil.Prefix.Length), LoadAudio);
            if (name.StartsWith(NetImageResUtil.Prefix)) return LoadFile(name, name.Substring(NetImageResUtil.Prefix.Length), LoadImage);

            var path = name.StartsWith("resources://") ? name.Substring("resources://".Length) : name;
            // Unprefixed names go straight to Resources.Load, with GameObject as the type when
            // none is given; ResKit resolves such names through its AssetBundle setup.
            var asset = Resources.Load(path, type ?? typeof(GameObject));
            if (asset == null) Debug.LogWarning("ResKit: no resource \"" + path + "\"");
            return new Res { AssetName = name, Asset = asset, State = asset != null ? ResState.Ready : ResState.Failed };
        }

        static string FilePath(string path)
        {
            if (path.StartsWith("file://")) path = path.Substring("file://".Length);
            return path;
        }

        static IRes LoadText(string name, string path)
        {
            var file = FilePath(path);
            if (!File.Exists(file))
            {
                Debug.LogWarning("ResKit: no text file " + file);
                return new LocalTextRes { AssetName = name, State = ResState.Failed };
            }
            var text = File.ReadAllText(file);
            return new LocalTextRes { AssetName = name, text = text, Asset = new TextAsset(text) { name = Path.GetFileNameWithoutExtension(file) }, State = ResState.Ready };
        }

        static IRes LoadFile(string name, string path, Func<string, Object> make)
        {
            var file = FilePath(path);
            if (!File.Exists(file))
            {
                Debug.LogWarning("ResKit: no file " + file);
                return new Res { AssetName = name, State = ResState.Failed };
            }
            Object asset;
            try { asset = make(file); }
            catch (Exception e)
            {
                Debug.LogWarning("ResKit: cannot read " + file + ": " + e.Message);
                return new Res { AssetName = name, State = ResState.Failed };
            }
            return new Res { AssetName = name, Asset = asset, State = ResState.Ready };
        }

        static Object LoadAudio(string file)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            var bytes = File.ReadAllBytes(file);
            if (TryWav(bytes, out var samples, out var channels, out var frequency))
                return AudioClip.Create(name, samples, channels, frequency, false);
            var seconds = Path.GetExtension(file).ToLowerInvariant() == ".mp3" ? Mp3Seconds(bytes) : 0f;
            if (seconds <= 0f) Debug.LogWarning("ResKit: length of " + file + " unknown; the clip lasts 0 s");
            const int rate = 44100;
            // For non-WAV files the length comes only from the MP3 estimate and the clip is always
            // mono at 44100 Hz, whatever the file holds.
            return AudioClip.Create(name, (int)Math.Round(seconds * rate), 1, rate, false);
        }

        /// <summary>Reads a RIFF/WAVE header: the fmt chunk (channels, rate, bits) and the data chunk size.</summary>
        static bool TryWav(byte[] b, out int samples, out int channels, out int frequency)
        {
            samples = 0; channels = 0; frequency = 0;
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return false;
            int bits = 16, dataSize = -1, pos = 12;
            while (pos + 8 <= b.Length)
            {
                var id = Encoding.ASCII.GetString(b, pos, 4);
                var size = BitConverter.ToInt32(b, pos + 4);
                if (id == "fmt " && pos + 24 <= b.Length)
                {
                    channels = BitConverter.ToInt16(b, pos + 10);
                    frequency = BitConverter.ToInt32(b, pos + 12);
                    bits = BitConverter.ToInt16(b, pos + 22);
                }
                else if (id == "data")
                {
                    dataSize = Math.Min(size < 0 ? int.MaxValue : size, b.Length - pos - 8);
                    break;
                }
                if (size < 0) break;
                pos += 8 + size + (size & 1);
            }
            if (channels <= 0 || frequency <= 0 || dataSize < 0) return false;
            var frameBytes = Math.Max(1, channels * Math.Max(1, bits / 8));
            samples = dataSize / frameBytes;
            return true;
        }

        /// <summary>Estimate from the first MPEG audio frame's bit rate (constant bit rate assumed).</summary>
        static float Mp3Seconds(byte[] b)
        {
            int pos = 0;
            if (b.Length > 10 && b[0] == 'I' && b[1] == 'D' && b[2] == '3')
                pos = 10 + ((b[6] & 0x7f) << 21 | (b[7] & 0x7f) << 14 | (b[8] & 0x7f) << 7 | (b[9] & 0x7f));
            int[] v1l3 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 };
            int[] v2l3 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160, 0 };
            for (; pos + 4 <= b.Length; pos++)
            {
                if (b[pos] != 0xFF || (b[pos + 1] & 0xE0) != 0xE0) continue;
                var version = (b[pos + 1] >> 3) & 3;   // 3 = MPEG1
                var layer = (b[pos + 1] >> 1) & 3;     // 1 = Layer III
                var index = (b[pos + 2] >> 4) & 15;
                if (layer != 1 || version == 1 || index == 0 || index == 15) continue;
                var kbps = version == 3 ? v1l3[index] : v2l3[index];
                return (b.Length - pos) * 8f / (kbps * 1000f);
            }
            return 0f;
        }

        static Object LoadImage(string file)
        {
            var bytes = File.ReadAllBytes(file);
            ImageSize(bytes, out var w, out var h);
            // Only the header size is used; the pixels are never decoded into the texture, and the
            // path must be an existing local file, whereas ResKit's net image resource downloads
            // the URL and decodes the image.
            return new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(file) };
        }

        /// <summary>Width and height from a PNG (IHDR) or JPEG (SOFn) header; 2×2 when unknown.</summary>
        static void ImageSize(byte[] b, out int w, out int h)
        {
            w = 2; h = 2;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                return;
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int pos = 2;
                while (pos + 9 < b.Length)
                {
                    if (b[pos] != 0xFF) { pos++; continue; }
                    var marker = b[pos + 1];
                    var len = b[pos + 2] << 8 | b[pos + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = b[pos + 5] << 8 | b[pos + 6];
                        w = b[pos + 7] << 8 | b[pos + 8];
                        return;
                    }
                    pos += 2 + len;
                }
            }
        }
    }
}
