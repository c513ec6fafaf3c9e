using System.Drawing;
using System.Resources;

namespace VigilGarbenia.UI.Properties
{
    /// <summary>
    /// The icons of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("VigilGarbenia.UI.Properties.Resources", typeof(Resources).Assembly);

        internal static Icon service_on
        {
            get { return (Icon)resourceManager.GetObject("service_on"); }
        }

        internal static Icon service_off
        {
            get { return (Icon)resourceManager.GetObject("service_off"); }
        }
    }
}
