/*
 * Holds the mouse move speed as a float stored in PlayerPrefs under MOUSE_MOVE_SPEED, with a
 * default of 0.05.
 */
using QFramework;
using UnityEngine;

public class APPSetting 
{
    public static string MOUSE_MOVE_SPEED = "MOUSE_MOVE_SPEED";
    public PlayerPrefsFloatProperty MouseMoveSpeed {  get; set; }

    public APPSetting()
    {
        MouseMoveSpeed = new PlayerPrefsFloatProperty(MOUSE_MOVE_SPEED, 0.05f);
    }
}
