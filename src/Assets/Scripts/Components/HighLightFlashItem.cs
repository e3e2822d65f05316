/*
 * Pulses a HighlightPlus outline width with a DOTween yoyo loop and can send a string event when a
 * finite run ends; Stop kills the tween and clears the highlight.
 */
using DG.Tweening;
using DG.Tweening.Core;
using HighlightPlus;
using UnityEngine;

public class HighLightFlashItem : MonoBehaviour
{
    private HighlightEffect high;
    Tweener dotw;

    public void Init(float time, int count = -1,string finishedEvent=null)
    {
        high = GetComponent<HighlightEffect>();
        high.outline = 0.01f;
        // Killing the earlier tween first stops two tweens from fighting over outline when Init is
        // called again.
        dotw?.Kill();
        // Each loop runs from 0.01 to 1 or back over time seconds; count -1 loops until Stop,
        // while time 0.5 and count 4 end after 2 s back at 0.01.
        dotw = DOTween.To(() => high.outline, v => high.outline = v, 1, time).SetEase(Ease.OutFlash)
            .SetLoops(count, LoopType.Yoyo).OnComplete(() =>
            {
                if (!string.IsNullOrEmpty(finishedEvent))
                {
                    QFramework.StringEventSystem.Global.Send(finishedEvent);
                }
                Stop();
            });
    }

    public void Stop()
    {
        if (dotw != null)
        {
            dotw.Kill();
            dotw = null;
        }

        if (high != null)
        {
            high.highlighted = false;
        }
    }
}
