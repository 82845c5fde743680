using System;

namespace TELLETOR.Utils
{
    /// <summary>
    /// A tuning range; Random() picks a value inside it.
    /// </summary>
    [Serializable]
    public class MinMaxValue
    {
        public float min;
        public float max;

        public MinMaxValue(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// A random value from min to max, both included.
        /// </summary>
        public float Random()
        {
            return UnityEngine.Random.Range(this.min, this.max);
        }
    }
}
