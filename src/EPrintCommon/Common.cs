/*
 * Static helpers for e-waybill printing: render an HTML waybill to an image, print queued images
 * or preview them, mask phone numbers, names and trailing digits, read appSettings, and pick an
 * e-bill type number from a logistics company name. HTML rendering runs through GetPictureForHtml.
 * It loads the markup into a hidden WebBrowser and waits in CheckComplete by pumping the message
 * loop. It then sizes the control to the document and passes its ActiveX object to the private
 * Snapshot class, which draws it into a Bitmap through the COM IViewObject interface declared in
 * UnsafeNativeMethods and NativeMethods. The label-to-field dictionaries are public static mutable
 * fields shared by every caller in the process.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Torvoza.Agent;
using Torvoza.Common.Generic.Entity;
using Torvoza.Core;
using Torvoza.Fgs.Agent;
using Torvoza.Kingshop.Agent;
using Torvoza.Kingshop.EWaybillPrintEx;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using Control = System.Windows.Forms.Control;
using DataRow = System.Data.DataRow;
using DataTable = System.Data.DataTable;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintCommon
{
    public class Common
    {
        /// <summary>
        /// Null and DBNull both give an empty string; other values keep their leading whitespace
        /// and lose only trailing whitespace, so "  AB  " becomes "  AB".
        /// </summary>
        public static string GetStringTrimEnd(object obj)
        {
            if (obj == null || obj == DBNull.Value)
            {
                return string.Empty;
            }

            return obj.ToString().TrimEnd();
        }

        /// <summary>
        /// 进行打印
        /// </summary>
        /// <param name="printParam">打印的数据</param>
        /// <param name="printName">打印机的名称</param>
        /// <param name="printType">打印类型</param>
        public static void PrintImage(Queue<VIPImageCache> printParam, string printName, int printType)
        {

            // Each call builds its own PrintDocument, so the printer name and the page handler
            // below apply only to this print job.
            PrintDocument print_doc = new PrintDocument();
            print_doc.PrinterSettings.PrinterName = printName;
            // The count is taken before printing and used only to skip printing when the queue is
            // empty; the page handler rereads printParam.Count itself.
            int i = printParam.Count;
            if (printType == (int)PrintShowPriviewEnum.直接打印)//直接打印
            {
                if (i > 0)
                {
                    // One image is dequeued per page, so the queue passed in is consumed and is
                    // empty once the last page has printed.
                    print_doc.PrintPage += (sender, e) =>
                    {
                        var pi = printParam.Dequeue();


                        {
                            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                            e.Graphics.InterpolationMode =
                                   System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                            e.Graphics.CompositingQuality =
                                System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                            // The source rectangle uses the image's current size and the
                            // destination is the whole page, so each image is stretched to fill
                            // the page regardless of its aspect ratio.
                            Rectangle destRect = new Rectangle(0, 0, e.PageBounds.Width, e.PageBounds.Height);
                            Rectangle srcRect = new Rectangle(0, 0, pi.ImageCurrentWidth, pi.ImageCurrentHeight);  //将当前打印图的大小转换为目标大小
                            e.Graphics.DrawImage(pi.PrintImg, destRect, srcRect, GraphicsUnit.Pixel);
                        }

                        // More pages are requested while images remain; with 3 images the handler
                        // runs three times and the third run sets HasMorePages to false.
                        if (printParam.Count > 0)
                        {
                            e.HasMorePages = true;
                        }
                        else
                        {
                            e.HasMorePages = false;
                        }
                    };
                    print_doc.Print();
                }
            }
            else if (printType == (int)PrintShowPriviewEnum.预览)
            {
                //预览打印
                frmShowPreview frm = new frmShowPreview();
                // Preview only enumerates the queue without dequeuing, so the caller's images stay
                // in it; each image is added to the form in single-page display mode.
                foreach (var pi in printParam)
                {
                    frm.showType = (int)PrintShowPriviewEnum.单张显示;
                    frm.AddPictureToList(pi.PrintImg);
                }
                // Show is non-modal, so this method returns while the preview window is still
                // open. A printType matching neither branch does nothing.
                frm.Show();
            }
        }

        /// <summary>
        ///  取得网页截图
        /// </summary>
        /// <param name="strHtml">String</param>
        /// <param name="webOriginalWidth">int</param>
        /// <param name="webOriginalHeight">int</param>
        /// <param name="webCurrentWidth">int</param>
        /// <param name="webCurrentHeight">int</param>
        /// <returns>Bitmap</returns>
        public static Image GetPictureForHtml(string strHtml, out int webOriginalWidth, out int webOriginalHeight, out int webCurrentWidth, out int webCurrentHeight)
        {
            // 创建WebBrowser组件加载HTML
            var webBrowser = new WebBrowser();
            // Scrollbars are turned off so they are not drawn into the snapshot.
            webBrowser.ScrollBarsEnabled = false;

            // 将HTML文件填充到WebBrowser组件
            webBrowser.DocumentText = strHtml;

            // If the page does not finish loading within CheckComplete's wait, all four sizes come
            // back as 0 and the image is null, so callers must check for null.
            if (!Common.CheckComplete(webBrowser))
            {
                webOriginalWidth = webOriginalHeight = webCurrentWidth = webCurrentHeight = 0;
                return null;
            }

            // 自动触发滚动条，获取HTML文档的实际宽度和长度，将网页文档作为图片截图
            webOriginalWidth = webBrowser.Document.Body.ScrollRectangle.Width;
            webOriginalHeight = webBrowser.Document.Body.ScrollRectangle.Height;
            //自动触发滚动条，调试发现如果面单存在滚动条，转换为图片会出现图片被压缩；
            //将web设置会当前面单宽度和高度，解决面单没有滚动条，转换图片时图片会放大的问题
            webCurrentWidth = webOriginalWidth;
            webCurrentHeight = webOriginalHeight;
            // Resizing the control to the whole document lets the snapshot rectangle below cover
            // the entire waybill instead of only the default visible area.
            webBrowser.Width = webCurrentWidth;
            webBrowser.Height = webCurrentHeight;
            // 让网页图片填充整个image图片区域


            WebControlImage.Snapshot snapshot = new WebControlImage.Snapshot();

            // The ActiveX instance is the COM object behind the control; Snapshot returns null if
            // it is null or not a COM object.
            var bitMap = snapshot.TakeSnapshot(webBrowser.ActiveXInstance, new Rectangle(0, 0, webCurrentWidth, webCurrentHeight));

            // The bitmap was drawn into its own Graphics, so it stays usable after the browser
            // control is disposed.
            webBrowser.Dispose();
            return bitMap;
        }

        /// <summary>
        /// 检查网页内容是否填充完整（加载网页-异步的，需要通过WbiReadyState判断网页内容是否已经填充完毕）
        /// </summary>
        /// <param name="MyBrowser">web对象</param>
        /// <returns>bool</returns>
        public static bool CheckComplete(WebBrowser MyBrowser)
        {
            // Loading is asynchronous on the same UI thread, so DoEvents must pump messages for
            // the browser to progress while this method waits.
            Application.DoEvents();
            // 测试200次，网页内容是否已经填充完毕，
            int i = 200;
            // i starts at 200 and the loop continues while i > -1, so up to 201 polls 20 ms apart:
            // about 4 seconds at most.
            while ((MyBrowser.ReadyState != WebBrowserReadyState.Complete) && (i > -1))
            {
                Application.DoEvents();
                --i;
                System.Threading.Thread.Sleep(20);
            }

            // False only when the counter ran out and the document is still incomplete; a page
            // that completes on the final poll still returns true.
            if (i <= -1 && MyBrowser.ReadyState != WebBrowserReadyState.Complete)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据Key读取AppConfig的Value
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string ReadAppSetting(string key)
        {
            // 使用.NET XML类操作xml文件读取节点内容
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the config does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            // 下面这句表示查找的节点，譬如要查找前端程序WebSvc中324开启IP的值，表示如下：
            // xmlOwn.SelectSingleNode("//client/add[@key='WaredDocSvc']");
            string xpath = "/configuration/appSettings/add[@key='?']";
            // 加载.config文件的路径
            doc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // The key is placed between the single quotes of the XPath, so for key "ABC" the query
            // matches the add element whose key attribute is ABC.
            XmlNode node = doc.SelectSingleNode(xpath.Replace("?", key));
            // A missing key gives an empty string, not null.
            if (node == null) return "";
            return node.Attributes["value"].Value == null ? "" : node.Attributes["value"].Value.ToString();
        }

        /// <summary>
        /// Maps Chinese display labels to field names. Keys must stay unique: a duplicate in this
        /// initializer throws when the class is first used, which makes every member of Common
        /// unusable. Values may repeat.
        /// </summary>
        public static Dictionary<string, string> DicMainColumns = new Dictionary<string, string>()
        {
            {"配货单", "SortingID"},
            {"线上订单号", "EOrderID"},
            {"快递单", "ExpressNo"},
            {"大头笔信息", "ShortAddress"},
            {"物流公司编号", "LogisticsID"},
            {"零售订单号", "RetailOrderID"},
            {"手工单号", "Manual_ID"},
            {"省份", "ReceiverState"},
            {"城市", "ReceiverCity"},
            {"区县", "ReceiverDistrict"},
            {"收件人详细地址", "ReceiverAddress"},
            {"收件人手机", "ReceiverMobile"},
            {"收件人电话", "ReceiverPhone"},
            {"收件人姓名", "ReceiverName"},
            {"收件人邮编", "ReceiverZip"},
            {"寄件人电话", "SendPhone"},
            {"寄件人手机", "SendMobile"},
            {"寄件人地址", "SendAddress"},
            {"寄件人姓名", "SendPerson"},
            {"寄件人邮箱", "SendZip"},
            {"买家备注", "BuyerRemark"},
            {"买家昵称", "BuyerNo"},
            {"卖家备注", "SellerRemark"},
            {"卖家昵称", "SellerNo"},
            {"客服备注", "OperatorRemark"},
            {"订单金额", "Amount"},
            {"订单金额大写", "UppercaseAmount"},
            {"订单数量", "Quantity"},
            {"打印流水号", "SerialNumber"},
            {"货品信息", "GoodsInfo"},
            {"包裹数", "PackageNum"},
            {"市场编号", "MarketID"},
            {"重量", "Heavy"},
            {"付款方式编码", "PaymentTypeID"},
            {"包裹快递单", "PackageExpressNo"},
            {"渠道编号", "KSCustomer_ID"},
            {"平台编号", "PlatformID"},
            {"线上发货地址","OnlineDeliveryAddress"},
            {"电子面单类型标识", "Feature"},
            {"集包地编码", "PackageCenterCode"},
            {"集包地名称", "PackageCenterName"},
            {"打印数据", "PrintData"},
            { "货款及付款方式", "CodPaymentTypeID" },
            { "是否代收货款", "IsCodPayment" },
            { "付款方式名称", "CodPaymentName"},
            { "货到付款金额", "CodPaymentAmount" },
            { "销售类型", "SaleTypeID" },
            { "站点编号", "SiteId" },
            { "站点名称", "SiteName" },
            { "路区", "Road" },
            { "滑道号", "SlideNo" },
            { "始发分拣中心编号", "SourceSortCenterId" },
            { "始发分拣中心名称", "SourceSortCenterName" },
            { "始发道口号", "SourceCrossCode" },
            { "始发笼车号", "SourceTabletrolleyCode" },
            { "目的分拣中心编号", "TargetSortCenterId" },
            { "目的分拣中心名称", "TargetSortCenterName" },
            { "目的笼车号", "TargetTabletrolleyCode" },
            { "时效", "Aging" },
            { "时效名称", "AgingName" },
            { "站点类型", "SiteType" },
            { "是否隐藏姓名", "IsHideName" },
            { "是否隐藏联系方式", "IsHideContractNumbers" },
            { "始发地", "SourceCrossAddress" },
            { "目的地", "TargetTabletrolleyAddress" },
            {"篮位号", "BasketNo"},
            {"拣货单号", "PickingID"},
            {"总数量", "AllQuantity"},
            {"先试后付标识及金额", "ShouldPay"},
            {"先试后付金额", "ShouldPayAmount"},
            {"拼接流水号", "PickingIDSerialNumber"},
            {"发货单位", "DeliveryCode"},

            //菜鸟脱敏字段
            {"脱敏收货人电话", "DesReceiverPhone" },
            {"脱敏收货人手机", "DesReceiverMobile" },
            {"脱敏收件人姓名", "DesReceiverName" },
            {"脱敏收件人详细地址", "DesReceiverAddress" },
            {"脱敏寄件人手机", "DesSendMobile" },
            {"脱敏寄件人电话", "DesSendPhone" },
            {"脱敏寄件人姓名", "DesSendPerson" },
            {"脱敏寄件人地址", "DesSendAddress" },
            {"拼接的收货人地址", "AllReceiverAddress" }, // 在Agent已经做了拼接

            //菜鸟返回的顺丰面单中括号及字母含义请见菜鸟面单模板搜索
            {"orderid客户订单号","orderid"},
            {"mailno顺丰运单号","mailno"},
            {"return_tracking_no顺丰签回单服务运单号","return_tracking_no"},
            {"origincode原寄地区域代码","origincode"},
            {"destcode目的地区域代码","destcode"},
            {"filter_result筛单结果","filter_result"},
            {"OrderResponse_remark","remark"},
            {"agentMailno代理单号","agentMailno"},
            {"mapping_mark地址映射码","mapping_mark"},
            {"CX退货操作的URL","url"},
            {"PaymentLink用于第三方支付运费的URL","PaymentLink"},
            {"isUpstairs是否送货上楼1:是","isUpstairs"},
            {"特殊仓库增值服务","isSpecialWarehouseService"},
            {"waybillNo子订单号","waybillNo"},
            {"sourceTransferCode原寄地中转场","sourceTransferCode"},
            {"sourceCityCode原寄地城市代码","sourceCityCode"},
            {"sourceDeptCode原寄地网点代码","sourceDeptCode"},
            {"sourceTeamCode原寄地单元区域","sourceTeamCode"},
            {"destCityCode目的地城市代码","destCityCode"},
            {"destDeptCode目的地网点代码","destDeptCode"},
            {"destDeptCodeMapping目的地网点代码映射码","destDeptCodeMapping"},
            {"destTeamCode目的地单元区域","destTeamCode"},
            {"destTeamCodeMapping目的地单元区域映射码","destTeamCodeMapping"},
            {"destTransferCode目的地中转场","destTransferCode"},
            {"destRouteLabel路由标签信息","destRouteLabel"},
            {"proName产品名称","proName"},
            {"cargoTypeCode快件内容","cargoTypeCode"},
            {"limitTypeCode时效代码","limitTypeCode"},
            {"expressTypeCode产品类型","expressTypeCode"},
            {"codingMapping入港映射码","codingMapping"},
            {"codingMappingOut出港映射码","codingMappingOut"},
            {"xbFlagXB标志","xbFlag"},
            {"printFlag打印标","printFlag"},
            {"twoDimensionCode二维码","twoDimensionCode"},
            {"proCode时效类型","proCode"},
            {"printIcon打印图标","printIcon"},
            {"abFlagAB标","abFlag"},
            {"destPortCode目的地口岸代码","destPortCode"},
            {"destCountry目的国别","destCountry"},
            {"destPostCode目的地邮编","destPostCode"},
            {"goodsValueTotal总价值","goodsValueTotal"},
            {"currencySymbol币种","currencySymbol"},
            {"goodsNumber件数","goodsNumber" },

        };

        /// <summary>
        /// Goods-level counterpart of DicMainColumns. Two labels here map to the same "Location"
        /// field, so reversing this dictionary would lose one of them.
        /// </summary>
        public static Dictionary<string, string> DicGoodsColumns = new Dictionary<string, string>()
        {
            {"零售订单号","RetailOrderID"},
            {"配货单","SortingID"},
            {"货品","Goods_No"},
            {"货品名称", "Goods_Name"},
            {"条形码", "BarCode"},
            {"数量", "Quantity"},
            {"内长", "Long"},
            {"颜色编号", "ColorID"},
            {"颜色说明", "Color"},
            {"尺码", "Size"},
            {"付款金额", "Amount"},
            {"货品简易仓位","Location"},
            {"储存位","Location2"},
            {"仓位", "Location"},
            {"线上货品名称","WebGoodsName" },
            {"线上货品属性","SkuPropertiesName" },
            {"货架编号","ShelfNo" },
            {"年份","Year" },
            {"系列","Range" },
            {"季节","Season" },
            {"单位","Unit" },
            {"类别","Category" },
            {"品牌","Brand" },
            {"款型","Pattern" },
            {"面料","Material" },
            {"授权","Authorisation" },
            {"上货日期","NewOld" },
            {"性别","Sex" },
            {"尺码类别","Size_class" },
            {"录入日期","Input_Date" },
            {"吊牌价","UnitPrice" },
            {"面料1","Material1" },
            {"面料2","Material2" },
            {"面料3","Material3" },
            {"产地","ProducingArea" },
            {"执行标准","ExecuteStandard" },
            {"里料成分","InsideMaterial" },
            {"填充成分","FillMaterial" },
            {"折扣类别","Reserve1" },
            {"换货类别","Reserve2" },
            {"保留字段3","Reserve3" },
            {"保留字段4","Reserve4" },
            {"助记码","HelpRemember" },
            {"厂家编号","ManuFacturer" },
            {"供应商","Supply_No" },
            {"货品备注","GoodsRemark" },
            {"进货价","WholeSalePrice" },
            {"吊牌价2","DpPrice2" },
            {"吊牌价3","DpPrice3" },
            {"吊牌价4","DpPrice4" },
            {"吊牌价5","DpPrice5" },
            {"吊牌价6","DpPrice6" },
            {"吊牌价7","DpPrice7" },
            {"吊牌价8","DpPrice8" },
            {"吊牌价9","DpPrice9" },
            {"吊牌价10","DpPrice10" },
            {"吊牌价11","DpPrice11" },
            {"吊牌价12","DpPrice12" },
            {"货品税率","TaxRate" },
            {"货品属性","Property" },
            {"货品性质","XingZhi" },
            {"自定义字段1","Definition1" },
            {"自定义字段2","Definition2" },
            {"自定义字段3","Definition3" },
            {"自定义字段4","Definition4" },
            {"自定义字段5","Definition5" },
            {"自定义字段6","Definition6" },
            {"自定义字段7","Definition7" },
            {"自定义字段8","Definition8" },
            {"二级类别","Category2" },
            {"货期","GoodsDate" },
            {"设计师","Designer" },
            {"安全类别","SafeCategory" },
            {"吊牌成份","DpPart" },
            {"号型","SizeTypeID" }
        };

        /// <summary>
        /// 用于secret串的拼接
        /// </summary>
        public static Dictionary<string, string> OrderTypeFieldMapping = new Dictionary<string, string>()
        {
            {"出货单", "DeliveryID"},
            {"配货单", "SortingID"},
            {"仓库调出单", "WareToutID"},
            {"采购退货单", "PuReturnID"},
            {"渠道调出单", "ShopToutID"},
            {"渠道退货单", "DealeReturnID"},
            {"配货箱", "SortingBoxNo"},
        };

        /// <summary>
        /// The same labels as OrderTypeFieldMapping, but the warehouse transfer-out maps to
        /// DeliveryID and the box maps to BoxNo.
        /// </summary>
        public static Dictionary<string, string> OrderTypeRealyFieldMapping = new Dictionary<string, string>()
        {
            {"出货单", "DeliveryID"},
            {"配货单", "SortingID"},
            {"仓库调出单", "DeliveryID"},
            {"采购退货单", "PuReturnID"},
            {"渠道调出单", "ShopToutID"},
            {"渠道退货单", "DealeReturnID"},
            {"配货箱", "BoxNo"},
        };

        /// <summary>
        /// Null or whitespace input comes back unchanged; anything else is trimmed before masking.
        /// </summary>
        public static string HideFourDigitMobile(string mobile)
        {
            if (string.IsNullOrWhiteSpace(mobile))
            {
                return mobile;
            }
            mobile = mobile.Trim();
            char[] strChars;
            // Numbers of 5 to 8 characters, or longer ones containing '-', keep only their last 4
            // characters: "12345678" becomes "****5678" and "010-1234567" becomes "*******4567".
            if ((mobile.Length <= 8 || mobile.Contains('-')) && mobile.Length > 4)//座机号码特殊处理
            {
                char[] strChars1;
                strChars1 = mobile.ToCharArray();
                // Runs from index Length-5 down to 0, so every character except the last four is
                // replaced.
                for (int i = mobile.Length - 5; i >= 0; i--)
                {
                    strChars1[i] = '*';
                }
                return new string(strChars1);
            }
            else
            {
                strChars = mobile.ToCharArray();
                // Masks the four characters just before the last four: for "12345678901" the
                // indices are 6, 5, 4 and 3, giving "123****8901".
                for (int i = 0; i < 4; i++)//座机处理问题
                {
                    int index = mobile.Length - 5 - i;
                    // Index 0 is never masked, and on strings of 4 or fewer characters every index
                    // is negative, so those strings come back trimmed but unmasked.
                    if (index > 0 && strChars.Length > index)
                    {
                        strChars[mobile.Length - 5 - i] = '*';
                    }
                }
                return new string(strChars);
            }
        }
        /// <summary>
        /// Null gives an empty string. One character is returned as is, two characters become the
        /// first plus "*", and three characters keep the first and last: "ABC" becomes "A*C".
        /// </summary>
        public static string HideDigitName(string str)
        {
            if (str == null) return "";

            str = str.Trim();

            if (str.Length < 2)
            {
                return str;
            }
            if (str.Length == 2)
            {
                return str[0] + "*";
            }
            if (str.Length == 3)
            {
                return str[0] + "*" + str[2];
            }
            // For 4 or more characters, two asterisks replace the two characters starting at
            // (Length-2)/2: "ABCD" gives "A**D", "ABCDE" gives "A**DE" and "ABCDEF" gives
            // "AB**EF". The length never changes.
            int len = (str.Length - 2) / 2;
            string result = str.Substring(0, len) + "**";
            result += str.Substring(result.Length);
            return result;
        }

        /// <summary>
        /// Replaces the last num characters with asterisks: with the default of 6, "1234567890"
        /// becomes "1234******". Strings no longer than num are returned unchanged, and null gives
        /// an empty string.
        /// </summary>
        public static string HideDigitLastNum(string str, int num = 6)
        {
            if (str == null) return "";
            if (str.Length <= num)
            {
                return str;
            }
            string sym = "";
            // One asterisk per masked character, so the result has the same length as the input.
            for (int i = 0; i < num; i++)
            {
                sym += "*";
            }
            return str.Substring(0, str.Length - num) + sym;
        }

        /// <summary>
        /// Invalid Base64 throws from Convert.FromBase64String before any stream is created.
        /// </summary>
        public static Image ConvertBase64ToImage(string base64String)
        {
            var imageBytes = Convert.FromBase64String(base64String);
            //图片在其生命周期内都要读取这个流, 不能释放
            MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
            ms.Write(imageBytes, 0, imageBytes.Length);
            return Image.FromStream(ms, true);
        }
        /// <summary>
        /// 针对不同的channelID设置EType值
        /// </summary>
        /// <param name="logisticsName">物流公司名称</param>
        /// <param name="stockType">单据类型</param>
        /// <returns></returns>
        public static int GetOtherEType(string logisticsName,int stockType,string stockID)
        { 
             bool IsYunDa =   logisticsName.Contains("韵达");
             bool IsZTO =  logisticsName.Contains("中通"); 
            //韵大
            if (IsYunDa || IsZTO)
            {
                // Retail orders read the customer option for stockID; every other stock type reads
                // the warehouse option, with the key chosen by which company name matched.
                var key = stockType == (int)OrderType.零售订单 ? (IsYunDa ? "Cust_IsUseAloneYundaConfig" : "Cust_IsUseAloneZTOConfig") : (IsYunDa ? "Ware_IsUseAloneYundaConfig" : "Ware_IsUseAloneZTOConfig");
                // The option value replaces the name match: a matching name whose option converts
                // to false ends up returning 0.
                var flag = ConvertService.ConvertToBool(stockType == (int)OrderType.零售订单 ? ChannelOptionsSet.GetCustomerOptionData(stockID, key) : ChannelOptionsSet.GetWarehouseOptionData(stockID, key));
                if (IsYunDa)
                {
                    IsYunDa = flag;//始终保持同步                   
                }
                else if(IsZTO)
                {
                    IsZTO = flag;//始终保持同步
                }
            }
            // A name containing both company texts is handled as the first one, both for the
            // option key and for the result, so it returns 72 or 0.
            if (IsYunDa)
            {
                return 72;
            }else if (IsZTO)
            {
                return 73;
            }

            return 0;
        }

        /// <summary>
        /// Private to Common: GetPictureForHtml is the only code here that uses it, and its nested
        /// native types exist only to support Snapshot.
        /// </summary>
        private class WebControlImage
        {
            #region WebControl网页控制插件转图片 需要引用Win32.cs的类库
            public class Snapshot
            {
                #region TakeSnapshot 图像截屏方法
                /// <summary>
                /// 图像截屏方法
                /// </summary>
                /// <param name="pUnknown">
                /// 必需。图像源的IUnknown接口 
                /// </param>
                /// <param name="bmpRect">
                /// 必需。生成的BMP图像尺寸。可以是Graphics类型的Size、Rectangle 或者 Size(长、宽)。
                /// </param>
                /// <returns>返回类型是Bitmap。可以按照是否返回 Null 判断是否绘制成功。
                /// </returns>
                public Bitmap TakeSnapshot(object pUnknown, System.Drawing.Rectangle bmpRect)
                {
                    // Returns null rather than throwing when there is nothing to draw or the
                    // object is not a COM object.
                    if (pUnknown == null)
                        return null;
                    if (!Marshal.IsComObject(pUnknown))
                        return null;

                    UnsafeNativeMethods.IViewObject viewObject = null;
                    IntPtr intPtr = IntPtr.Zero;
                    // The bitmap matches the requested rectangle, so a rectangle of 0 by 0 fails
                    // here in the Bitmap constructor.
                    Bitmap bmp = new Bitmap(bmpRect.Width, bmpRect.Height);
                    Graphics g = Graphics.FromImage(bmp);

                    // Both calls add a COM reference; the finally block releases them, including
                    // when Draw throws.
                    IntPtr pUnk = Marshal.GetIUnknownForObject(pUnknown);
                    Marshal.QueryInterface(pUnk, ref UnsafeNativeMethods.IID_IViewObject, out intPtr);

                    try
                    {
                        viewObject = Marshal.GetTypedObjectForIUnknown(intPtr, typeof(UnsafeNativeMethods.IViewObject)) as UnsafeNativeMethods.IViewObject;
                        // Draw is given the bitmap's device context and bmpRect as the bounds, so
                        // the object paints itself straight into the bitmap.
                        viewObject.Draw(1, -1, IntPtr.Zero, null, IntPtr.Zero, g.GetHdc(), new NativeMethods.COMRECT(bmpRect), null, IntPtr.Zero, 0);
                    }
                    catch (Exception ex)
                    {
                        // The error is written to the console and passed on to the caller; the
                        // references are still released by the finally block.
                        Console.WriteLine(ex.Message);
                        throw ex;
                    }
                    finally
                    {
                        //释放 GetIUnknownForObject 与 QueryInterface 增加的引用计数
                        if (intPtr != IntPtr.Zero)
                            Marshal.Release(intPtr);
                        Marshal.Release(pUnk);
                    }
                    // The Graphics is disposed only after a successful Draw, and the finished
                    // bitmap is returned to the caller, who owns it.
                    g.Dispose();
                    return bmp;
                }
                #endregion
            }

            /// <summary>
            /// Groups the COM interface and its IID; the attribute removes the runtime security
            /// stack walk on calls into unmanaged code.
            /// </summary>
            [SuppressUnmanagedCodeSecurity]
            internal static class UnsafeNativeMethods
            {
                #region IViewObject接口的IID
                /// <summary>
                /// Must equal the Guid attribute on IViewObject; Snapshot passes it to
                /// QueryInterface to request that interface.
                /// </summary>
                public static Guid IID_IViewObject = new System.Guid("{0000010d-0000-0000-C000-000000000046}");
                #endregion

                #region IViewObject接口的定义
                //
                // 摘要:
                //     执行输出操作并获得视图对象的渲染状态的更改通知
                [ComImport]
                [Guid("0000010d-0000-0000-C000-000000000046")]
                [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
                public interface IViewObject
                {
                    #region 方法
                    //
                    // 摘要:
                    //     在给定的特定设备上下文中绘制指定方面的视图对象的表示形式。
                    //
                    // 参数:
                    //   dwDrawAspect:
                    //     用于指定指示对象表示方式的 System.Runtime.InteropServices.ComTypes.DVASPECT
                    //     值。
                    //
                    //   lindex:
                    //     数据相关的索引，由以文件格式描述数据的格式化字段（类似寄存器）提供。 如果没有使用索引，则值为 -1。
                    //
                    //   pvAspect:
                    //     用于获得 dwDrawAspect 中指示的信息。
                    //
                    //   ptd:
                    //     指向 System.Runtime.InteropServices.ComTypes.DVTARGETDEVICE 结构的指针，
                    //     用于指定调用方所需的打印目标的信息。
                    //
                    //   hdcTargetDev:
                    //     要在上面绘制的设备的设备上下文的句柄。
                    //
                    //   hdcDraw:
                    //     要在上面绘制的设备上下文的句柄。
                    //
                    //   lprcBounds:
                    //     要绘制到的区域指针，该指针指定 hdcDraw 的坐标。
                    //
                    //   lprcWBounds:
                    //     指向 hdcDraw 坐标中矩形大小的指针。
                    //
                    //   pfnContinue:
                    //     指向允许继续进行绘图的函数的指针，例如继续执行一个冗长的图纸。
                    //
                    //   dwContinue:
                    //     传递给回调函数的对象相关的特定值。
                    //
                    // 返回结果:
                    //     如果该方法成功，则返回 System.Runtime.InteropServices.ComTypes.IViewObject.Draw(System.UInt32,System.Int32,System.IntPtr,System.Runtime.InteropServices.ComTypes.DVTARGETDEVICE,System.IntPtr,System.IntPtr,System.Runtime.InteropServices.ComTypes.COMRECT,System.Runtime.InteropServices.ComTypes.COMRECT,System.IntPtr,System.UIntPtr)；否则，返回失败代码。
                    [MethodImpl(MethodImplOptions.PreserveSig)]
                    int Draw(
                        [In, MarshalAs(UnmanagedType.U4)] int dwDrawAspect,
                        int lindex,
                        IntPtr pvAspect,
                        [In] NativeMethods.tagDVTARGETDEVICE ptd,
                        IntPtr hdcTargetDev,
                        IntPtr hdcDraw,
                        [In] NativeMethods.COMRECT lprcBounds,
                        [In] NativeMethods.COMRECT lprcWBounds,
                        IntPtr pfnContinue,
                        [In] int dwContinue
                    );

                    /// <summary>
                    /// A ComImport interface is called by slot position, so these methods must keep
                    /// the native declaration order; removing or moving one, even an unused one,
                    /// sends every later call to the wrong method.
                    /// </summary>
                    [MethodImpl(MethodImplOptions.PreserveSig)]
                    int GetColorSet(
                        [In, MarshalAs(UnmanagedType.U4)] int dwDrawAspect,
                        int lindex,
                        IntPtr pvAspect,
                        [In] NativeMethods.tagDVTARGETDEVICE ptd,
                        IntPtr hicTargetDev,
                        [Out] NativeMethods.tagLOGPALETTE ppColorSet
                    );

                    /// <summary>
                    /// PreserveSig returns the HRESULT as an int instead of turning a failure into
                    /// an exception; SetAdvise and GetAdvise lack it, so their failures throw.
                    /// </summary>
                    [MethodImpl(MethodImplOptions.PreserveSig)]
                    int Freeze(
                        [In, MarshalAs(UnmanagedType.U4)] int dwDrawAspect,
                        int lindex,
                        IntPtr pvAspect,
                        [Out] IntPtr pdwFreeze
                    );

                    /// <summary>
                    /// Takes the token that Freeze returns.
                    /// </summary>
                    [MethodImpl(MethodImplOptions.PreserveSig)]
                    int Unfreeze(
                      [In, MarshalAs(UnmanagedType.U4)] int dwFreeze
                    );
                    //
                    // 摘要:
                    //     为数据发生更改时视图对象的通知接收器指定地址。
                    //
                    // 参数:
                    //   aspects:
                    //     System.Runtime.InteropServices.ComTypes.DVASPECT 值之一，指定将影响视图对象的方面集。
                    //
                    //   advf:
                    //     指定通知标志的一组 System.Runtime.InteropServices.ComTypes.ADVF 值。
                    //
                    //   pAdvSink:
                    //     System.Runtime.InteropServices.ComTypes.IAdviseSink 实例。
                    void SetAdvise(
                        [In, MarshalAs(UnmanagedType.U4)] int aspects,
                        [In, MarshalAs(UnmanagedType.U4)] int advf,
                        [In, MarshalAs(UnmanagedType.Interface)] ComTypes.IAdviseSink pAdvSink
                    );
                    // 摘要:
                    //     获取先前设置为视图对象的通知接收器的地址。
                    // 参数:
                    //   paspects:
                    //     指向一个值的 System.Runtime.InteropServices.ComTypes.DVASPECT 值的指针，该值指定将影响以前在 System.Runtime.InteropServices.ComTypes.IViewObject.SetAdvise(System.Int32,System.Int32,System.Runtime.InteropServices.ComTypes.IAdviseSink)
                    //     调用中设置的视图对象的方面集。
                    //
                    //   advf:
                    //     指向在 System.Runtime.InteropServices.ComTypes.IViewObject.SetAdvise(System.Int32,System.Int32,System.Runtime.InteropServices.ComTypes.IAdviseSink)
                    //     调用中指定的任何 System.Runtime.InteropServices.ComTypes.ADVF 标志的指针。
                    //
                    //   pAdvSink:
                    //     指向在先前的 System.Runtime.InteropServices.ComTypes.IViewObject.SetAdvise(System.Int32,System.Int32,System.Runtime.InteropServices.ComTypes.IAdviseSink)
                    //     调用中指定的 System.Runtime.InteropServices.ComTypes.IAdviseSink 指针的指针。
                    void GetAdvise(
                        [In, Out, MarshalAs(UnmanagedType.LPArray)] int[] paspects,
                        [In, Out, MarshalAs(UnmanagedType.LPArray)] int[] advf,
                        [In, Out, MarshalAs(UnmanagedType.LPArray)] ComTypes.IAdviseSink[] pAdvSink
                    );

                    #endregion
                }
                #endregion

            }

            //内部方法块
            internal static class NativeMethods
            {
                #region 定义后续方法将引用的结构体
                /// <summary>
                /// The sequential layout and the field widths (one 4-byte field, then four 2-byte
                /// offsets) must match the native structure, because it is marshaled by position.
                /// </summary>
                [StructLayout(LayoutKind.Sequential)]
                public sealed class tagDVTARGETDEVICE
                {
                    [MarshalAs(UnmanagedType.U4)]
                    public int tdSize;
                    [MarshalAs(UnmanagedType.U2)]
                    public short tdDriverNameOffset;
                    [MarshalAs(UnmanagedType.U2)]
                    public short tdDeviceNameOffset;
                    [MarshalAs(UnmanagedType.U2)]
                    public short tdPortNameOffset;
                    [MarshalAs(UnmanagedType.U2)]
                    public short tdExtDevmodeOffset;
                }
                /* Class / Structure for COMRECT. */
                [StructLayout(LayoutKind.Sequential)]
                public class COMRECT
                {
                    /// <summary>
                    /// Edges, not a size: right and bottom hold coordinates, so the width is right
                    /// minus left.
                    /// </summary>
                    public int left;
                    public int top;
                    public int right;
                    public int bottom;

                    public COMRECT()
                    {
                    }

                    /// <summary>
                    /// Rectangle.Right and Bottom are X+Width and Y+Height, so Rectangle(0, 0, 800,
                    /// 600) becomes 0, 0, 800, 600.
                    /// </summary>
                    public COMRECT(System.Drawing.Rectangle r)
                    {
                        this.left = r.X;
                        this.top = r.Y;
                        this.right = r.Right;
                        this.bottom = r.Bottom;
                    }

                    public COMRECT(int left, int top, int right, int bottom)
                    {
                        this.left = left;
                        this.top = top;
                        this.right = right;
                        this.bottom = bottom;
                    }

                    /// <summary>
                    /// Converts a position and a size to edges: FromXYWH(10, 20, 100, 50) gives
                    /// left 10, top 20, right 110, bottom 70.
                    /// </summary>
                    public static COMRECT FromXYWH(int x, int y, int width, int height)
                    {
                        return new COMRECT(x, y, x + width, y + height);
                    }

                    public override string ToString()
                    {
                        // The separators are non-breaking spaces (U+00A0) rather than ordinary
                        // spaces.
                        return "Left\u00A0=\u00A0" + this.left.ToString() + "\u00A0"
                               + "Top\u00A0" + this.top.ToString() + "\u00A0"
                               + "Right\u00A0=\u00A0" + this.right.ToString() + "\u00A0"
                               + "Bottom\u00A0=\u00A0" + this.bottom.ToString();
                    }
                }
                /* Class / Structure for tagLOGPALETTE. */
                [StructLayout(LayoutKind.Sequential)]
                public sealed class tagLOGPALETTE
                {
                    /// <summary>
                    /// Declares only the version and the entry count.
                    /// </summary>
                    [MarshalAs(UnmanagedType.U2)]
                    public short palVersion;
                    [MarshalAs(UnmanagedType.U2)]
                    public short palNumEntries;
                }
                #endregion
            }
            #endregion
        }


    }
}
