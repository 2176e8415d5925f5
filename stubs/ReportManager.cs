// 替代品: ReportManager (.repx 报表模板的渲染与打印)。不是渲染器: 只写一行, 说明模板文件、打印机 (或预览) 和交给它的数据行数。
using System;
using System.Data;

namespace ReportManager
{
    public static class SizeManager
    {
        public static void Print(string repFile, DataSet ds, bool showDialog, string printerName)
        {
            Console.WriteLine("打印 " + repFile + " -> " + printerName + ": " + ds.Tables[0].Rows.Count + " 行");
        }

        public static void Preview(string repFile, DataSet ds)
        {
            Console.WriteLine("预览 " + repFile + ": " + ds.Tables[0].Rows.Count + " 行");
        }
    }
}
