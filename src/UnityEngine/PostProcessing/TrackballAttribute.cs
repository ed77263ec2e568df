using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Attribute used to show a float as a trackball in the inspector.
    /// </summary>
    public sealed class TrackballAttribute : PropertyAttribute
    {
        /// <summary>
        /// The name of the method handling the trackball drawer.
        /// </summary>
        public readonly string method;

        /// <summary>
        /// Create a new <see cref="TrackballAttribute"/>.
        /// </summary>
        /// <param name="method">Name of the drawer method handler</param>
        public TrackballAttribute(string method)
        {
            // The handler is referenced by a string, so renaming that method breaks the link
            // without any compile error. TrackballGroupAttribute carries no data: marking a field
            // with it is its only effect.
            this.method = method;
        }
    }

    /// <summary>
    /// A special attribute used to mark a group of <see cref="TrackballAttribute"/> as a
    /// horizontal group.
    /// </summary>
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        /// <summary>
        /// Create a new <see cref="TrackballGroupAttribute"/>.
        /// </summary>
        public TrackballGroupAttribute()
        {}
    }
}
