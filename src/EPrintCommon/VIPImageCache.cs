/*
 * Pairs a print image with its original and current width and height, all as settable properties.
 */
using System.Drawing;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintCommon
{
    public class VIPImageCache
    {
        public int ImageOriginalWidth { get; set; }
        public int ImageOriginalHeight { get; set; }
        public int ImageCurrentWidth { get; set; }
        public int ImageCurrentHeight { get; set; }
        /// <summary>
        /// Null until set, like the four sizes default to zero.
        /// </summary>
        public Image PrintImg { get; set; }
    }
}
