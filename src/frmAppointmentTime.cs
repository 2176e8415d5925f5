/*
 * Collects an optional pickup appointment time in a small dialog, where a checkbox turns the time
 * on and a date editor holds the value to the minute. Checking the box fills in a default of
 * thirty minutes from now, and unchecking it clears the editor. Leaving the editor rejects a time
 * already in the past. The confirm button writes the chosen time to _AppointmentTime as text, or
 * an empty string when the box is unchecked, and closes the dialog with DialogResult.OK.
 */
using DevExpress.Utils;
using Torvoza.Core;
using Torvoza.Eip;
using Torvoza.Fgs.Agent;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Torvoza.Kingshop.EWaybillPrint
{
    public partial class frmAppointmentTime : Torvoza.Controls.Form
    {
        public frmAppointmentTime()
        {
            InitializeComponent();

            // InitData has to run after InitializeComponent because it configures formats on the
            // editor created there.
            InitData();
        }

        /// <summary>
        /// Set only by sbtnSure_Click, and holds either "yyyy-MM-dd HH:mm:ss" text or an empty
        /// string.
        /// </summary>
        public string _AppointmentTime { get; set; }
        /// <summary>
        /// 用户改变的值
        /// </summary>
        private bool _UserChangeValue { get; set; }

        private void sbtnSure_Click(object sender, EventArgs e)
        {
            // Reset first, so an unchecked box or an early return for bad input leaves the
            // property empty.
            _AppointmentTime = string.Empty;
            if (this.chkAppointmentTime.Checked)
            {
                if (string.IsNullOrWhiteSpace(ConvertService.ConvertToString(deAppointmentTime.EditValue)))
                {
                    BusinessCommon.ShowMessage("请选择预约取件时间 !", "提示", MessageBoxIcon.Asterisk);
                    return;
                }
                DateTime dtAppointmentTime;
                if (!DateTime.TryParse(deAppointmentTime.EditValue.ToString(), out dtAppointmentTime))
                {
                    BusinessCommon.ShowMessage("预约取件时间格式异常 !", "提示", MessageBoxIcon.Asterisk);
                    return;
                }

                // Reformatting puts whatever the editor held into one fixed text layout.
                _AppointmentTime = dtAppointmentTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            this.DialogResult = DialogResult.OK;
        }

        private void chkAppointmentTime_CheckedChanged(object sender, EventArgs e)
        {
            deAppointmentTime_EditValueChanged(null, null);
        }

        private void deAppointmentTime_EditValueChanged(object sender, EventArgs e)
        {
            // The flag skips nested calls while HandleControlAppointmentTimeChanged is itself
            // changing the checkbox or the editor value.
            if (!this._UserChangeValue)
            {
                this._UserChangeValue = true;
                HandleControlAppointmentTimeChanged();
                this._UserChangeValue = false;
            }
        }
        /// <summary>
        /// 处理选择预约取件时间改变
        /// </summary>
        private void HandleControlAppointmentTimeChanged()
        {
            if (chkAppointmentTime.Checked)
            {
                if (deAppointmentTime.EditValue == null)
                {
                    deAppointmentTime.EditValue = DateTime.Now.AddMinutes(30);
                }
                else
                {
                    // A value whose time part is midnight is treated as date-only, and its time is
                    // replaced by now plus thirty minutes; at 14:10, for example, the editor keeps
                    // that date with 14:40.
                    if (ConvertService.ConvertToDateTime(deAppointmentTime.EditValue).ToString("HH:mm:ss") == "00:00:00")
                    {
                        deAppointmentTime.EditValue = deAppointmentTime.DateTime.Date.ToShortDateString() + " " + DateTime.Now.AddMinutes(30).ToString("HH:mm");
                    }
                }
            }
            else
            {
                // Clearing the editor means an unchecked box does not leave a stale time behind.
                this.chkAppointmentTime.Checked = false;
                this.deAppointmentTime.EditValue = null;
            }
        }

        private void deAppointmentTime_Validating(object sender, CancelEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ConvertService.ConvertToString(deAppointmentTime.EditValue)))
            {
                // Cancelling keeps focus in the editor until a future time is entered.
                if (ConvertService.ConvertToDateTime(deAppointmentTime.EditValue) < DateTime.Now)
                {
                    BusinessCommon.ShowMessage("预约取件时间必须大于当前时间 !", "提示", MessageBoxIcon.Asterisk);
                    deAppointmentTime.Focus();
                    e.Cancel = true;
                }
            }
            else
            {
                if (chkAppointmentTime.Checked)
                {
                    // When the box is checked, an empty editor is refilled with the default rather
                    // than blocking the focus change.
                    deAppointmentTime.EditValue = DateTime.Now.AddMinutes(30).ToString("yyyy-MM-dd HH:mm");
                }
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            deAppointmentTime.Properties.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm";
            deAppointmentTime.Properties.DisplayFormat.FormatType = FormatType.DateTime;

            deAppointmentTime.Properties.EditFormat.FormatString = "yyyy-MM-dd HH:mm";
            deAppointmentTime.Properties.EditFormat.FormatType = FormatType.DateTime;

            deAppointmentTime.Properties.Mask.EditMask = "yyyy-MM-dd HH:mm";
            deAppointmentTime.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;

            // The formats above limit the editor to minutes, and this setting turns on time
            // editing in the dropdown calendar.
            deAppointmentTime.Properties.VistaEditTime = DefaultBoolean.True;
        }
    }
}
