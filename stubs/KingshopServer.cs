// 替代品: Kingshop 服务端及其客户端调用 (Torvoza.Kingshop.Agent / Torvoza.Fgs.Agent / Torvoza.Agent /
// Torvoza.Kingshop.Safe / Torvoza.Eip)。一个内存中的小服务端: 启动时从 ServerData.xml 读入一个 DataSet,
// 查询、分配快递单号、回写打印信息都在这个 DataSet 上真实进行 (不写回文件)。
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Torvoza.Core;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 服务端数据 (ServerData.xml)
    /// </summary>
    internal static class ServerData
    {
        private static readonly Lazy<DataSet> data = new Lazy<DataSet>(() =>
        {
            DataSet ds = new DataSet();
            ds.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"));
            ds.Tables["KS2_RetailOrder"].PrimaryKey = new[] { ds.Tables["KS2_RetailOrder"].Columns["RetailOrderID"] };
            return ds;
        });

        internal static DataTable Table(string tableName)
        {
            return data.Value.Tables[tableName];
        }

        internal static DataRow FindOrder(object retailOrderID)
        {
            return Table("KS2_RetailOrder").Rows.Find(retailOrderID.ConvertToString());
        }

        /// <summary>
        /// 按条件 (可带开头的 AND) 查询表, columns 形如 "*", "[Name]", "ProductCode AS Code, Description AS Name"
        /// </summary>
        internal static DataTable Query(string tableName, string columns, string condition)
        {
            DataTable source = Table(tableName);
            string filter = Regex.Replace(condition ?? "", @"^\s*AND\s+", "", RegexOptions.IgnoreCase);
            DataTable result = source.Clone();
            foreach (DataRow row in source.Select(filter))
            {
                result.ImportRow(row);
            }
            if (columns.Trim() == "*")
            {
                return result;
            }
            string[][] names = columns.Split(',').Select(x => Regex.Split(x.Trim(), @"\s+AS\s+", RegexOptions.IgnoreCase)).ToArray();
            result = new DataView(result).ToTable(tableName, false, names.Select(x => x[0].Trim('[', ']')).ToArray());
            for (int i = 0; i < names.Length; i++)
            {
                result.Columns[i].ColumnName = names[i].Last().Trim('[', ']');
            }
            return result;
        }

        internal static string Equal(string column, object value)
        {
            return "[" + column + "] = " + Quote(value);
        }

        internal static string In(string column, IEnumerable<object> values)
        {
            string list = string.Join(",", values.Select(Quote));
            return list.Length == 0 ? "1 = 0" : "[" + column + "] IN (" + list + ")";
        }

        private static string Quote(object value)
        {
            return "'" + value.ConvertToString().Replace("'", "''") + "'";
        }
    }

    public static class Generic
    {
        public static object GetScaleData(string tableName, string keyColumn, string keyValue, string valueColumn)
        {
            DataTable table = ServerData.Query(tableName, valueColumn, ServerData.Equal(keyColumn, keyValue));
            return table.Rows.Count > 0 ? table.Rows[0][0] : null;
        }

        public static DataSet GetTableData(string tableName, string columns, string condition)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(ServerData.Query(tableName, columns, condition));
            return ds;
        }

        public static DataTable SelectTableDataByID(string tableName, string columns, string idColumn, string id)
        {
            return ServerData.Query(tableName, columns, ServerData.Equal(idColumn, id));
        }
    }
}

namespace Torvoza.Kingshop.Agent
{
    using Torvoza.Fgs.Agent;

    public static class KS2_Commons
    {
        public static ResultDataSet GetCustomTableColumns(string tableName, string columns, string values, string selectColumns)
        {
            string[] valueList = values.Split(',');
            string condition = string.Join(" AND ", columns.Split(',').Select((x, i) => ServerData.Equal(x.Trim(), valueList[i])));
            return new ResultDataSet { Result = Generic.GetTableData(tableName, selectColumns, condition) };
        }
    }

    public static class KS2_ExpressEBill
    {
        private static int sequence;

        /// <summary>
        /// 为没有快递单的订单取电子面单号, 返回空串或不能取号的订单信息
        /// </summary>
        public static string FillExpressEBill(DataSet dsRetailOrderID, int eBillType)
        {
            DataTable answer = Fill(dsRetailOrderID);
            return string.Join(";", answer.Select("Message <> ''").Select(x => x["Message"]));
        }

        public static ResultDataSet FillExpressEBillNew(DataSet dsRetailOrderID, int eBillType, string extendInfo)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Fill(dsRetailOrderID));
            return new ResultDataSet { Result = ds };
        }

        private static DataTable Fill(DataSet dsRetailOrderID)
        {
            DataTable answer = new DataTable("EBillResult");
            answer.Columns.Add("RetailOrderID");
            answer.Columns.Add("ExpressNo");
            answer.Columns.Add("Message");
            DataTable expand = dsRetailOrderID.Tables["ExpressExpandInfo"];
            DataTable sfApiInfo = dsRetailOrderID.Tables["SFApiInfo"];
            foreach (DataRow row in dsRetailOrderID.Tables["dtRetailOrderID"].Rows)
            {
                DataRow order = ServerData.FindOrder(row["RetailOrderID"]);
                if (order == null)
                {
                    answer.Rows.Add(row["RetailOrderID"], "", "零售订单[" + row["RetailOrderID"] + "]不存在");
                    continue;
                }
                if (order["ExpressNo"].ConvertToString().Length == 0)
                {
                    order["ExpressNo"] = order["LogisticsID"] + DateTime.Now.ToString("yyMMddHHmm") + (++sequence).ToString("D4");
                    order["ExpressTime"] = DateTime.Now;
                }
                if (expand != null && expand.Rows.Count > 0)
                {
                    order["AppointmentTime"] = expand.Rows[0]["AppointmentTime"];
                }
                if (sfApiInfo != null && sfApiInfo.Rows.Count > 0)
                {
                    order["SFCustID"] = sfApiInfo.Rows[0]["CustID"];
                }
                answer.Rows.Add(order["RetailOrderID"], order["ExpressNo"], "");
            }
            return answer;
        }
    }

    public static class KS2_RetailOrderExpressPrint
    {
        /// <summary>
        /// 打印数据的列 (订单表列名 打印标题)
        /// </summary>
        private const string PrintColumns = "RetailOrderID 零售订单号,SortingID 配货单,ExpressNo 快递单,LogisticsID 物流公司编号," +
            "KSCustomer_ID 渠道编号,SaleTypeID 销售类型,PlatformID 平台编号,ReceiverName 收件人姓名,ReceiverMobile 收件人手机," +
            "ReceiverPhone 收件人电话,ReceiverState 省份,ReceiverCity 城市,ReceiverDistrict 区县,ReceiverAddress 收件人详细地址," +
            "SendPerson 寄件人姓名,SendMobile 寄件人手机,SendPhone 寄件人电话,SendAddress 寄件人地址,GoodsInfo 货品信息,SerialNumber 打印流水号";

        public static DataSet GetExpressPrintBillBySortingID(DataSet printSet, string userID)
        {
            return GetPrintBill(printSet, "SortingID");
        }

        public static DataSet GetExpressPrintBillCustomerByRetailOrderID(DataSet printSet, string userID)
        {
            return GetPrintBill(printSet, "RetailOrderID");
        }

        private static DataSet GetPrintBill(DataSet printSet, string keyColumn)
        {
            string columns = string.Join(",", PrintColumns.Split(',').Select(x => x.Replace(" ", " AS ")));
            DataSet ds = new DataSet();
            ds.Tables.Add(ServerData.Query("KS2_RetailOrder", columns, ServerData.In(keyColumn, printSet.Tables["KS2_Print"].Rows.Cast<DataRow>().Select(x => x[keyColumn]))));
            ds.Tables[0].TableName = "PrintData";
            return ds;
        }

        /// <summary>
        /// 回写打印信息: 快递单号, 打印状态, 打印时间与打印人, 打印流水号
        /// </summary>
        public static void ModifyPrintInfo(DataSet dsPrintExpressInfo, bool expressNo, bool printStatus, bool printTime, bool serialNumber, string userID)
        {
            foreach (DataRow row in dsPrintExpressInfo.Tables[0].Rows)
            {
                DataRow order = ServerData.FindOrder(row["零售订单号"]);
                if (order == null)
                {
                    continue;
                }
                if (expressNo)
                {
                    order["ExpressNo"] = row["快递单"];
                }
                if (printStatus)
                {
                    order["PrintStatus"] = 1;
                }
                if (printTime)
                {
                    order["PrintTime"] = DateTime.Now;
                    order["PrintUser"] = userID;
                }
                if (serialNumber)
                {
                    order["SerialNumber"] = row["打印流水号"];
                }
            }
        }

        /// <summary>
        /// 跨越速运云打印: 快递单号刚分配时跨越尚未同步, 答 "运单号与客户编码不匹配"
        /// </summary>
        public static ResultObject KYSYBatchCloudPrint(DataSet ds, string printerName)
        {
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                DataRow order = ServerData.FindOrder(row["零售订单号"]);
                if (order == null || order["ExpressNo"].ConvertToString().Length == 0)
                {
                    return new ResultObject { Code = -1, Message = "订单[" + row["零售订单号"] + "]没有快递单号" };
                }
                if (order["ExpressTime"].ConvertToDateTime() > DateTime.Now.AddSeconds(-3))
                {
                    return new ResultObject { Code = -1, Message = "运单号与客户编码不匹配: " + order["ExpressNo"] };
                }
            }
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                Console.WriteLine("跨越速运云打印: " + row["快递单"] + " -> " + printerName);
            }
            return new ResultObject { Code = 0, Message = "" };
        }

        /// <summary>
        /// 回填微信视频号已打印订单的物流公司与运单号
        /// </summary>
        public static void UploadYouzanWeixinVideoShopPrintStatus(DataSet dsOrderData)
        {
            foreach (DataRow row in dsOrderData.Tables["OrderData"].Rows)
            {
                DataRow order = ServerData.FindOrder(row["RetailOrderID"]);
                if (order != null)
                {
                    order["LogisticsID"] = row["LogisticsID"];
                    order["ExpressNo"] = row["WaybillNo"];
                    order["PrintStatus"] = 1;
                    order["PrintTime"] = DateTime.Now;
                }
            }
        }
    }
}

namespace Torvoza.Agent
{
    using Torvoza.Fgs.Agent;

    public static class ChannelOptionsSet
    {
        public static object GetCustomerOptionData(string customerID, string key)
        {
            return GetOption("Customer", customerID, key);
        }

        public static object GetWarehouseOptionData(string warehouseID, string key)
        {
            return GetOption("Warehouse", warehouseID, key);
        }

        private static object GetOption(string ownerType, string ownerID, string key)
        {
            DataTable table = ServerData.Query("KS2_ChannelOption", "OptionValue",
                ServerData.Equal("OwnerType", ownerType) + " AND " + ServerData.Equal("OwnerID", ownerID) + " AND " + ServerData.Equal("OptionKey", key));
            return table.Rows.Count > 0 ? table.Rows[0][0] : "";
        }
    }
}

namespace Torvoza.Kingshop.Safe
{
    using Torvoza.Fgs.Agent;

    /// <summary>
    /// 唯品会收件人信息: 订单上只存脱敏数据, 明文存于安全表 KS2_VIPReceiverInfo
    /// </summary>
    public static class VIPMarketPlaceSafeLog
    {
        public static DataTable GetEmptyDataTableForReceiverInfo()
        {
            return ServerData.Query("KS2_VIPReceiverInfo", "*", "1 = 0");
        }

        public static DataTable DecryptReceiverInfo(DataTable receiverInfo)
        {
            return ServerData.Query("KS2_VIPReceiverInfo", "*", ServerData.In("RetailOrderID", receiverInfo.Rows.Cast<DataRow>().Select(x => x["RetailOrderID"])));
        }
    }
}

namespace Torvoza.Eip
{
    using Torvoza.Fgs.Agent;

    public static class CacheManager
    {
        public static string GetOption(string name)
        {
            return Generic.GetScaleData("KS2_Options", "OptionName", name, "OptionValue").ConvertToString();
        }
    }

    public static class BusinessCommon
    {
        public static DialogResult ShowMessage(string text, string caption, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
        }
    }
}
