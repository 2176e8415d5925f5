/*
 * Runs the print classes that EPrintCreator.GetEPrint returns for an express type code through a
 * whole job against the in-memory server. A job fetches waybill numbers, builds print data, prints
 * or previews, and writes results back. TestKit.NewOrder creates an order, and TestKit.Server(row)
 * returns its server row so a test can change or inspect server data. Report output is read from
 * console lines captured by TestKit.Output. Tests that change the static GlobalObject.VersionMode
 * or Cache fields restore them in finally blocks, because other tests read the same statics.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Common;
using Torvoza.Core;
using Torvoza.Kingshop.EWaybillPrint;
using Torvoza.Kingshop.EWaybillPrint.EPrintBusiness;
using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
using Torvoza.Kingshop.EWaybillPrint.EPrintFactory;
using Xunit;

namespace EWaybillPrint.Tests
{
    /// <summary>
    /// 取号、打印数据、打印与回写, 打印类都从工厂取得
    /// </summary>
    public class PrintJobTests
    {
        [Theory]
        [InlineData("YTO", 1)]
        [InlineData("JD", 4)]
        [InlineData("SF", 5)]
        [InlineData("SF", 16)]
        [InlineData("ZTO", 74)]
        public void FillExpressEBill_GetsWaybillFromServer(string logisticsId, int eExpressType)
        {
            DataRow row = TestKit.NewOrder(logisticsId, eExpressType);
            ResultDataTable result = EPrintCreator.GetEPrint(eExpressType).FillExpressEBill(new[] { row });
            Assert.Equal(0, result.Code);
            // The server builds a number as LogisticsID, then ten time digits (yyMMddHHmm), then a
            // four-digit counter. For YTO it is YTO, the time digits, then a counter such as 0001,
            // so the prefix shows the number came from the server.
            Assert.StartsWith(logisticsId, TestKit.Server(row)["ExpressNo"].ToString());
        }

        [Fact]
        public void FillExpressEBill_SkipsOrdersWithWaybill_ServerRefusalIsCode500()
        {
            EPrintBase ePrint = EPrintCreator.GetEPrint(1);
            DataRow order = TestKit.NewOrder("YTO", 1);
            // Rows NOSUCH1 and NOSUCH2 are added only to the local table, so the server has no
            // order with either id. Had NOSUCH1 been sent, the server would have answered that it
            // does not exist. A Code of 0 therefore shows that rows already holding an ExpressNo
            // are skipped.
            DataRow printed = order.Table.Rows.Add("NOSUCH1");
            printed["ExpressNo"] = "YT1";
            Assert.Equal(0, ePrint.FillExpressEBill(new[] { order, printed }).Code);
            DataRow unknown = order.Table.Rows.Add("NOSUCH2");
            ResultDataTable refused = ePrint.FillExpressEBill(new[] { unknown });
            // The server answers 零售订单[NOSUCH2]不存在. A non-empty answer becomes Code 500, with the
            // answer carried in Message.
            Assert.Equal(500, refused.Code);
            Assert.Contains("NOSUCH2", refused.Message);
        }

        [Theory]
        [InlineData(5)]
        [InlineData(16)]
        public void FillExpressEBill_SendsSFSettingsOfConfig(int eExpressType)
        {
            DataRow row = TestKit.NewOrder("SF", eExpressType);
            EPrintCreator.GetEPrint(eExpressType).FillExpressEBill(new[] { row });
            // The server copies CustID from the first row of the SFApiInfo table onto the order.
            // Types 5 and 16 must both send the CustID read from the app settings.
            Assert.Equal("7559999999", TestKit.Server(row)["SFCustID"]);
        }

        [Fact]
        public void FillExpressEBill_Kysy_AsksPickupTimeAndSendsIt()
        {
            DataRow row = TestKit.NewOrder("KYSY", 75);
            // Type 75 opens the pickup-time dialog while fetching a number. The handler ticks the
            // box and confirms, which picks a time about 30 minutes ahead.
            TestKit.WhenShown<frmAppointmentTime>(form =>
            {
                ((CheckEdit)form.Controls["chkAppointmentTime"]).Checked = true;
                ((SimpleButton)form.Controls["sbtnSure"]).PerformClick();
            });
            Assert.Equal(0, EPrintCreator.GetEPrint(75).FillExpressEBill(new[] { row }).Code);
            // The server copies AppointmentTime from the first ExpressExpandInfo row onto the
            // order. The range starts at 28 minutes because the time was chosen before the request
            // ran.
            string sent = TestKit.Server(row)["AppointmentTime"].ToString();
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", sent);
            Assert.InRange((DateTime.Parse(sent) - DateTime.Now).TotalMinutes, 28, 31);
        }

        [Theory]
        [InlineData("YTO", 1)]
        [InlineData("SF", 16)]
        [InlineData("ZTO", 74)]
        public void FillExpressEBillNew_ResultHoldsServerAnswer(string logisticsId, int eExpressType)
        {
            DataRow row = TestKit.NewOrder(logisticsId, eExpressType);
            // FillExpressEBillNew hands back the server's answer table, one row per order, holding
            // the order id and the number given to it.
            DataTable answer = EPrintCreator.GetEPrint(eExpressType).FillExpressEBillNew(new[] { row }).Result;
            Assert.Equal(row["RetailOrderID"], answer.Rows[0]["RetailOrderID"]);
            Assert.Equal(TestKit.Server(row)["ExpressNo"], answer.Rows[0]["ExpressNo"]);
        }

        [Fact]
        public void PrintDataSet_KeysByRetailOrder_OrBySortingInLogisticsEdition()
        {
            EPrintBase ePrint = EPrintCreator.GetEPrint(1);
            DataRow row = TestKit.NewOrder("YTO", 1, "YT1");
            // In the Standard edition, KS2_Print is keyed by RetailOrderID.
            Assert.Equal(row["RetailOrderID"], ePrint.GetPrintDataSet(new[] { row }, OperationMode.PRINT).Tables["KS2_Print"].Rows[0]["RetailOrderID"]);
            GlobalObject.VersionMode = VersionMode.Logistics;
            try
            {
                DataSet printSet = ePrint.GetPrintDataSet(new[] { row }, OperationMode.PRINT);
                // In the Logistics edition, KS2_Print holds only SortingID. The status print data
                // must still lead back to the same retail order.
                Assert.Equal(new[] { "SortingID" }, printSet.Tables["KS2_Print"].Columns.Cast<DataColumn>().Select(x => x.ColumnName));
                Assert.Equal(row["RetailOrderID"], ePrint.GetStatusPrintDataSet(new[] { row }, printSet).Tables[0].Rows[0]["零售订单号"]);
            }
            finally
            {
                // VersionMode is a static shared by every test, so it is reset even if an
                // assertion fails.
                GlobalObject.VersionMode = VersionMode.Standard;
            }
        }

        [Fact]
        public void StatusPrintData_MasksDecryptsVipAndRewritesVirtualNumber()
        {
            EPrintBase ePrint = EPrintCreator.GetEPrint(1);
            DataRow plain = TestKit.NewOrder("YTO", 1, "YT1"), vip = TestKit.NewOrder("YTO", 1, "YT2"),
                vipSaleType2 = TestKit.NewOrder("YTO", 1, "YT3"), virtualNumber = TestKit.NewOrder("YTO", 1, "YT4");
            foreach (DataRow row in new[] { vip, vipSaleType2 })
            {
                TestKit.Server(row)["PlatformID"] = 35;
                // PlatformID 35, together with a row in KS2_VIPReceiverInfo, makes the order use
                // the receiver details stored in that table. The values passed to Rows.Add follow
                // that table's column order.
                Torvoza.Fgs.Agent.ServerData.Table("KS2_VIPReceiverInfo").Rows.Add(row["RetailOrderID"], "唐晓明", "13912345678", "", "文二路900号");
            }
            TestKit.Server(vipSaleType2)["SaleTypeID"] = 2;
            TestKit.Server(virtualNumber)["ReceiverMobile"] = "13800138000-1234";
            DataTable data = TestKit.PrintData(ePrint, plain, vip, vipSaleType2, virtualNumber).Tables[0];
            // Single throws if the print data holds no row or more than one row for the order.
            Func<DataRow, DataRow> printed = row => data.Select("零售订单号 = '" + row["RetailOrderID"] + "'").Single();

            // The masked columns (脱敏…) sit beside the plain ones. For example, the receiver's
            // mobile keeps only its first three and last four digits.
            Assert.Equal("张*", printed(plain)["脱敏收件人姓名"]);
            Assert.Equal("138****1111", printed(plain)["脱敏收货人手机"]);
            Assert.Equal("*********6666", printed(plain)["脱敏寄件人电话"]);
            Assert.Equal("文三路100号******", printed(plain)["脱敏收件人详细地址"]);
            // For this platform, the print data shows the mobile and name stored in
            // KS2_VIPReceiverInfo in place of the order's own, and the masked name is built from
            // the stored name.
            Assert.Equal("13912345678", printed(vip)["收件人手机"]);
            Assert.Equal("唐*明", printed(vip)["脱敏收件人姓名"]);
            // With SaleTypeID 2, the order keeps its own receiver name even though a stored row
            // exists.
            Assert.Equal("张三", printed(vipSaleType2)["收件人姓名"]);
            // A mobile of the form number-extension puts the extension after the receiver name in
            // brackets, and adds a calling hint with both parts to the end of the address.
            Assert.Equal("张三[1234]", printed(virtualNumber)["收件人姓名"]);
            Assert.EndsWith("[配送请拨打电话13800138000转1234]", printed(virtualNumber)["收件人详细地址"].ToString());
        }

        [Theory]
        [InlineData(OperationMode.FIRST, @"打印 .*\\E_YTO.repx -> P1: 1 行")]
        [InlineData(OperationMode.PRINTVIEW, @"预览 .*\\E_YTO.repx: 1 行")]
        public void Print_Base_PrintsOrPreviewsCarrierTemplate(OperationMode mode, string expected)
        {
            EPrintBase ePrint = EPrintCreator.GetEPrint(1);
            DataSet data = TestKit.PrintData(ePrint, TestKit.NewOrder("YTO", 1, "YT1"));
            // Each report line reads: 打印 template -> printer: row count, or 预览 template: row count
            // for a preview. FIRST prints and PRINTVIEW previews.
            Assert.Matches(expected, TestKit.Output(() => ePrint.Print(data, "P1", mode, "YTO")));
        }

        /// <summary>
        /// Worked cases: JD uses JDExpressNoPrint, with AndDelivery added in the
        /// express-and-delivery modes. JDSF uses its own JDSF templates. JDKY previews with the
        /// single-section template but prints express-and-delivery with the plain JD template.
        /// </summary>
        [Theory]
        [InlineData("JD", OperationMode.PRINT, @"打印 .*\\JDExpressNoPrint.repx -> P1")]
        [InlineData("JD", OperationMode.AgainExpressAndDelivery, @"打印 .*\\JDExpressNoPrintAndDelivery.repx -> P1")]
        [InlineData("JDSF", OperationMode.AGAIN, @"打印 .*\\JDSFExpressNoPrint.repx -> P1")]
        [InlineData("JDSF", OperationMode.PrintViewExpressAndDelivery, @"预览 .*\\JDSFExpressNoPrintAndDelivery.repx:")]
        [InlineData("JDKY", OperationMode.PRINTVIEW, @"预览 .*\\JDExpressNoPrint_SingleSection.repx:")]
        [InlineData("JDKY", OperationMode.PrintExpressAndDelivery, @"打印 .*\\JDExpressNoPrintAndDelivery.repx -> P1")]
        public void Print_JD_ChoosesTemplateBySFCodeOrTemplateType(string logisticsId, OperationMode mode, string expected)
        {
            EPrintBase ePrint = EPrintCreator.GetEPrint(4);
            DataSet data = TestKit.PrintData(ePrint, TestKit.NewOrder(logisticsId, 4, "JD1"));
            Assert.Matches(expected, TestKit.Output(() => ePrint.Print(data, "P1", mode, logisticsId)));
        }

        [Fact]
        public void Print_JDCloud_PreviewShowsComponentPictures_FailuresAreCode500()
        {
            FieldInfo opend = typeof(Cache).GetField("JingDongWuJiePrintOpend");
            // JingDongWuJiePrintOpend is a public static field, so reflection can switch the cloud
            // path on. It is reset in finally because CommonTests expects 0.
            opend.SetValue(null, "1");
            try
            {
                EPrintBase ePrint = EPrintCreator.GetEPrint(4);
                DataSet data = TestKit.PrintData(ePrint, TestKit.NewOrder("JD", 4, "JD1"), TestKit.NewOrder("JD", 4, "JD2"));
                Assert.Equal(0, ePrint.Print(data, "P1", OperationMode.PRINTVIEW, "JD").Code);
                frmShowPreview preview = Application.OpenForms.OfType<frmShowPreview>().Last();
                // The JD component draws one picture per waybill, so two orders must give two
                // preview pages.
                Assert.Equal(new[] { "第1页", "第2页" }, TestKit.Pages(preview, 2));
                preview.Close();

                // The component reports its result later from a background task. Print must wait
                // for that callback, because its failure message is already in the returned value.
                ResultDataTable failed = ePrint.Print(data, "", OperationMode.PRINT, "JD");
                Assert.Equal(500, failed.Code);
                Assert.Equal("未指定打印机", failed.Message);
                DataRow noWaybill = TestKit.NewOrder("JD", 4);
                // An order without a waybill number must also give Code 500.
                Assert.Equal(500, ePrint.Print(TestKit.PrintData(ePrint, noWaybill), "P1", OperationMode.PRINT, "JD").Code);
            }
            finally
            {
                opend.SetValue(null, "0");
            }
        }

        [Fact]
        public void Print_Kysy_RefusesPreview_RetriesCloudPrintUntilAccepted()
        {
            EPrintBase ePrint = EPrintCreator.GetEPrint(75);
            DataRow row = TestKit.NewOrder("KYSY", 75, "KY1");
            DataSet data = TestKit.PrintData(ePrint, row);
            ResultDataTable preview = ePrint.Print(data, "P1", OperationMode.PRINTVIEW, "KYSY");
            Assert.Equal(500, preview.Code);
            Assert.Contains("暂不支持预览", preview.Message);

            // The server refuses a waybill less than three seconds old with 运单号与客户编码不匹配. Code 0
            // and the print line therefore show that Print retried until the number was old
            // enough.
            TestKit.Server(row)["ExpressTime"] = DateTime.Now;
            ResultDataTable printed = null;
            string output = TestKit.Output(() => printed = ePrint.Print(data, "P1", OperationMode.FIRST, "KYSY"));
            Assert.Equal(0, printed.Code);
            Assert.Contains("跨越速运云打印: KY1 -> P1", output);
        }

        [Fact]
        public void Print_WeixinVideoShop_BackfillsPrinted_FirstRefusalIsCode500()
        {
            EPrintBase ePrint = EPrintCreator.GetEPrint(74);
            DataRow printed = TestKit.NewOrder("ZTO", 74, "ZT1"), noWaybill = TestKit.NewOrder("ZTO", 74);
            // One order has a waybill and one has none. The call returns 0, and only the printed
            // order is written back with PrintStatus 1.
            Assert.Equal(0, ePrint.Print(TestKit.PrintData(ePrint, printed, noWaybill), "P1", OperationMode.PRINT, "ZTO").Code);
            Assert.Equal(1, TestKit.Server(printed)["PrintStatus"]);
            Assert.Equal(0, TestKit.Server(noWaybill)["PrintStatus"]);

            // When the only order is refused, Code is 500 and the message names that order's id.
            ResultDataTable refused = ePrint.Print(TestKit.PrintData(ePrint, noWaybill), "P1", OperationMode.PRINT, "ZTO");
            Assert.Equal(500, refused.Code);
            Assert.Contains(noWaybill["RetailOrderID"].ToString(), refused.Message);
        }

        [Fact]
        public void WriteBack_EachCallStoresItsFields()
        {
            EPrintBase ePrint = EPrintCreator.GetEPrint(1);
            DataRow row = TestKit.NewOrder("YTO", 1, "YT1");
            DataSet data = TestKit.PrintData(ePrint, row);
            data.Tables[0].Rows[0]["快递单"] = "YT2";
            data.Tables[0].Rows[0]["打印流水号"] = "0007";

            ePrint.UpdataExpressNo(data);
            // UpdataExpressNo writes only the waybill number. PrintStatus stays 0 and SerialNumber
            // stays empty.
            Assert.Equal(new object[] { "YT2", 0, DBNull.Value }, new[] { "ExpressNo", "PrintStatus", "SerialNumber" }.Select(x => TestKit.Server(row)[x]));
            ePrint.addPrintserialNumber(data);
            // addPrintserialNumber also stores the print time and user, which the server writes
            // only together, here the user tester. PrintStatus still stays 0 until
            // UpdataOrderStatus runs.
            Assert.Equal(new object[] { "0007", 0, "tester" }, new[] { "SerialNumber", "PrintStatus", "PrintUser" }.Select(x => TestKit.Server(row)[x]));
            ePrint.UpdataOrderStatus(data);
            Assert.Equal(1, TestKit.Server(row)["PrintStatus"]);
        }
    }
}
