// 替代品: DevExpress 控件 (DevExpress.Utils / DevExpress.XtraEditors), 只含本项目调用的成员。
// 用标准 WinForms 控件做成可用的小控件: 可勾选的复选框, 可输入日期时间的编辑框, 按钮, 等待窗口。
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.Utils
{
    /// <summary>
    /// Only Default and True exist here, and Default is 0. DevExpress's DefaultBoolean also has
    /// False, with True as 0.
    /// </summary>
    public enum DefaultBoolean
    {
        Default,
        True
    }

    /// <summary>
    /// Only None and DateTime exist here. DevExpress's FormatType also has Numeric and Custom.
    /// </summary>
    public enum FormatType
    {
        None,
        DateTime
    }

    public class FormatInfo
    {
        public string FormatString { get; set; }
        public FormatType FormatType { get; set; }
    }

    /// <summary>
    /// 等待窗口: 显示提示文字, 直到被释放
    /// </summary>
    public class WaitDialogForm : Form
    {
        public WaitDialogForm(string caption)
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 60);
            Controls.Add(new Label { Text = caption, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Show();
            Application.DoEvents();
        }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType
    {
        None,
        DateTime
    }

    public class MaskProperties
    {
        public string EditMask { get; set; }
        public MaskType MaskType { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Glyph,
        Combo
    }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Glyph)
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; set; }
    }
}

namespace DevExpress.XtraEditors
{
    public class SimpleButton : Button
    {
    }

    public class RepositoryItem : ISupportInitialize
    {
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub. DevExpress uses them to hold back and
        /// then apply property changes.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemDateEdit : RepositoryItem
    {
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public MaskProperties Mask { get; } = new MaskProperties();
        public DefaultBoolean VistaEditTime { get; set; }
        public RepositoryItem CalendarTimeProperties { get; } = new RepositoryItem();
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckBox owner;

        public RepositoryItemCheckEdit(CheckBox owner)
        {
            this.owner = owner;
        }

        public bool AutoWidth
        {
            get { return owner.AutoSize; }
            set { owner.AutoSize = value; }
        }

        public string Caption
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit(this);
        }

        public RepositoryItemCheckEdit Properties { get; }
    }

    /// <summary>
    /// 日期编辑框: 按 DisplayFormat 显示, 输入的文字在验证时转成日期时间
    /// </summary>
    public class DateEdit : TextBox
    {
        private object editValue;

        public RepositoryItemDateEdit Properties { get; } = new RepositoryItemDateEdit();

        public bool EnterMoveNextControl { get; set; }

        public object EditValue
        {
            get { return editValue; }
            set
            {
                DateTime date;
                editValue = (value is string && DateTime.TryParse((string)value, out date)) ? date : value;
                Text = editValue is DateTime ? ((DateTime)editValue).ToString(Properties.DisplayFormat.FormatString) : Convert.ToString(editValue);
            }
        }

        public DateTime DateTime
        {
            get { return editValue is DateTime ? (DateTime)editValue : DateTime.MinValue; }
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            EditValue = string.IsNullOrWhiteSpace(Text) ? null : Text;
            base.OnValidating(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (EnterMoveNextControl && e.KeyCode == Keys.Enter)
            {
                Parent.SelectNextControl(this, true, true, true, true);
            }
            base.OnKeyDown(e);
        }
    }
}
