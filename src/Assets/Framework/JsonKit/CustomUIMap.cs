/*
 * Keeps a single static string-to-Type map that all instances share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XMLTool
{
    //这个用于XML式自定义开发的Unity内置组件
    public class CustomUIMap : MonoBehaviour
    {
        public static readonly Dictionary<string, Type> typeDict = new();
    }
}
