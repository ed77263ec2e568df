namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Holds no logic of its own; any behaviour comes from editor code that reads name and sets
    /// dirty.
    /// </summary>
    public sealed class GetSetAttribute : PropertyAttribute
    {
        /// <summary>
        /// The name of the setting field that this attribute will target.
        /// </summary>
        public readonly string name;

        /// <summary>
        /// Indicate whether or not the setting has been changed by the user or not.
        /// </summary>
        public bool dirty;

        /// <summary>
        /// Creates a new <see cref="GetSetAttribute"/> instance with the specified target
        /// setting name.
        /// </summary>
        /// <param name="name">The name of the setting field that this attribute will target.</param>
        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }
}
