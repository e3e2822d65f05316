/*
 * Panel data for the point-question panel, carrying a single paths string.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;




using UnityEngine.Events;

namespace QFramework.Example
{
    public class UIPointQuestionData : UIPanelData
    {
        public string paths;
        public UIPointQuestionData()
        {
            
        }
    }
}
