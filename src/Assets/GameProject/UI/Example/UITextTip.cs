/*
 * Holds the values given when a text tip opens: its text, audio, title, alpha and button labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

namespace QFramework.Example
{
    public class UITextTipData : UIPanelData
    {
        public string text;
        public string audio;
        public string title;
        public float alpha;
        public List<string> btns;
    }
}
