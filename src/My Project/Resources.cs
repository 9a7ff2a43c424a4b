/*
 * Exposes three bitmaps from the assembly's embedded resources, each looked up by name through one
 * shared ResourceManager on every property read.
 */
namespace WMI_Rocker.My.Resources
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The pictures of Resources.resx beside this file.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Built from the type, it finds the resources named after this class's full name.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager(typeof(Resources));

        internal static Bitmap blank_cpu_info => (Bitmap)resourceManager.GetObject("blank_cpu_info");

        internal static Bitmap systeminfo_error1 => (Bitmap)resourceManager.GetObject("systeminfo_error1");

        internal static Bitmap wmi_properties_error => (Bitmap)resourceManager.GetObject("wmi_properties_error");
    }
}
