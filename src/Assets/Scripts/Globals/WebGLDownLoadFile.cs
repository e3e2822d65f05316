/*
 * Downloads a template file from the path in Global.reportDemoPath and passes its bytes, together
 * with a caller-supplied JSON string, to a function on the browser side of a WebGL build. Control
 * runs from Download into a coroutine, which waits for the UnityWebRequest to finish and then
 * calls DownloadDocx, which in turn calls the native WebGLDownloadWord import. The JSON string
 * arrives already built and is forwarded unchanged. LabReprotData declares a flat record of public
 * string fields grouped by prefix and number, with no logic of its own. The only state the class
 * holds is what its MonoSingleton base provides.
 */
using QFramework;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Being [System.Serializable] with only public string fields, every field is visible to Unity's
/// JsonUtility, and each field name becomes a JSON key exactly as written. Renaming a field
/// therefore changes the key in any JSON made from or read into this class.
/// </summary>
[System.Serializable]
public class LabReprotData
{
    /// <summary>
    /// A single string that sits outside all the numbered groups below.
    /// </summary>
    public string realname;
    /// <summary>
    /// The xuanzeti fields form one series numbered 1 through 15, one string per number.
    /// </summary>
    public string xuanzeti_1;
    public string xuanzeti_2;
    public string xuanzeti_3;
    public string xuanzeti_4;
    public string xuanzeti_5;
    public string xuanzeti_6;
    public string xuanzeti_7;
    public string xuanzeti_8;
    public string xuanzeti_9;
    public string xuanzeti_10;
    public string xuanzeti_11;
    public string xuanzeti_12;
    public string xuanzeti_13;
    public string xuanzeti_14;
    public string xuanzeti_15;
    /// <summary>
    /// Each biaobencaiji group has a name and a shijian field followed by numbered steps, each a
    /// buzhou, jilu, image and daan quartet. Group 1 has five steps (1–5), and groups 2 through 6
    /// have four steps each.
    /// </summary>
    public string biaobencaiji_1_name;
    public string biaobencaiji_1_shijian;
    public string biaobencaiji_1_buzhou_1;
    public string biaobencaiji_1_jilu_1;
    public string biaobencaiji_1_image_1;
    public string biaobencaiji_1_daan_1;
    public string biaobencaiji_1_buzhou_2;
    public string biaobencaiji_1_jilu_2;
    public string biaobencaiji_1_image_2;
    public string biaobencaiji_1_daan_2;
    public string biaobencaiji_1_buzhou_3;
    public string biaobencaiji_1_jilu_3;
    public string biaobencaiji_1_image_3;
    public string biaobencaiji_1_daan_3;
    public string biaobencaiji_1_buzhou_4;
    public string biaobencaiji_1_jilu_4;
    public string biaobencaiji_1_image_4;
    public string biaobencaiji_1_daan_4;
    public string biaobencaiji_1_buzhou_5;
    public string biaobencaiji_1_jilu_5;
    public string biaobencaiji_1_image_5;
    public string biaobencaiji_1_daan_5;
    public string biaobencaiji_2_name;
    public string biaobencaiji_2_shijian;
    public string biaobencaiji_2_buzhou_1;
    public string biaobencaiji_2_jilu_1;
    public string biaobencaiji_2_image_1;
    public string biaobencaiji_2_daan_1;
    public string biaobencaiji_2_buzhou_2;
    public string biaobencaiji_2_jilu_2;
    public string biaobencaiji_2_image_2;
    public string biaobencaiji_2_daan_2;
    public string biaobencaiji_2_buzhou_3;
    public string biaobencaiji_2_jilu_3;
    public string biaobencaiji_2_image_3;
    public string biaobencaiji_2_daan_3;
    public string biaobencaiji_2_buzhou_4;
    public string biaobencaiji_2_jilu_4;
    public string biaobencaiji_2_image_4;
    public string biaobencaiji_2_daan_4;
    public string biaobencaiji_3_name;
    public string biaobencaiji_3_shijian;
    public string biaobencaiji_3_buzhou_1;
    public string biaobencaiji_3_jilu_1;
    public string biaobencaiji_3_image_1;
    public string biaobencaiji_3_daan_1;
    public string biaobencaiji_3_buzhou_2;
    public string biaobencaiji_3_jilu_2;
    public string biaobencaiji_3_image_2;
    public string biaobencaiji_3_daan_2;
    public string biaobencaiji_3_buzhou_3;
    public string biaobencaiji_3_jilu_3;
    public string biaobencaiji_3_image_3;
    public string biaobencaiji_3_daan_3;
    public string biaobencaiji_3_buzhou_4;
    public string biaobencaiji_3_jilu_4;
    public string biaobencaiji_3_image_4;
    public string biaobencaiji_3_daan_4;
    public string biaobencaiji_4_name;
    public string biaobencaiji_4_shijian;
    public string biaobencaiji_4_buzhou_1;
    public string biaobencaiji_4_jilu_1;
    public string biaobencaiji_4_image_1;
    public string biaobencaiji_4_daan_1;
    public string biaobencaiji_4_buzhou_2;
    public string biaobencaiji_4_jilu_2;
    public string biaobencaiji_4_image_2;
    public string biaobencaiji_4_daan_2;
    public string biaobencaiji_4_buzhou_3;
    public string biaobencaiji_4_jilu_3;
    public string biaobencaiji_4_image_3;
    public string biaobencaiji_4_daan_3;
    public string biaobencaiji_4_buzhou_4;
    public string biaobencaiji_4_jilu_4;
    public string biaobencaiji_4_image_4;
    public string biaobencaiji_4_daan_4;
    public string biaobencaiji_5_name;
    public string biaobencaiji_5_shijian;
    public string biaobencaiji_5_buzhou_1;
    public string biaobencaiji_5_jilu_1;
    public string biaobencaiji_5_image_1;
    public string biaobencaiji_5_daan_1;
    public string biaobencaiji_5_buzhou_2;
    public string biaobencaiji_5_jilu_2;
    public string biaobencaiji_5_image_2;
    public string biaobencaiji_5_daan_2;
    public string biaobencaiji_5_buzhou_3;
    public string biaobencaiji_5_jilu_3;
    public string biaobencaiji_5_image_3;
    public string biaobencaiji_5_daan_3;
    public string biaobencaiji_5_buzhou_4;
    public string biaobencaiji_5_jilu_4;
    public string biaobencaiji_5_image_4;
    public string biaobencaiji_5_daan_4;
    public string biaobencaiji_6_name;
    public string biaobencaiji_6_shijian;
    public string biaobencaiji_6_buzhou_1;
    public string biaobencaiji_6_jilu_1;
    public string biaobencaiji_6_image_1;
    public string biaobencaiji_6_daan_1;
    public string biaobencaiji_6_buzhou_2;
    public string biaobencaiji_6_jilu_2;
    public string biaobencaiji_6_image_2;
    public string biaobencaiji_6_daan_2;
    public string biaobencaiji_6_buzhou_3;
    public string biaobencaiji_6_jilu_3;
    public string biaobencaiji_6_image_3;
    public string biaobencaiji_6_daan_3;
    public string biaobencaiji_6_buzhou_4;
    public string biaobencaiji_6_jilu_4;
    public string biaobencaiji_6_image_4;
    public string biaobencaiji_6_daan_4;
    /// <summary>
    /// The biaobenzhizuo groups have a name but no shijian field, and their steps are jilu, image
    /// and daan triples with no buzhou. The groups differ in length: group 1 has steps 1–5, groups
    /// 2 and 3 have steps 1–3, and group 4 has steps 1–13.
    /// </summary>
    public string biaobenzhizuo_1_name;
    public string biaobenzhizuo_1_jilu_1;
    public string biaobenzhizuo_1_image_1;
    public string biaobenzhizuo_1_daan_1;
    public string biaobenzhizuo_1_jilu_2;
    public string biaobenzhizuo_1_image_2;
    public string biaobenzhizuo_1_daan_2;
    public string biaobenzhizuo_1_jilu_3;
    public string biaobenzhizuo_1_image_3;
    public string biaobenzhizuo_1_daan_3;
    public string biaobenzhizuo_1_jilu_4;
    public string biaobenzhizuo_1_image_4;
    public string biaobenzhizuo_1_daan_4;
    public string biaobenzhizuo_1_jilu_5;
    public string biaobenzhizuo_1_image_5;
    public string biaobenzhizuo_1_daan_5;
    public string biaobenzhizuo_2_name;
    public string biaobenzhizuo_2_jilu_1;
    public string biaobenzhizuo_2_image_1;
    public string biaobenzhizuo_2_daan_1;
    public string biaobenzhizuo_2_jilu_2;
    public string biaobenzhizuo_2_image_2;
    public string biaobenzhizuo_2_daan_2;
    public string biaobenzhizuo_2_jilu_3;
    public string biaobenzhizuo_2_image_3;
    public string biaobenzhizuo_2_daan_3;
    public string biaobenzhizuo_3_name;
    public string biaobenzhizuo_3_jilu_1;
    public string biaobenzhizuo_3_image_1;
    public string biaobenzhizuo_3_daan_1;
    public string biaobenzhizuo_3_jilu_2;
    public string biaobenzhizuo_3_image_2;
    public string biaobenzhizuo_3_daan_2;
    public string biaobenzhizuo_3_jilu_3;
    public string biaobenzhizuo_3_image_3;
    public string biaobenzhizuo_3_daan_3;
    public string biaobenzhizuo_4_name;
    public string biaobenzhizuo_4_jilu_1;
    public string biaobenzhizuo_4_image_1;
    public string biaobenzhizuo_4_daan_1;
    public string biaobenzhizuo_4_jilu_2;
    public string biaobenzhizuo_4_image_2;
    public string biaobenzhizuo_4_daan_2;
    public string biaobenzhizuo_4_jilu_3;
    public string biaobenzhizuo_4_image_3;
    public string biaobenzhizuo_4_daan_3;
    public string biaobenzhizuo_4_jilu_4;
    public string biaobenzhizuo_4_image_4;
    public string biaobenzhizuo_4_daan_4;
    public string biaobenzhizuo_4_jilu_5;
    public string biaobenzhizuo_4_image_5;
    public string biaobenzhizuo_4_daan_5;
    public string biaobenzhizuo_4_jilu_6;
    public string biaobenzhizuo_4_image_6;
    public string biaobenzhizuo_4_daan_6;
    public string biaobenzhizuo_4_jilu_7;
    public string biaobenzhizuo_4_image_7;
    public string biaobenzhizuo_4_daan_7;
    public string biaobenzhizuo_4_jilu_8;
    public string biaobenzhizuo_4_image_8;
    public string biaobenzhizuo_4_daan_8;
    public string biaobenzhizuo_4_jilu_9;
    public string biaobenzhizuo_4_image_9;
    public string biaobenzhizuo_4_daan_9;
    public string biaobenzhizuo_4_jilu_10;
    public string biaobenzhizuo_4_image_10;
    public string biaobenzhizuo_4_daan_10;
    public string biaobenzhizuo_4_jilu_11;
    public string biaobenzhizuo_4_image_11;
    public string biaobenzhizuo_4_daan_11;
    public string biaobenzhizuo_4_jilu_12;
    public string biaobenzhizuo_4_image_12;
    public string biaobenzhizuo_4_daan_12;
    public string biaobenzhizuo_4_jilu_13;
    public string biaobenzhizuo_4_image_13;
    public string biaobenzhizuo_4_daan_13;

    /// <summary>
    /// An image field that belongs to no numbered biaobenzhizuo group or step.
    /// </summary>
    public string biaobenzhizuo_diechihua_image;

    /// <summary>
    /// A single kunchongjiepou group with a name and three buzhou, jilu, image and daan quartets,
    /// numbered 1–3.
    /// </summary>
    public string kunchongjiepou_1_name;
    public string kunchongjiepou_1_buzhou_1;
    public string kunchongjiepou_1_jilu_1;
    public string kunchongjiepou_1_image_1;
    public string kunchongjiepou_1_daan_1;
    public string kunchongjiepou_1_buzhou_2;
    public string kunchongjiepou_1_jilu_2;
    public string kunchongjiepou_1_image_2;
    public string kunchongjiepou_1_daan_2;
    public string kunchongjiepou_1_buzhou_3;
    public string kunchongjiepou_1_jilu_3;
    public string kunchongjiepou_1_image_3;
    public string kunchongjiepou_1_daan_3;
}

/// <summary>
/// Derives from QFramework's MonoSingleton, so callers reach it as one shared component. Because it
/// is a MonoBehaviour, it can run the download coroutine.
/// </summary>
public class WebGLDownLoadFile : MonoSingleton<WebGLDownLoadFile>
{
    /// <summary>
    /// With "__Internal", the call binds to JavaScript linked into the WebGL player rather than to
    /// a native library. The entry point therefore resolves only in a WebGL build. It shares its
    /// name with the private coroutine below, and C# picks the overload by argument types: (byte[],
    /// int, string) here versus (string).
    /// </summary>
    [DllImport("__Internal", EntryPoint = "WebGLDownloadWord")]
    private static extern void WebGLDownloadWord(byte[] array, int size, string reportjson);

    /// <summary>
    /// Returns at once and does the work over later frames. StartCoroutine needs this component's
    /// game object to be active, and the JSON is carried unchanged to the JavaScript call once the
    /// template has loaded.
    /// </summary>
    public void Download(string json)
    {
        StartCoroutine(WebGLDownloadWord(json));
    }

    /// <summary>
    /// Suspends on SendWebRequest until the GET finishes, then goes down one of two branches. On
    /// failure it only logs, so the JSON is dropped and no download happens. On success it passes
    /// the raw response body to DownloadDocx.
    /// </summary>
    private IEnumerator WebGLDownloadWord(string json)
    {
        var request = UnityWebRequest.Get(Global.reportDemoPath);
        yield return request.SendWebRequest();
        // UnityWebRequest sets error to a non-empty message on a connection failure or an HTTP
        // error status, so a missing template takes this branch instead of forwarding an error
        // page.
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.Log("错误路径:" + request.error);
        }
        else
        {
            // downloadHandler.data is the whole response body as bytes, passed as-is with no check
            // of its size or content type.
            DownloadDocx(request.downloadHandler.data, json);
        }
        // Runs after both branches, so the request's native resources are freed whether or not the
        // fetch succeeded.
        request.Dispose();
    }

    /// <summary>
    /// Public, so callers that already hold file bytes can skip the fetch. bytes must not be null,
    /// because bytes.Length is read before the call.
    /// </summary>
    public void DownloadDocx(byte[] bytes, string reportjson)
    {
        // On the JavaScript side a marshalled byte[] arrives as a pointer into the WebGL heap with
        // no length attached, so the length goes along explicitly. For example, a 20,480-byte
        // template is sent with size 20480, and the script reads that many bytes from the pointer.
        WebGLDownloadWord(bytes, bytes.Length, reportjson);
    }
}
