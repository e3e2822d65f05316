/*
 * Recolours this object's MeshRenderer material to an on or off colour but keeps the material's
 * current alpha; the renderer is looked up once in Awake.
 */
using UnityEngine;

public class ObjectColorToggle : MonoBehaviour
{
    public Color isOnColor = new Color(0, 1, 1);
    public Color isOffColor = new Color(1, 1, 1);

    private MeshRenderer mesh;

    void Awake()
    {
        mesh = gameObject.GetComponent<MeshRenderer>();
    }

    public void SetColor(bool isOn)
    {
        var oriA = mesh.material.color.a;
        if (isOn)
        {
            // With a current alpha of 0.4, switching on gives (0, 1, 1, 0.4) with the default
            // colour.
            isOnColor.a = oriA;
            mesh.material.color = isOnColor;
        }
        else
        {
            isOffColor.a = oriA;
            mesh.material.color = isOffColor;
        }
    }
}
