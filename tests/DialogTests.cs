/*
 * Opens frmAppointmentTime modally and frmShowPreview modelessly and works them through their
 * controls, as a user would. The tests check the chosen pickup time, the refusal messages and the
 * page pictures. ShowDialog blocks, so the actions are registered with TestKit.WhenShown before
 * the form opens. Message boxes are answered by a handler set with TestKit.CloseMessage.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Kingshop.EWaybillPrint;
using Xunit;

namespace EWaybillPrint.Tests
{
    /// <summary>
    /// 预约取件窗口与预览窗口, 像用户一样操作
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Ticks or clears the checkbox, lets the caller edit the date, then clicks the confirm
        /// button. If validation refuses the click and DialogResult is not OK, the form is closed.
        /// Without that, ShowDialog would never return and the test would hang.
        /// </summary>
        private static DialogResult ShowAppointment(frmAppointmentTime form, bool tick, Action<frmAppointmentTime, DateEdit> input = null)
        {
            TestKit.WhenShown<frmAppointmentTime>(x =>
            {
                ((CheckEdit)x.Controls["chkAppointmentTime"]).Checked = tick;
                input?.Invoke(x, (DateEdit)x.Controls["deAppointmentTime"]);
                ((SimpleButton)x.Controls["sbtnSure"]).PerformClick();
                if (x.DialogResult != DialogResult.OK)
                {
                    x.Close();
                }
            });
            return form.ShowDialog();
        }

        [Fact]
        public void AppointmentTime_TickedGivesNowPlus30_UntickedGivesEmpty()
        {
            using (frmAppointmentTime form = new frmAppointmentTime())
            {
                Assert.Equal(DialogResult.OK, ShowAppointment(form, true));
                // A ticked box must give a time formatted as yyyy-MM-dd HH:mm:ss about 30 minutes
                // ahead. The 29 to 31 minute range allows for the seconds the test itself takes.
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", form._AppointmentTime);
                Assert.InRange((DateTime.Parse(form._AppointmentTime) - DateTime.Now).TotalMinutes, 29, 31);
            }
            using (frmAppointmentTime form = new frmAppointmentTime())
            {
                Assert.Equal(DialogResult.OK, ShowAppointment(form, false));
                Assert.Equal("", form._AppointmentTime);
            }
        }

        [Fact]
        public void AppointmentTime_EmptyOrPastTimeIsRefused()
        {
            string seen = "";
            TestKit.CloseMessage(x => seen += x);
            using (frmAppointmentTime form = new frmAppointmentTime())
            {
                // A null date value must block the OK result and show the prompt asking for a
                // pickup time.
                Assert.NotEqual(DialogResult.OK, ShowAppointment(form, true, (x, date) => date.EditValue = null));
                Assert.Equal("提示:请选择预约取件时间 !", seen);
            }
            // Clearing the collected text and setting the handler again means the next assertion
            // sees only the message from the second dialog.
            seen = "";
            TestKit.CloseMessage(x => seen += x);
            using (frmAppointmentTime form = new frmAppointmentTime())
            {
                bool valid = true;
                ShowAppointment(form, true, (x, date) =>
                {
                    date.Text = "2020-01-01 10:00";
                    // ValidateChildren returning false shows that a past time is already refused
                    // by control validation, not only when the button is clicked.
                    valid = x.ValidateChildren();
                });
                Assert.Equal("提示:预约取件时间必须大于当前时间 !", seen);
                Assert.False(valid);
            }
        }

        [Fact]
        public void ShowPreview_ShowsPicturesFromAddresses_WheelScrolls()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "preview-test")).FullName;
            frmShowPreview preview = new frmShowPreview { showType = 0 };
            preview.ListAddress = Enumerable.Range(1, 3).Select(i =>
            {
                string file = Path.Combine(folder, i + ".png");
                // Pictures 1200 pixels tall make the panel content taller than the window, so the
                // wheel has room to scroll.
                new System.Drawing.Bitmap(400, 1200).Save(file);
                return new Uri(file).AbsoluteUri;
            }).ToList();
            preview.Show();
            Assert.Equal(new[] { "第1页", "第2页", "第3页" }, TestKit.Pages(preview, 3));
            foreach (string file in Directory.GetFiles(folder, "*.png"))
            {
                // Opening with FileShare.None throws if any handle to the file is still open.
                // Reaching the next line proves the preview let go of every file.
                File.Open(file, FileMode.Open, FileAccess.Write, FileShare.None).Dispose(); //读完的图片不再占用
            }
            Panel panel = (Panel)preview.Controls["panel1"];
            int top = panel.VerticalScroll.Value;
            // OnMouseWheel is protected, so it is called through reflection. A delta of -120 is
            // one wheel notch downward, so the scroll value must grow.
            typeof(Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(preview, new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120) });
            Assert.True(panel.VerticalScroll.Value > top);
            preview.Close();
        }
    }
}
