using UnityEngine;

/// <summary>
/// Curves map progress k to an eased value, with 0 at k=0 and 1 at k=1. Input is not clamped.
/// Sinusoidal repeats outside 0 to 1, while Circular returns NaN when |k| exceeds 1. Elastic and
/// Back leave the 0 to 1 range in between.
/// </summary>
public class Easing  {
    /** 
    * Linear motion. Progression is the same across the duration of the tween.
    * @param k progress as value from 0 to 1
    * @return return the progress value at the given point
    */
    public static float Linear(float k)
    {
        return k;
    }
    /**
     * Quadratic motion. Squared progress.
     * @param k progress as value from 0 to 1
     * @return return the progress value at the given point
     */

    public class Quadratic
    {
        /**
         * Ease in. Slow start.
         * @param k progress as value from 0 to 1
         * @return return the progress value at the given point
         */
        public static float In(float k)
        {
            return k * k;
        }

        /**
         * Ease out. Slow end.
         * @param k progress as value from 0 to 1
         * @return return the progress value at the given point
         */
        public static float Out(float k)
        {
            return k * (2 - k);
        }

        /**
         * Ease in and out. Slow start and end.
         * @param k progress as value from 0 to 1
         * @return return the progress value at the given point
         */
        public static float InOut(float k)
        {
            // k is doubled. The first half is 0.5*(2k)^2, e.g. k=0.25 gives 0.125, and the second
            // half mirrors it.
            if ((k = k * 2f) < 1f) return 0.5f * k * k;
            return -0.5f * (--k * (k - 2) - 1);
        }
    }

    /** 
     * Cubic motion. Cubed progress
     * @see Quadratic
     */
    public class Cubic
    {
        public static float In(float k)
        {
            return k * k * k;
        }

        public static float Out(float k)
        {
            // --k shifts to k-1, so Out(k) = 1 + (k-1)^3. For example, 0.5 gives 0.875.
            return 1 + (--k) * k * k;
        }

        public static float InOut(float k)
        {
            if ((k = k * 2f) < 1) return 0.5f * k * k * k;
            // Example: k=0.75 doubles to 1.5, drops to -0.5, and gives 0.5*(-0.125+2) = 0.9375.
            return 0.5f * ((k -= 2) * k * k + 2);
        }
    }

    /**
     * Quartic motion. Progress is taken to the power of 4. 
     */
    public class Quartic
    {
        public static float In(float k)
        {
            return k * k * k * k;
        }

        public static float Out(float k)
        {
            // 1 - (k-1)^4.
            return 1 - (--k) * k * k * k;
        }

        public static float InOut(float k)
        {
            if ((k = k * 2f) < 1) return 0.5f * k * k * k * k;
            return -0.5f * ((k -= 2) * k * k * k - 2);
        }
    }

    /** 
     * Quintic motion. Progress is raised to the power of 5. 
     **/
    public class Quintic
    {
        public static float In(float k)
        {
            return k * k * k * k * k;
        }

        public static float Out(float k)
        {
            return 1 + (--k) * k * k * k * k;
        }

        public static float InOut(float k)
        {
            if ((k = k * 2f) < 1) return 0.5f * k * k * k * k * k;
            return 0.5f * ((k -= 2) * k * k * k * k + 2);
        }
    }

    /** 
     * Sinusoidal motion. Progress is modulated by a sine wave. 
     */
    public class Sinusoidal
    {
        public static float In(float k)
        {
            return 1 - Mathf.Cos(k * Mathf.PI / 2f);
        }

        public static float Out(float k)
        {
            return Mathf.Sin(k * Mathf.PI / 2f);
        }

        public static float InOut(float k)
        {
            // A half cosine period. For example, k=0.5 gives 0.5.
            return 0.5f * (1 - Mathf.Cos(Mathf.PI * k));
        }
    }

    /** 
     * Exponential motion. Progress is exponentially modulated for a rubber band effect
     */
    public class Exponential
    {
        public static float In(float k)
        {
            // 1024 is 2^10, so In(k) = 2^(10(k-1)). Plain evaluation at 0 gives about 0.001, which
            // is why 0 is returned directly.
            return k == 0 ? 0f : Mathf.Pow(1024, k - 1);
        }

        public static float Out(float k)
        {
            // Plain evaluation at 1 gives 1 - 2^-10, so 1 is returned directly.
            return k == 1 ? 1f : 1f - Mathf.Pow(2f, -10f * k);
        }

        public static float InOut(float k)
        {
            // The ends are returned exactly. The formulas would miss them by about 0.0005.
            if (k == 0) return 0f;
            if (k == 1) return 1f;
            if ((k = k * 2f) < 1f) return 0.5f * Mathf.Pow(1024, k - 1);
            return 0.5f * (-Mathf.Pow(2f, -10f * (k - 1)) + 2f);
        }
    }

    /** 
     * Circular motion. Progress is modulated against a circular function. 
     */
    public class Circular
    {
        public static float In(float k)
        {
            return 1 - Mathf.Sqrt(1f - k * k);
        }

        public static float Out(float k)
        {
            return Mathf.Sqrt(1 - (--k) * k);
        }

        public static float InOut(float k)
        {
            if ((k = k * 2f) < 1f) return -0.5f * (Mathf.Sqrt(1f - k * k) - 1);
            return 0.5f * (Mathf.Sqrt(1 - (k -= 2) * k) + 1f);
        }
    }

    /** 
     * Elastic motion. Similar to an elastic band that scales outside of its range and settles back to its value in a decaying wobble effect
     */
    public class Elastic
    {
        public static float In(float k)
        {
            if (k == 0) return 0f;
            if (k == 1) return 1f;
            // C# evaluates left to right, so the sine sees k already reduced by 1. The 0.4 is the
            // wobble period and 0.1 its phase.
            return -1f * Mathf.Pow(2f, 10f * (k -= 1)) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f);
        }

        public static float Out(float k)
        {
            if (k == 0) return 0f;
            if (k == 1) return 1f;
            return Mathf.Pow(2f, -10f * k) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f) + 1;
        }

        public static float InOut(float k)
        {
            if ((k = k * 2f) < 1f) return -0.5f * Mathf.Pow(2, 10 * (k -= 1)) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f);
            return Mathf.Pow(2f, -10 * (k -= 1)) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f) * 0.5f + 1f;
        }
    }

    /** 
     * Back motion. Similar to elastic but instead of releasing the energy in an oscillating motion moves backwards and then accelerates toward the final value. 
     */
    public class Back
    {
        /// <summary>
        /// An overshoot factor of 1.70158 makes In dip to about -0.1. s2 keeps the same dip within
        /// each half of InOut.
        /// </summary>
        static float s = 1.70158f;
        static float s2 = s * 1.525f;

        public static float In(float k)
        {
            return k * k * ((s + 1f) * k - s);
        }

        public static float Out(float k)
        {
            return --k * k * ((s + 1f) * k + s) + 1f;
        }

        public static float InOut(float k)
        {
            if ((k = k * 2f) < 1f) return 0.5f * (k * k * ((s2 + 1) * k - s2));
            return 0.5f * ((k -= 2) * k * ((s2 + 1f) * k + s2) + 2f);
        }
    }

    /** 
     * Bounce motion. Similar to elastic but scales multiple times and decays like the physical bouncing of a ball. 
     */
    public class Bounce
    {
        public static float In(float k)
        {
            // Mirror of Out: 1 - Out(1 - k).
            return 1f - Easing.Bounce.Out(1 - k);
        }

        public static float Out(float k)
        {
            // Four parabolas. 7.5625 is 2.75^2, so the first reaches 1 at k = 1/2.75. Each later
            // bounce peaks a quarter as far below 1: 0.75, 0.9375, 0.984375.
            if (k < (1 / 2.75f))
            {
                return 7.5625f * k * k;
            }
            else if (k < (2 / 2.75f))
            {
                return 7.5625f * (k -= 1.5f / 2.75f) * k + 0.75f;
            }
            else if (k < (2.5f / 2.75f))
            {
                return 7.5625f * (k -= 2.25f / 2.75f) * k + 0.9375f;
            }
            else
            {
                return 7.5625f * (k -= 2.625f / 2.75f) * k + 0.984375f;
            }
        }

        public static float InOut(float k)
        {
            // Each half runs a full bounce curve squeezed into half the time and half the range.
            if (k < 0.5f) return Easing.Bounce.In(k * 2f) * 0.5f;
            return Easing.Bounce.Out(k * 2f - 1f) * 0.5f + 0.5f;
        }
    }
}
