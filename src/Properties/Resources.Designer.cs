namespace MelreRia.CommModule.Properties
{
    /// <summary>
    /// Strongly typed access to the library's resources (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("MelreRia.CommModule.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Transparent background of the symbol preview.
        /// </summary>
        internal static global::System.Drawing.Bitmap TM
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("TM"); }
        }
    }
}
