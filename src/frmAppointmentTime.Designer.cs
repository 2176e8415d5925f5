namespace Torvoza.Kingshop.EWaybillPrint
{
    partial class frmAppointmentTime
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sbtnSure = new DevExpress.XtraEditors.SimpleButton();
            this.deAppointmentTime = new DevExpress.XtraEditors.DateEdit();
            this.chkAppointmentTime = new DevExpress.XtraEditors.CheckEdit();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.deAppointmentTime.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deAppointmentTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAppointmentTime.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // sbtnSure
            // 
            this.sbtnSure.Location = new System.Drawing.Point(118, 65);
            this.sbtnSure.Name = "sbtnSure";
            this.sbtnSure.Size = new System.Drawing.Size(75, 23);
            this.sbtnSure.TabIndex = 39;
            this.sbtnSure.Text = "确定";
            this.sbtnSure.Click += new System.EventHandler(this.sbtnSure_Click);
            // 
            // deAppointmentTime
            // 
            this.deAppointmentTime.EditValue = null;
            this.deAppointmentTime.EnterMoveNextControl = true;
            this.deAppointmentTime.Location = new System.Drawing.Point(118, 28);
            this.deAppointmentTime.Name = "deAppointmentTime";
            this.deAppointmentTime.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.deAppointmentTime.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.deAppointmentTime.Size = new System.Drawing.Size(143, 20);
            this.deAppointmentTime.TabIndex = 60;
            this.deAppointmentTime.Validating += new System.ComponentModel.CancelEventHandler(this.deAppointmentTime_Validating);
            // 
            // chkAppointmentTime
            // 
            this.chkAppointmentTime.Location = new System.Drawing.Point(34, 28);
            this.chkAppointmentTime.Name = "chkAppointmentTime";
            this.chkAppointmentTime.Properties.AutoWidth = true;
            this.chkAppointmentTime.Properties.Caption = "";
            this.chkAppointmentTime.Size = new System.Drawing.Size(19, 19);
            this.chkAppointmentTime.TabIndex = 62;
            this.chkAppointmentTime.TabStop = false;
            this.chkAppointmentTime.CheckedChanged += new System.EventHandler(this.chkAppointmentTime_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(53, 30);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(63, 14);
            this.label6.TabIndex = 63;
            this.label6.Text = "预约取件 :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // frmAppointmentTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 100);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.chkAppointmentTime);
            this.Controls.Add(this.deAppointmentTime);
            this.Controls.Add(this.sbtnSure);
            this.Name = "frmAppointmentTime";
            this.Text = "预约取件(跨越速运)";
            ((System.ComponentModel.ISupportInitialize)(this.deAppointmentTime.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deAppointmentTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAppointmentTime.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.SimpleButton sbtnSure;
        private DevExpress.XtraEditors.DateEdit deAppointmentTime;
        private DevExpress.XtraEditors.CheckEdit chkAppointmentTime;
        private System.Windows.Forms.Label label6;
    }
}
