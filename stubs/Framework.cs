// 替代品: Torvoza 框架 (Torvoza.Core / Torvoza.Common / Torvoza.Controls) 中本项目调用的部分。
// 真正的框架由宿主程序 (Kingshop) 提供, 这里只保留被调用的成员, 并做真实的转换。
using System;
using System.Data;
using System.Globalization;

namespace Torvoza.Core
{
    /// <summary>
    /// 类型转换, 既可静态调用也可作为扩展方法调用
    /// </summary>
    public static class ConvertService
    {
        public static string ConvertToString(this object value)
        {
            return (value == null || value == DBNull.Value) ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int ConvertToInt(this object value)
        {
            decimal result;
            return decimal.TryParse(ConvertToString(value), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? (int)result : 0;
        }

        public static bool ConvertToBool(this object value)
        {
            string text = ConvertToString(value).Trim();
            return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static DateTime ConvertToDateTime(this object value)
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime result;
            return DateTime.TryParse(ConvertToString(value), out result) ? result : DateTime.MinValue;
        }
    }

    public class ResultObject
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }

    public class ResultDataSet : ResultObject
    {
        public DataSet Result { get; set; }
    }

    public class ResultDataTable : ResultObject
    {
        public DataTable Result { get; set; }
    }
}

namespace Torvoza.Common
{
    public enum VersionMode
    {
        Standard,
        Logistics
    }

    /// <summary>
    /// 当前登录用户与版本, 由宿主程序设置
    /// </summary>
    public static class GlobalObject
    {
        public static VersionMode VersionMode { get; set; }
        public static string UserID { get; set; }
    }
}

namespace Torvoza.Common.Generic.Entity
{
    public enum OrderType
    {
        零售订单 = 1
    }
}

namespace Torvoza.Controls
{
    public class Form : System.Windows.Forms.Form
    {
    }
}
