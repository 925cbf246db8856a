/*
 * Pauses game time by pushing the current Time.timeScale and setting it to 0; StartTime pops to
 * restore it. Nested pairs restore the outer value, and an unmatched StartTime falls back to 1.
 */
using UnityEngine;
using System.Collections;

namespace Welrinor
{
    public class TimeScalor : WelrinorSingleton<TimeScalor>
    {
        private Stack prevTime = new Stack();

        public bool IsPaused { get { return (prevTime.Count > 0); } }
        public void StopTime()
        {
            prevTime.Push(Time.timeScale);
            Time.timeScale = 0f;
        }
        public void StartTime()
        {
            if (prevTime.Count > 0)
            {
                Time.timeScale = (float)prevTime.Pop();
            }
            else
            {
                Time.timeScale = 1f;
            }
        }

        void OnDestroy()
        {
            LeanTween.cancel(this.gameObject);
        }

    }
}
