// 替代品: Torvoza.Kingshop.EWaybillPrintEx (各平台的云打印组件)。
// Tool.ReadIni 真实读取程序目录下的 .ini; 各打印组件是打印设备的简单替身: 京东组件预览时每张面单回一张画有运单号的图片,
// 微信视频号组件返回每个订单的运单号, 没有运单号的订单返回错误信息。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Torvoza.Kingshop.EWaybillPrintEx
{
    public enum PrintShowPriviewEnum
    {
        直接打印 = 0,
        单张显示 = 1,
        预览 = 2
    }

    public static class Tool
    {
        /// <summary>
        /// 读取程序目录下 fileName.ini 中的 [section] key=value, 没有时返回 ""
        /// </summary>
        public static string ReadIni(string fileName, string section, string key)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName + ".ini");
            if (!File.Exists(path))
            {
                return "";
            }
            string current = "";
            foreach (string line in File.ReadAllLines(path).Select(x => x.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (current.Equals(section, StringComparison.OrdinalIgnoreCase) && line.Contains("=")
                    && line.Substring(0, line.IndexOf('=')).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return "";
        }
    }
}

namespace Torvoza.Kingshop.EWaybillPrintEx.JingDong
{
    /// <summary>
    /// 京东云打印组件: 打印时送往打印机 (未指定打印机时回报失败); 预览时每张面单回一张 base64 PNG 图片。结果稍后经 printSuccessCallback 返回
    /// </summary>
    public class JingDongPrintCloud
    {
        public delegate void PrintSuccessCallback(bool flag, string message, List<string> preivewAddress);

        public PrintSuccessCallback printSuccessCallback;

        public void Print(string printerName, List<string> expressNos, bool doPrint)
        {
            Task.Run(() =>
            {
                List<string> pictures = null;
                if (doPrint && string.IsNullOrEmpty(printerName))
                {
                    printSuccessCallback?.Invoke(false, "未指定打印机", null);
                    return;
                }
                if (doPrint)
                {
                    Console.WriteLine("京东云打印: " + string.Join(",", expressNos) + " -> " + printerName);
                }
                else
                {
                    pictures = expressNos.Select(DrawWaybill).ToList();
                }
                printSuccessCallback?.Invoke(true, "", pictures);
            });
        }

        private static string DrawWaybill(string expressNo)
        {
            using (Bitmap bitmap = new Bitmap(400, 600))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 14))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawRectangle(Pens.Black, 5, 5, 389, 589);
                g.DrawString("京东物流 " + expressNo, font, Brushes.Black, 20, 40);
                bitmap.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}

namespace Torvoza.Kingshop.EWaybillPrintEx.WeixinVideoShop
{
    /// <summary>
    /// 微信视频号打印组件: 返回打印的运单号, 没有运单号时返回 null 和错误信息
    /// </summary>
    public class WeixinVideoShopPrintCloud
    {
        public string Print(string retailOrderID, string waybillNo, string printerName, bool doPrint, out string message)
        {
            message = "";
            if (string.IsNullOrEmpty(waybillNo))
            {
                message = "订单[" + retailOrderID + "]没有运单号, 不能打印";
                return null;
            }
            Console.WriteLine("微信视频号" + (doPrint ? "打印: " : "预览: ") + waybillNo + " -> " + printerName);
            return waybillNo;
        }
    }
}

namespace Torvoza.Kingshop.EWaybillPrintEx.SF
{
    public class SFPrintCloud
    {
        public SFPrintCloud(string url, string checkOrderNo, string appSecret)
        {
        }
    }
}

namespace Torvoza.Kingshop.EWaybillPrintEx.CaiNiao { public class CaiNiaoPrintCloud { } }
namespace Torvoza.Kingshop.EWaybillPrintEx.PinDuoDuo { public class PinDuoDuoPrintCloud { } }
namespace Torvoza.Kingshop.EWaybillPrintEx.DouDian { public class DouDianPrintCloud { } }
namespace Torvoza.Kingshop.EWaybillPrintEx.XiaoHongShu { public class XiaoHongShuPrintCloud { } }
namespace Torvoza.Kingshop.EWaybillPrintEx.AiKuCun { public class AiKuCunPrintCloud { } }
namespace Torvoza.Kingshop.EWaybillPrintEx.KuaiShou { public class KuaiShouPrintCloud { } }
namespace Torvoza.Kingshop.EWaybillPrintEx.VIPMarketPlace { public class VIPMarketPlacePrintCloud { } }
namespace Torvoza.Kingshop.EWaybillPrintEx.VIPJITX { public class VIPJITXPrintCloud { } }
namespace Torvoza.Kingshop.EWaybillPrintEx.VIPJIT { public class VIPJITPrintCloud { } }
namespace Torvoza.Kingshop.EWaybillPrintEx.DeWu { public class DeWuBrandDeliveryPrintCloud { } }
