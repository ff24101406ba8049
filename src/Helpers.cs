using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx
{
    public static class Helpers
    {
        /// <summary>
        /// A coroutine that waits for delay seconds, then calls action.
        /// </summary>
        public static IEnumerator CallAfterDelay(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);

            action();
        }

        /// <summary>
        /// Picks the word for n by the Russian rule: 1, 21, 101 take one; 2-4, 22-24 take few;
        /// 0, 5-20 and 111-114 take many.
        /// </summary>
        public static string PluralForm(int n, string one, string few, string many)
        {
            n = Math.Abs(n) % 100;
            if (n >= 11 && n <= 19)
            {
                return many;
            }
            if (n % 10 == 1)
            {
                return one;
            }
            if (n % 10 >= 2 && n % 10 <= 4)
            {
                return few;
            }
            return many;
        }

        /// <summary>
        /// After delay, counts the label from from to to over duration, ending exactly on to.
        /// </summary>
        public static IEnumerator AnimRouletteNumberText(Text text, int from, int to, float duration, float delay)
        {
            yield return new WaitForSeconds(delay);

            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                text.text = (from + (int)((to - from) * time / duration)).ToString();
                yield return null;
            }

            text.text = to.ToString();
        }
    }
}
