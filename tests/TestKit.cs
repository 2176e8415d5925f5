/*
 * Test helpers that create orders in the in-memory server table, capture console output and drive
 * WinForms windows. NewOrder clones the LS0001 template row under fresh IDs and reads it back
 * through the host query. WhenShown polls the open forms on a timer; CloseMessage and Pages build
 * on it and on Pump, which only works while a message loop runs.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Torvoza.Common;
using Torvoza.Fgs.Agent;
using Torvoza.Kingshop.EWaybillPrint;
using Torvoza.Kingshop.EWaybillPrint.EPrintBusiness;
using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EWaybillPrint.Tests
{
    /// <summary>
    /// 测试辅助: 在内存服务端加订单, 截取控制台输出, 驱动窗口
    /// </summary>
    internal static class TestKit
    {
        /// <summary>
        /// Shared counter that makes IDs unique across tests (T1/TP1, T2/TP2, …). Test
        /// parallelization is disabled for the assembly, so increments do not race.
        /// </summary>
        private static int number;

        static TestKit()
        {
            // The static constructor runs before any helper, so the global user is set first.
            GlobalObject.UserID = "tester";
        }

        /// <summary>
        /// 照 LS0001 在服务端加一个订单, 返回宿主看到的订单行
        /// </summary>
        internal static DataRow NewOrder(string logisticsId, int eExpressType, string expressNo = null)
        {
            DataRow order = ServerData.Table("KS2_RetailOrder").NewRow();
            // Copies every column from the template so required fields are filled; the lines below
            // override the identifying columns.
            order.ItemArray = ServerData.FindOrder("LS0001").ItemArray;
            order["RetailOrderID"] = "T" + (++number);
            order["SortingID"] = "TP" + number;
            order["LogisticsID"] = logisticsId;
            order["EExpressType"] = eExpressType;
            // A null expressNo is stored as DBNull, the DataRow form of an empty value.
            order["ExpressNo"] = (object)expressNo ?? DBNull.Value;
            order["ExpressTime"] = DateTime.Now.AddHours(-1);
            ServerData.Table("KS2_RetailOrder").Rows.Add(order);
            // Reads the row back through the host query so the test sees what the code under test
            // sees.
            return HostRow(order["RetailOrderID"]);
        }

        internal static DataRow HostRow(object retailOrderID)
        {
            // Rows[0] throws if no row matches the ID.
            return Generic.SelectTableDataByID("KS2_RetailOrder", "*", "RetailOrderID", retailOrderID.ToString()).Rows[0];
        }

        internal static DataRow Server(DataRow row)
        {
            return ServerData.FindOrder(row["RetailOrderID"]);
        }

        internal static DataSet PrintData(EPrintBase ePrint, params DataRow[] rows)
        {
            // Builds the PRINT-mode data set first, then passes it with the rows to
            // GetStatusPrintDataSet.
            return ePrint.GetStatusPrintDataSet(rows, ePrint.GetPrintDataSet(rows, OperationMode.PRINT));
        }

        internal static string Output(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so a throwing action still gives the console back.
                Console.SetOut(console);
            }
            return writer.ToString();
        }

        /// <summary>
        /// 窗口 (模态也可) 出现后对它做 action
        /// </summary>
        internal static void WhenShown<T>(Action<T> action, Func<T, bool> match = null) where T : Form
        {
            // A WinForms timer ticks on the UI thread only while a message loop runs, such as a
            // modal dialog's loop or Pump.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible && (match == null || match(x)));
                if (form != null)
                {
                    // Disposed before the action, so a modal loop opened by the action cannot tick
                    // again and run the action twice.
                    timer.Dispose();
                    action(form);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// 消息框出现后关掉它, 记下标题与内容
        /// </summary>
        internal static void CloseMessage(Action<string> seen)
        {
            WhenShown<Form>(box =>
            {
                // Reads the private text field by reflection; if that field is absent, only the
                // title and ":" are reported.
                seen(box.Text + ":" + box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(box));
                box.Close();
            }, x => x.GetType().Name == "MessageBoxForm");
        }

        internal static void Pump(Func<bool> done)
        {
            // At most 100 rounds of 50 ms, about five seconds, then returns even if done() is
            // still false.
            for (int i = 0; i < 100 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// 预览窗口显示出 expected 张图片后, 返回图片下的页码
        /// </summary>
        internal static string[] Pages(frmShowPreview preview, int expected)
        {
            Control panel = preview.Controls["panel1"];
            Pump(() => panel.Controls.OfType<PictureBox>().Count() >= expected);
            return panel.Controls.OfType<Label>().Select(x => x.Text).ToArray();
        }
    }
}
