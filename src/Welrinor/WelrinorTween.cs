/*
 * A singleton component that runs coroutines for other code: it runs actions after a real-time
 * delay, the next frame or the end of the frame, re-enables a button after a pause, and fades
 * CanvasGroup or Graphic alpha. The fade field tracks one CanvasGroup fade, so starting another
 * one, on any group, stops the tracked one. Delays use real time, so they finish even when
 * timeScale is 0, while the CanvasGroup fade uses scaled time and stalls when the game is paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Welrinor;
using System;
using UnityEngine.UI;

namespace Welrinor
{
    public class WelrinorTween : WelrinorSingleton<WelrinorTween>
    {
        private Coroutine fade;

        public WelrinorTween()
        {
        }

        public void ButtonInteractable(Button button, float time = 1.0f)
        {
            if (button != null)
            {
                button.interactable = false;
            }

            // The null check in the lambda matters because the button may be destroyed before the
            // delay ends.
            StartCoroutine(DelayCor(time, () =>
                       {
                            if (button != null)
                            {
                                button.interactable = true;
                            }
                       }));
        }

        public void Delay(float delay, Action toAct)
        {
            StartCoroutine(DelayCor(delay, toAct));
        }

        private IEnumerator DelayCor(float delay, Action toAct)
        {
            float start = Time.realtimeSinceStartup;

            // Polled once per frame, so the action runs on the first frame at or after the delay,
            // never before it.
            while ((Time.realtimeSinceStartup - start) < delay)
            {
                yield return null;
            }

            if (toAct != null)
            {
                toAct();
            }

        }

        private IEnumerator EnableButton(Button button, float delay)
        {
            float start = Time.realtimeSinceStartup;

            while ((Time.realtimeSinceStartup - start) < delay)
            {
                yield return null;
            }
        }

        private IEnumerator CrossFadeAlphaCoroutine(CanvasGroup cg, float targetAlpha, float time)
        {
            float start = Time.time;
            float startingAlpha = cg.alpha;

            do
            {
                // With time 2 and one second gone, normalisedTime is 0.5 and alpha is halfway.
                // Once the clamp reaches 1, Lerp returns the target exactly, which ends the loop.
                float normalisedTime = Mathf.Clamp((Time.time - start) / time, 0.0f, 1.0f);

                if (cg != null)
                {
                    cg.alpha = Mathf.Lerp(startingAlpha, targetAlpha, normalisedTime);
                }
                yield return null;
            }
            while (cg != null && cg.alpha != targetAlpha);
        }

        public void CrossFadeAlpha(CanvasGroup cg, float target = 0, float time = 1.0f)
        {
            if (cg != null)
            {
                // Only one tracked fade runs at a time. A fade started on another CanvasGroup
                // cancels the current one, which then stays at whatever alpha it had reached.
                Stop();
                fade = StartCoroutine(CrossFadeAlphaCoroutine(cg, target, time));
            }
        }

        public void SetAlpha(GameObject go, float target)
        {
            foreach (var g in go.GetComponentsInChildren<Graphic>())
            {
                // Sets the color's alpha at once and keeps RGB. This is separate from the
                // CanvasRenderer alpha that Graphic.CrossFadeAlpha tweens.
                g.color = new Color(g.color.r, g.color.g, g.color.b, target);
            }
        }

        public void CrossFadeAlpha(GameObject gameObject, float target, float animationTime)
        {
            foreach (var g in gameObject.GetComponentsInChildren<UnityEngine.UI.Graphic>())
            {
                // Unity tweens each Graphic itself. These fades are not tracked in fade, so Stop
                // does not affect them, and false means they follow timeScale.
                g.CrossFadeAlpha(target, animationTime, false);
            }
        }

        public void Stop()
        {
            if (fade != null)
            {
                StopCoroutine(fade);
            }
        }

        public void DelayFrame(Action onComplete)
        {
            StartCoroutine(DelayFrameCor(onComplete));
        }

        public void DelayEndFrame(Action onComplete)
        {
            StartCoroutine(DelayEndFrameCor(onComplete));
        }

        private IEnumerator DelayFrameCor(Action onComplete)
        {
            yield return null;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private IEnumerator DelayEndFrameCor(Action onComplete)
        {
            // Runs after all cameras and GUI have rendered this frame.
            yield return new WaitForEndOfFrame();

            onComplete();
        }
    }
}
