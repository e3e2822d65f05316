/*
 * Fills a Word template with values from a JSON object and saves the result as a new .docx file.
 * Writer reads the JSON into a name-to-text map, copies the template bytes into a memory stream,
 * opens that stream with the OpenXml SDK and runs Fill over the body, every header part and every
 * footer part. Fill joins each paragraph's Text nodes into one string and finds {name}
 * placeholders that have a key in the map. Replace then edits the Text nodes in place, so
 * formatting runs are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// 实验报告导出：用成绩数据（LabReprotData 的 json）填写 Word 模板 Global.reportDemoPath，
/// 保存到 Global.reportPath 下
/// 模板里的占位符写成 {字段名}，例如 {realname}、{biaobencaiji_1_buzhou_1}（与 WebGL 页面填写同一个模板的写法一致）
/// （原来用 Aspose.Words，收费，改用 DocumentFormat.OpenXml）
/// </summary>
public static class AsposeHelper
{
    /// <summary>
    /// Group 1 captures the name between the braces; only word characters match, so a name with a
    /// space or hyphen is never treated as a placeholder.
    /// </summary>
    private static readonly Regex FieldRegex = new Regex(@"\{(\w+)\}");

    /// <summary>
    /// 填写报告并保存，完成后回调
    /// </summary>
    /// <param name="json">LabReprotData 的 json</param>
    /// <param name="onDone">完成回调（失败也会回调）</param>
    public static void Writer(string json, Action onDone)
    {
        // Any failure (bad JSON, missing template, write error) is caught and logged, so onDone
        // below still runs once either way.
        try
        {
            var fields = ReadFields(json);
            var bytes = File.ReadAllBytes(Global.reportDemoPath);
            // The edits happen on an in-memory copy, and the template file on disk is only read;
            // the stream is created empty so it can grow as edited parts are written back.
            using (var stream = new MemoryStream())
            {
                stream.Write(bytes, 0, bytes.Length);
                // The document is disposed before stream.ToArray runs, because disposing is what
                // writes the edited parts into the stream.
                using (var doc = WordprocessingDocument.Open(stream, true))
                {
                    var main = doc.MainDocumentPart;
                    Fill(main.Document, fields);
                    foreach (var header in main.HeaderParts) Fill(header.Header, fields);
                    foreach (var footer in main.FooterParts) Fill(footer.Footer, fields);
                }

                Directory.CreateDirectory(Global.reportPath);
                string name = fields.TryGetValue("realname", out var realname) && !string.IsNullOrEmpty(realname)
                    ? realname
                    : "实验报告";
                // Characters not allowed in file names become underscores, e.g. "a/b" becomes
                // "a_b"; the timestamp then keeps names apart down to the second.
                foreach (var c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
                string path = Path.Combine(Global.reportPath, name + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".docx");
                File.WriteAllBytes(path, stream.ToArray());
                Debug.Log("实验报告已保存:" + path);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("实验报告导出失败:" + e.Message);
        }

        onDone?.Invoke();
    }

    /// <summary>
    /// json 的字段 -> 文本（null 为空字符串）
    /// </summary>
    private static Dictionary<string, string> ReadFields(string json)
    {
        var fields = new Dictionary<string, string>();
        // Null or empty json gives an empty map, so no placeholder matches and the template is
        // saved with its braces intact.
        if (string.IsNullOrEmpty(json)) return fields;
        foreach (var prop in JObject.Parse(json).Properties())
        {
            // A JSON null becomes "" so its placeholder is erased; a string gives its raw text, a
            // number its text form, and an object or array its JSON text.
            fields[prop.Name] = prop.Value.Type == JTokenType.Null ? "" : prop.Value.ToString();
        }

        return fields;
    }

    /// <summary>
    /// 替换一个部件里所有段落的占位符
    /// Word 常把一段文字拆成多个 Run，占位符可能跨 Run，所以按段落拼起来找，再把替换写回第一个 Run
    /// </summary>
    private static void Fill(OpenXmlElement root, Dictionary<string, string> fields)
    {
        if (root == null) return;
        // ToList takes a snapshot of the paragraphs before any Text node is changed.
        foreach (var paragraph in root.Descendants<Paragraph>().ToList())
        {
            // Text nodes in document order; positions in the joined string map back to them by
            // running length in Replace.
            var texts = paragraph.Descendants<Text>().ToList();
            if (texts.Count == 0) continue;
            var full = string.Concat(texts.Select(t => t.Text));
            // Placeholders with no matching field are left in the document as written.
            var matches = FieldRegex.Matches(full).Cast<Match>()
                .Where(m => fields.ContainsKey(m.Groups[1].Value)).ToList();
            //从后往前替换，前面的位置不变
            for (int i = matches.Count - 1; i >= 0; i--)
            {
                // Example: full "{a} {b}" with a→"X", b→"YY": b at index 4 is replaced first, so
                // a's index 0 is still right; going forward would shift later indices whenever a
                // value's length differs from its placeholder's.
                Replace(texts, matches[i].Index, matches[i].Length, fields[matches[i].Groups[1].Value]);
            }
        }
    }

    /// <summary>
    /// 把段落文字中 [start, start+length) 替换为 value：写进起点所在的 Text，其余 Text 删掉被覆盖的字符
    /// </summary>
    private static void Replace(List<Text> texts, int start, int length, string value)
    {
        // offset is where the current node starts in the joined string. Example: nodes "ab{re" and
        // "alname}", start 2, length 10: the first spans 0–5 and becomes "ab"+value; the second
        // spans 5–12 and is cut to "".
        int end = start + length;
        int offset = 0;
        bool written = false;
        foreach (var text in texts)
        {
            string s = text.Text;
            int from = offset, to = offset + s.Length;
            offset = to;
            // Nodes wholly before or after the range are left untouched.
            if (to <= start || from >= end) continue;
            int cutStart = Math.Max(start, from) - from;
            int cutEnd = Math.Min(end, to) - from;
            var sb = new StringBuilder();
            sb.Append(s, 0, cutStart);
            // Only the first overlapping node receives the value; later overlapping nodes just
            // lose the placeholder characters they held.
            if (!written)
            {
                sb.Append(value);
                written = true;
            }

            sb.Append(s, cutEnd, s.Length - cutEnd);
            text.Text = sb.ToString();
            // Preserve keeps leading and trailing spaces in the new text, which Word would
            // otherwise drop.
            text.Space = SpaceProcessingModeValues.Preserve;
        }
    }
}
