/*
 * Keeps one process-wide instance of each platform's cloud print client, plus a few configuration
 * values and lookup tables, all as static members. Each client is built the first time its
 * property is read and is reused after that. The ShunFeng client is the exception in how it is
 * built: it first reads an ERP code from the base data table and two options, and passes them to
 * its constructor. The delivery template URL and two JD tables are loaded from the database on
 * first read, and the two tables have setters that can replace the cached copy or clear it.
 */
using Torvoza.Core;
using Torvoza.Eip;
using Torvoza.Fgs.Agent;
using Torvoza.Kingshop.EWaybillPrintEx;
using Torvoza.Kingshop.EWaybillPrintEx.DouDian;
using Torvoza.Kingshop.EWaybillPrintEx.CaiNiao;
using System.Configuration;
using System.Data;
using Torvoza.Kingshop.EWaybillPrintEx.XiaoHongShu;
using Torvoza.Kingshop.EWaybillPrintEx.PinDuoDuo;
using Torvoza.Kingshop.EWaybillPrintEx.AiKuCun;
using Torvoza.Kingshop.EWaybillPrintEx.KuaiShou;
using Torvoza.Kingshop.EWaybillPrintEx.VIPMarketPlace;
using Torvoza.Kingshop.EWaybillPrintEx.VIPJITX;
using Torvoza.Kingshop.EWaybillPrintEx.JingDong;
using Torvoza.Kingshop.EWaybillPrintEx.VIPJIT;
using Torvoza.Kingshop.EWaybillPrintEx.DeWu;
using Torvoza.Kingshop.EWaybillPrintEx.SF;
using Torvoza.Kingshop.EWaybillPrintEx.WeixinVideoShop;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintCommon
{
    /// <summary>
    /// All members are static. The three INI strings and the JD safe flag are set once by the type
    /// initializer before any member is first used, so later edits to the INI file or app settings
    /// are not seen until the process restarts.
    /// </summary>
    public class Cache
    {
        /// <summary>
        /// 菜鸟打印通用参数
        /// </summary>
        public static readonly string CaiNiaoPrintOpend = EWaybillPrintEx.Tool.ReadIni(
    "CaiNiaoPrintEx",//路径
    "CaiNiaoPrintEx",//章节
    "CaiNiaoPrintOpend");//键

        /// <summary>
        /// 京东打印通用参数
        /// </summary>
        public static readonly string JingDongPrintOpend = EWaybillPrintEx.Tool.ReadIni(
    "CaiNiaoPrintEx",//路径
    "JingDongPrintEx",//章节
    "JingDongPrintOpend");//键

        /// <summary>
        /// 菜鸟京东物流打印通用参数
        /// </summary>
        public static readonly string JingDongWuJiePrintOpend = EWaybillPrintEx.Tool.ReadIni(
    "CaiNiaoPrintEx",//路径
    "JingDongPrintEx",//章节
    "JingDongWuJiePrintOpend");//键

        /// <summary>
        /// 京东打印通用参数是否设置京安心
        /// </summary>
        private static bool _isSetJDSafe =  ConvertService.ConvertToBool(ConfigurationManager.AppSettings["IsSetJDSafe"]); 

        /// <summary>
        /// Each client field is written only inside its matching property getter, so an instance
        /// created there stays cached for the life of the process.
        /// </summary>
        private static CaiNiaoPrintCloud _caiNiaoPrint = null;

        private static PinDuoDuoPrintCloud _pinDuoDuoPrint = null;

        /// <summary>
        /// This field has no initializer, but a static reference field still starts as null, so the
        /// getter's null check works the same as for the others.
        /// </summary>
        private static JingDongPrintCloud _jingDongPrint;

        private static DouDianPrintCloud _douDianPrint = null;

        private static XiaoHongShuPrintCloud _XiaoHongShuPrint = null;

        private static AiKuCunPrintCloud _AiKuCunPrint = null;

        private static KuaiShouPrintCloud _kuaiShouPrint = null;

        private static VIPMarketPlacePrintCloud _vipMarketPlacePrint = null;
        private static VIPJITXPrintCloud _VIPJITXPrint = null;
        private static VIPJITPrintCloud _VIPJITPrint = null;
        private static DeWuBrandDeliveryPrintCloud _deWuBrandDeliveryPrint;
        private static SFPrintCloud _shunFengPrint;
        private static WeixinVideoShopPrintCloud _WeixinVideoShopPrint;
        /// <summary>
        /// 菜鸟打印
        /// </summary>
        public static CaiNiaoPrintCloud CaiNiaoPrint
        {
            get
            {
                // The first read creates the client and later reads return that same object.
                if (_caiNiaoPrint == null)
                {
                    _caiNiaoPrint = new CaiNiaoPrintCloud();
                }
                return _caiNiaoPrint;
            }
        }

        /// <summary>
        /// 京东打印
        /// </summary>
        public static JingDongPrintCloud JingDongPrint
        {
            get
            {
                if (_jingDongPrint == null)
                {
                    _jingDongPrint = new JingDongPrintCloud();
                }
                return _jingDongPrint;
            }
        }

        /// <summary>
        /// 拼多多打印
        /// </summary>
        public static PinDuoDuoPrintCloud PinDuoDuoPrint
        {
            get
            {
                if (_pinDuoDuoPrint == null)
                {
                    _pinDuoDuoPrint = new PinDuoDuoPrintCloud();
                }
                return _pinDuoDuoPrint;
            }
        }

        /// <summary>
        /// 抖店打印
        /// </summary>
        public static DouDianPrintCloud DouDianPrint
        {
            get
            {
                if (_douDianPrint == null)
                {
                    _douDianPrint = new DouDianPrintCloud();
                }
                return _douDianPrint;
            }
        }

        /// <summary>
        /// 小红书打印
        /// </summary>
        public static XiaoHongShuPrintCloud XiaoHongShuPrint
        {
            get
            {
                if (_XiaoHongShuPrint == null)
                {
                    _XiaoHongShuPrint = new XiaoHongShuPrintCloud();
                }
                return _XiaoHongShuPrint;
            }
        }

        /// <summary>
        /// Follows the same create-on-first-read pattern as the other platform clients.
        /// </summary>
        public static AiKuCunPrintCloud AiKuCunPrint
        {
            get
            {
                if (_AiKuCunPrint == null)
                {
                    _AiKuCunPrint = new AiKuCunPrintCloud();
                }
                return _AiKuCunPrint;
            }
        }

        public static KuaiShouPrintCloud KuaiShouPrint
        {
            get
            {
                if (_kuaiShouPrint == null)
                {
                    _kuaiShouPrint = new KuaiShouPrintCloud();
                }
                return _kuaiShouPrint;
            }
        }
        public static VIPMarketPlacePrintCloud VIPMarketPlacePrint
        {
            get
            {
                if (_vipMarketPlacePrint == null)
                {
                    _vipMarketPlacePrint = new VIPMarketPlacePrintCloud();
                }
                return _vipMarketPlacePrint;
            }
        }

        public static VIPJITXPrintCloud VIPJITXPrint
        {
            get
            {
                if (_VIPJITXPrint == null)
                {
                    _VIPJITXPrint = new VIPJITXPrintCloud();
                }
                return _VIPJITXPrint;
            }
        }

        public static VIPJITPrintCloud VIPJITPrint
        {
            get
            {
                if (_VIPJITPrint == null)
                {
                    _VIPJITPrint = new VIPJITPrintCloud();
                }
                return _VIPJITPrint;
            }
        }

        public static DeWuBrandDeliveryPrintCloud DeWuBrandDeliveryPrint
        {
            get
            {
                if (_deWuBrandDeliveryPrint == null)
                {
                    _deWuBrandDeliveryPrint = new DeWuBrandDeliveryPrintCloud();
                }
                return _deWuBrandDeliveryPrint;
            }
        }

        public static SFPrintCloud ShunFengPrint
        {
            get
            {
                if (_shunFengPrint == null)
                {
                    // Stays an empty string when no base data row matches, and the constructor
                    // then receives that empty value.
                    string checkOrderNo = string.Empty;
                    // Selects Name from base data rows where ModuleName and Code both equal
                    // KS_SFERPCODE, using the first table of the returned DataSet. Only the first
                    // row is read.
                    DataTable dt = Generic.GetTableData("KS2_BaseData", "[Name]", " AND [ModuleName] = 'KS_SFERPCODE' AND [Code] = 'KS_SFERPCODE'").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        checkOrderNo = ConvertService.ConvertToString(dt.Rows[0]["Name"]);
                    }
                    // The API URL option, the code found above and the app secret option are read
                    // only now. Changing the options later does not reach the cached instance.
                    _shunFengPrint = new SFPrintCloud(CacheManager.GetOption("SFCloudPrintNewApiUrl"), checkOrderNo, CacheManager.GetOption("SFCloudPrintNewAppSecret"));
                }
                return _shunFengPrint;
            }
        }

        public static WeixinVideoShopPrintCloud WeixinVideoShopPrint
        {
            get
            {
                if (_WeixinVideoShopPrint == null)
                {
                    _WeixinVideoShopPrint = new WeixinVideoShopPrintCloud();
                }
                return _WeixinVideoShopPrint;
            }
        }


        /// <summary>
        /// 获取物流公司模板URL
        /// </summary>
        private static string _strDeliveryTemplateURL = string.Empty;
        public static string StrDeliveryTemplateURL
        {
            get
            {
                // The check uses IsNullOrWhiteSpace instead of a null check. If no row is found or
                // the stored value is blank, the field stays empty and the query runs again on
                // every read until a non-blank value is cached.
                if (string.IsNullOrWhiteSpace(_strDeliveryTemplateURL))
                {
                    // Looks for the print setting with TemplateType 1001 and EExpressType 0 and
                    // takes CustomAreaTemplateID from the first matching row.
                    DataTable dt = Generic.GetTableData("KS2_ExpressPrintSetting", "CustomAreaTemplateID", " AND TemplateType=1001 AND EExpressType=0").Tables[0];
                    if (dt.Rows.Count > 0)
                        _strDeliveryTemplateURL = ConvertService.ConvertToString(dt.Rows[0]["CustomAreaTemplateID"]);


                }
                return _strDeliveryTemplateURL;
            }
        }


        /// <summary>
        /// 京东打印通用参数是否设置京安心
        /// </summary>
        public static bool IsSetJDSafe
        {
            // Returns the flag converted once from the IsSetJDSafe app setting at type
            // initialization.
            get { return _isSetJDSafe; }
        }

        private static DataTable _dtJDPromiseTimeType = null;
        /// <summary>
        /// 京东时效配送类型
        /// </summary>
        public static DataTable DtJDPromiseTimeType
        {
            get
            {
                // Only a null field triggers a query. A returned table is cached even if it has no
                // rows and is not re-queried, unlike StrDeliveryTemplateURL, which retries while
                // blank.
                if (_dtJDPromiseTimeType == null)
                {
                    // Takes rows whose LogisticsID is JD and renames the columns to Code and Name,
                    // so this table has the same column names as DtJDAddedService.
                    _dtJDPromiseTimeType = Generic.SelectTableDataByID("KS2_LogisticsProductCode",
                            "ProductCode AS Code, Description AS Name",
                            "LogisticsID",
                            "JD");
                }
                return _dtJDPromiseTimeType;
            }
            // Assigning null makes the next read query the database again. Assigning a table
            // replaces the cached one for every caller in the process.
            set { _dtJDPromiseTimeType = value; }
        }

        private static DataTable _dtJDAddedService = null;
        /// <summary>
        /// 京东增值服务
        /// </summary>
        public static DataTable DtJDAddedService
        {
            get
            {
                if (_dtJDAddedService == null)
                {
                    // Takes Code and Name from base data rows whose ModuleName is
                    // KS_JDAddedService.
                    _dtJDAddedService =
                        Generic.SelectTableDataByID("KS2_BaseData",
                            "Code,Name",
                            "ModuleName",
                            "KS_JDAddedService");
                }
                return _dtJDAddedService;
            }
            // Works like the DtJDPromiseTimeType setter: null forces a reload on the next read,
            // and any other value becomes the shared cached table.
            set { _dtJDAddedService = value; }
        }
    }
}
