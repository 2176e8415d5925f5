/*
 * Tests the shared helpers in Common and the settings held on Cache with xUnit facts and theories.
 * The helpers covered are printing and previewing queued pictures, masking phone numbers, names
 * and addresses, decoding base64 images, reading app settings, and choosing another waybill type
 * from channel or warehouse options. The print test uses a printer named PDF and polls the file
 * system for its output. The preview test finds its window through Application.OpenForms. Expected
 * values come from the configuration and server data the tests run with.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Torvoza.Kingshop.EWaybillPrint;
using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
using Torvoza.Kingshop.EWaybillPrintEx;
using Xunit;

namespace EWaybillPrint.Tests
{
    /// <summary>
    /// Common 与 Cache 的各项帮助功能
    /// </summary>
    public class CommonTests
    {
        /// <summary>
        /// Each entry gets its own blank 200×300 bitmap, and its ImageCurrentWidth and
        /// ImageCurrentHeight are set to match that size.
        /// </summary>
        private static Queue<VIPImageCache> Pictures(int count)
        {
            Queue<VIPImageCache> queue = new Queue<VIPImageCache>();
            for (int i = 0; i < count; i++)
            {
                queue.Enqueue(new VIPImageCache { PrintImg = new Bitmap(200, 300), ImageCurrentWidth = 200, ImageCurrentHeight = 300 });
            }
            return queue;
        }

        [Fact]
        public void PrintImage_DirectPrintSendsOnePagePerPicture()
        {
            // The PDF printer is expected to write its file into the PDF folder under the user
            // profile. The test watches that folder.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // Starting one second early lets a file whose write time is stamped just before the
            // call still count as this run's output.
            DateTime start = DateTime.Now.AddSeconds(-1);
            Common.PrintImage(Pictures(3), "PDF", (int)PrintShowPriviewEnum.直接打印);
            string pdf = "";
            // Polls every 500 ms for at most 60 rounds, which is about 30 seconds. It stops once
            // the file holds the PDF end marker %%EOF, so a half-written file is never checked.
            for (int i = 0; i < 60 && !pdf.Contains("%%EOF"); i++)
            {
                Thread.Sleep(500);
                string file = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").FirstOrDefault(x => File.GetLastWriteTime(x) >= start) : null;
                pdf = file == null ? "" : File.ReadAllText(file);
            }
            // In a PDF page tree, /Count gives the number of pages. Three queued pictures must
            // give three pages.
            Assert.Contains("/Count 3", pdf);
        }

        [Fact]
        public void PrintImage_PreviewOpensWindowWithPictures()
        {
            Common.PrintImage(Pictures(2), "PDF", (int)PrintShowPriviewEnum.预览);
            // The preview window is still open when PrintImage returns, so the newest open
            // frmShowPreview is the one this call opened.
            frmShowPreview preview = System.Windows.Forms.Application.OpenForms.OfType<frmShowPreview>().Last();
            Assert.Equal(new[] { "第1页", "第2页" }, TestKit.Pages(preview, 2));
            preview.Close();
        }

        /// <summary>
        /// Worked cases: 13800138000 keeps its first three and last four digits. The landline is
        /// trimmed to 13 characters, then keeps only its last four (9 stars + 6666). Four
        /// characters or fewer, and empty input, come back unchanged.
        /// </summary>
        [Theory]
        [InlineData("13800138000", "138****8000")]
        [InlineData(" 0571-88886666 ", "*********6666")]
        [InlineData("88886666", "****6666")]
        [InlineData("1234", "1234")]
        [InlineData("", "")]
        public void HideFourDigitMobile_MasksMobilesAndLandlines(string mobile, string expected)
        {
            Assert.Equal(expected, Common.HideFourDigitMobile(mobile));
        }

        /// <summary>
        /// Worked cases: a two-character name hides the second character, and three characters hide
        /// the middle one. 欧阳娜娜 keeps its first and last characters. The seven-letter name keeps
        /// two in front and three behind, with two stars between. Null gives an empty string.
        /// </summary>
        [Theory]
        [InlineData("张", "张")]
        [InlineData("张三", "张*")]
        [InlineData("张小三", "张*三")]
        [InlineData("欧阳娜娜", "欧**娜")]
        [InlineData("ABCDEFG", "AB**EFG")]
        [InlineData(null, "")]
        public void HideDigitName_MasksMiddleOfName(string name, string expected)
        {
            Assert.Equal(expected, Common.HideDigitName(name));
        }

        /// <summary>
        /// With a count of 6, a six-character address stays as it is. The ten-character one keeps
        /// its first four characters and the last six become stars.
        /// </summary>
        [Theory]
        [InlineData("西湖区文三路", "西湖区文三路")]
        [InlineData("西湖区文三路100号", "西湖区文******")]
        public void HideDigitLastNum_MasksLastSixUnlessShorter(string address, string expected)
        {
            Assert.Equal(expected, Common.HideDigitLastNum(address, 6));
        }

        [Fact]
        public void ConvertBase64ToImage_DecodesPicture()
        {
            using (Bitmap bitmap = new Bitmap(30, 20))
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.SetPixel(3, 4, Color.Red);
                // PNG is lossless, so the red pixel must come back with exactly the same ARGB
                // value after the base64 round trip.
                bitmap.Save(ms, ImageFormat.Png);
                Bitmap image = (Bitmap)Common.ConvertBase64ToImage(Convert.ToBase64String(ms.ToArray()));
                Assert.Equal(new Size(30, 20), image.Size);
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(3, 4).ToArgb());
            }
        }

        [Fact]
        public void ReadAppSetting_ReadsConfigOrEmpty()
        {
            // The same CustID value is what the SF waybill request is expected to send in
            // PrintJobTests.
            Assert.Equal("7559999999", Common.ReadAppSetting("CustID"));
            Assert.Equal("", Common.ReadAppSetting("NoSuchKey"));
        }

        /// <summary>
        /// Stock type 1 goes with channel C001 and stock type 2 with warehouse W001. The same
        /// carrier gives a non-zero code under one owner and 0 under the other, so the owner
        /// decides which option is read.
        /// </summary>
        [Theory]
        [InlineData("韵达快递", 1, "C001", 72)]
        [InlineData("中通快递", 1, "C001", 0)]
        [InlineData("中通快递", 2, "W001", 73)]
        [InlineData("韵达快递", 2, "W001", 0)]
        [InlineData("顺丰速运", 1, "C001", 0)]
        public void GetOtherEType_FollowsChannelOrWarehouseOption(string logisticsName, int stockType, string stockId, int expected)
        {
            Assert.Equal(expected, Common.GetOtherEType(logisticsName, stockType, stockId));
        }

        [Fact]
        public void Cache_ReadsSettingsAndKeepsOneComponentEach()
        {
            // PrintJobTests sets JingDongWuJiePrintOpend to 1 and puts it back to 0 in a finally
            // block. This assertion depends on that reset.
            Assert.Equal(new[] { "0", "0", "0" }, new[] { Cache.CaiNiaoPrintOpend, Cache.JingDongPrintOpend, Cache.JingDongWuJiePrintOpend });
            Assert.True(Cache.IsSetJDSafe);
            // Reading the property twice must give the same instance, so each print component is
            // created once and then kept.
            Assert.Same(Cache.CaiNiaoPrint, Cache.CaiNiaoPrint);
            Assert.Same(Cache.ShunFengPrint, Cache.ShunFengPrint);
            Assert.Equal("DeliveryTemplate-1001", Cache.StrDeliveryTemplateURL);
            Assert.Equal(new[] { "ed-m-0001:特惠送", "ed-m-0002:特快送" }, Cache.DtJDPromiseTimeType.Rows.Cast<System.Data.DataRow>().Select(x => x["Code"] + ":" + x["Name"]));
            Assert.Equal(2, Cache.DtJDAddedService.Rows.Count);
        }
    }
}
