/*
 * Gives the image named close from the Properties.Resources resource set, through one shared
 * ResourceManager, cast to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace ModbusNetworkSimulator.Properties
{
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("ModbusNetworkSimulator.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The File > Close menu image.
        /// </summary>
        internal static Bitmap close => (Bitmap)resourceManager.GetObject("close");
    }
}
