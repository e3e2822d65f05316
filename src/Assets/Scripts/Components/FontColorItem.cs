/*
 * Copies the inspector glow settings into this text's TextMeshPro font material once in Awake and
 * turns the glow keyword on, so editing the fields later has no effect.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FontColorItem : MonoBehaviour
{
    public Color Glowcolor;
    public float offset=0;
    public float inner;
    public float outer;
    public float power;

    private void Awake()
    {
        var mat = GetComponent<TextMeshProUGUI>().fontMaterial;
        mat.SetColor("_GlowColor",Glowcolor);
        mat.SetFloat("_GlowOffset",offset);
        mat.SetFloat("_GlowInner",inner);
        mat.SetFloat("_GlowOuter",outer);
        mat.SetFloat("_GlowPower",power);
        mat.EnableKeyword("GLOW_ON");
    }
}
