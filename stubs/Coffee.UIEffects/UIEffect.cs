// Stand-in for Coffee.UIEffects: the project only imports the namespace (`using Coffee.UIEffects;`) and calls
// none of its members; UIEffect holds its main factors as plain state so a view can carry one.
using UnityEngine;

namespace Coffee.UIEffects
{
    public class UIEffect : MonoBehaviour
    {
        public float colorFactor = 1f;
        public float blurFactor = 1f;
    }
}
