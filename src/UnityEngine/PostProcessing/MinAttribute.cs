using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Attribute used to clamp a float or int value to a minimum in the inspector.
    /// </summary>
    public sealed class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// The minimum value of the property.
        /// </summary>
        public readonly float min;

        /// <summary>
        /// Create a new <see cref="MinAttribute"/>.
        /// </summary>
        /// <param name="min">Minimum value of the property</param>
        public MinAttribute(float min)
        {
            // Stored as a float for both float and int properties; this class only keeps the bound
            // and clamps nothing itself.
            this.min = min;
        }
    }
}
