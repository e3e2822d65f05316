// Stand-in for HighlightPlus (HighlightEffect, HighlightTrigger, Visibility): the highlight state the
// project sets, kept as plain state (nothing is rendered).
using UnityEngine;

namespace HighlightPlus
{
    public enum Visibility { Normal, AlwaysOnTop, OnlyWhenOccluded }

    public class HighlightEffect : MonoBehaviour
    {
        [SerializeField] bool _highlighted;
        /// <summary>Whether the object is shown highlighted.</summary>
        public bool highlighted { get => _highlighted; set => SetHighlighted(value); }

        public float outline = 1f;
        public Color outlineColor = Color.black;
        public bool constantWidth = true;
        public Visibility outlineVisibility = Visibility.Normal;
        public bool outlineIndependent;

        public void SetHighlighted(bool state) => _highlighted = state;
    }

    /// <summary>Highlights the object's HighlightEffect while the mouse is over it (when enabled).</summary>
    [RequireComponent(typeof(HighlightEffect))]
    public class HighlightTrigger : MonoBehaviour
    {
        public bool highlightOnHover = true;

        void OnMouseEnter()
        {
            if (!isActiveAndEnabled || !highlightOnHover) return;
            var effect = GetComponent<HighlightEffect>();
            if (effect != null) effect.SetHighlighted(true);
        }

        void OnMouseExit()
        {
            if (!isActiveAndEnabled || !highlightOnHover) return;
            var effect = GetComponent<HighlightEffect>();
            if (effect != null) effect.SetHighlighted(false);
        }
    }
}
