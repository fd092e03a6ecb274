/*
 * Loads two PNG images from resources embedded in this assembly beside this type, and builds a new
 * Bitmap on every property read, so each caller owns the one it gets.
 */
namespace ExcelAddInDRAVERA.Properties
{
    /// <summary>
    /// The ribbon's images, embedded beside this file.
    /// </summary>
    internal static class Resources
    {
        internal static System.Drawing.Bitmap logoXml
        {
            get { return new System.Drawing.Bitmap(typeof(Resources), "logoXml.png"); }
        }

        internal static System.Drawing.Bitmap logoXsd
        {
            get { return new System.Drawing.Bitmap(typeof(Resources), "logoXsd.png"); }
        }
    }
}
