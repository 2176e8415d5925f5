/*
 * Displays a list of page images stacked vertically in a scrolling panel, with a page label under
 * each one. Images come either from URLs in ListAddress, downloaded one by one when showType is 0,
 * or from Image objects queued with AddPictureToList when showType is 1. On load the form is
 * maximised and its size sets the target page height, and a worker thread hands rendering back to
 * the UI thread through Invoke. Each image is scaled down to fit that height, centred, and placed
 * below the previous one using a running vertical offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Torvoza.Core;
using System.Net;
using System.IO;
using System.Drawing.Drawing2D;
using System.Threading;

namespace Torvoza.Kingshop.EWaybillPrint
{
    public partial class frmShowPreview : Torvoza.Controls.Form
    {
        private List<string> _listAddress = null;

        public List<string> ListAddress
        {
            get { return _listAddress; }
            set { _listAddress = value; }
        }

        /// <summary>
        /// Only 0 and 1 select a source, and any other value shows nothing.
        /// </summary>
        public int showType { get; set; }

        private delegate void ShowImgInvoke();
        private ShowImgInvoke showImg = null;
        private int formWidth = 1366;
        private int formHeight = 768;
        /// <summary>
        /// These defaults are used when the maximised form is no wider than 1000 pixels; otherwise
        /// Load replaces them.
        /// </summary>
        private int picWidth = 1000;
        private int picHeight = 1800;
        private int backWidth = 0;

        private int scrollindex = SystemInformation.MouseWheelScrollLines; //滚动次数
        /// <summary>
        /// Running y offset of the bottom of the last page and its label, and each added page moves
        /// it down.
        /// </summary>
        private int lastLocaltion = 0;

        private List<System.Drawing.Image> _listPicture = null;

        public frmShowPreview()
        {
            InitializeComponent();
        }

        private void frmShowPreview_Load(object sender, EventArgs e)
        {
            this.MouseWheel += new MouseEventHandler(frmShowPreview_MouseWheel);
            this.WindowState = FormWindowState.Maximized;
            formWidth = this.Width;
            formHeight = this.Height;
            if (formWidth > picWidth)
            {
                // Example: a form 768 pixels high gives a target page height of 688 and a width of
                // about 427, which is 768 / 1.8.
                picHeight = formHeight - 80;
                picWidth = ConvertService.ConvertToInt(formHeight / 1.8);
            }
            showImg = new ShowImgInvoke(ShowImgList);
            // The thread only calls Invoke, so ShowImgList, including any downloads, runs on the
            // UI thread.
            Thread th = new Thread(CreateThread);
            th.Start();
        }

        /// <summary>
        /// 鼠标滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmShowPreview_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta < 0) // 向下滚动
            {
                // Each notch moves the panel by the system wheel line count times 10 pixels, so 3
                // lines gives 30, and the result is clamped to the scrollbar range.
                if ((panel1.VerticalScroll.Value + (scrollindex * 10)) > panel1.VerticalScroll.Maximum) // 防止滚动超出滚动条限制
                {
                    panel1.VerticalScroll.Value = panel1.VerticalScroll.Maximum;
                }
                else
                {
                    panel1.VerticalScroll.Value = panel1.VerticalScroll.Value + (scrollindex * 10);
                }
            }
            else if (e.Delta > 0) // 向上滚动
            {
                if ((panel1.VerticalScroll.Value - (scrollindex * 10)) < panel1.VerticalScroll.Minimum)  // 防止滚动超出滚动条限制
                {
                    panel1.VerticalScroll.Value = panel1.VerticalScroll.Minimum;
                }
                else
                {
                    panel1.VerticalScroll.Value = panel1.VerticalScroll.Value - (scrollindex * 10);
                }
            }
        }

        private void CreateThread()
        {
            this.Invoke(showImg);
        }

        /// <summary>
        /// 显示图片
        /// </summary>
        private void ShowImgList()
        {
            if (showType == 0)
            {
                for (int i = 0; i < ListAddress.Count; i++)
                {
                    // Each URL is fetched synchronously in list order, so page numbers follow the
                    // order of ListAddress.
                    using (WebResponse response = WebRequest.Create(ListAddress[i]).GetResponse())
                    using (Stream s = response.GetResponseStream()) //根据URL格式创建图片
                    {
                        Bitmap loBMP = Image.FromStream(s) as Bitmap; //创建图片对象
                        this.showPictureControl(i, loBMP);
                    }
                }
            }
            else if (showType == 1)
            {
                // _listPicture is filled only through AddPictureToList, so those calls must come
                // before this runs.
                for (int i = 0; i < _listPicture.Count; i++)
                {
                    showPictureControl(i, _listPicture[i]);
                }
            }
        }


        private void showPictureControl(int i, System.Drawing.Image loBMP)
        {
            int picHeight1 = loBMP.Size.Height;
            int picWidth1 = loBMP.Size.Width;
            // This is the shrink ratio against the target height, and images shorter than that
            // height keep their natural size. Example: an image 1800 pixels high with a target of
            // 688 gives a ratio near 2.62, so an image 1200 pixels wide becomes about 458 by 688.
            float bi = (float)picHeight1 / (float)this.picHeight;
            if (bi > 1)
            {
                picWidth1 = (int)Math.Floor(picWidth1 / bi);
                picHeight1 = (int)Math.Floor(picHeight1 / bi);
            }
            // Left offset that centres the page within the form width.
            backWidth = (formWidth - picWidth1) / 2;
            Image showImage = new Bitmap(picWidth1, picHeight1);//创建画布
            Graphics g = Graphics.FromImage(showImage);//创建 Graphics 对象
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;//设置高质量插值法
            g.FillRectangle(Brushes.White, 0, 0, picWidth1, picHeight1);
            g.DrawImage(loBMP, 0, 0, picWidth1, picHeight1);
            // The source image is disposed here after it has been copied, so images passed to
            // AddPictureToList are used up by the preview.
            loBMP.Dispose();
            PictureBox picshow = new PictureBox();
            picshow.Size = new Size(picWidth1, picHeight1);
            picshow.Location = new System.Drawing.Point(backWidth, lastLocaltion + 5);
            picshow.Image = showImage;
            panel1.Controls.Add(picshow);
            Label labPage = new Label();
            labPage.Text = "第" + (i + 1).ToString() + "页";
            labPage.Location = new System.Drawing.Point(formWidth / 2, lastLocaltion + picHeight1 + 5);
            panel1.Controls.Add(labPage);
            // The next page starts below this image, its label and a 5-pixel gap.
            lastLocaltion += picHeight1 + labPage.Height + 5;
        }
        /// <summary>
        /// 添加本地picture
        /// </summary>
        /// <param name="img"></param>
        public void AddPictureToList(System.Drawing.Image img)
        {

            if (this._listPicture == null)
            {
                _listPicture = new List<System.Drawing.Image>();
            }
            _listPicture.Add(img);
        }
    }
}
