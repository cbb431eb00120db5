namespace InverterEdge.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx, as the designer reads it.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("InverterEdge.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap InverterEdge_One_button_Tuning
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("InverterEdge_One_button_Tuning"); }
        }
    }
}
