using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
namespace Weldaria.Win.UserControl {

    partial class CaD_UC_CompanyLink {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.splitContainerBottomSub = new System.Windows.Forms.SplitContainer();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkLabelBelvonex = new System.Windows.Forms.LinkLabel();
            this.splitContainerBottomSub.Panel1.SuspendLayout();
            this.splitContainerBottomSub.Panel2.SuspendLayout();
            this.splitContainerBottomSub.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerBottomSub
            // 
            this.splitContainerBottomSub.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerBottomSub.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerBottomSub.Location = new System.Drawing.Point(0, 0);
            this.splitContainerBottomSub.Name = "splitContainerBottomSub";
            // 
            // splitContainerBottomSub.Panel1
            // 
            this.splitContainerBottomSub.Panel1.Controls.Add(this.pictureBox1);
            this.splitContainerBottomSub.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // splitContainerBottomSub.Panel2
            // 
            this.splitContainerBottomSub.Panel2.Controls.Add(this.linkLabelBelvonex);
            this.splitContainerBottomSub.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainerBottomSub.Size = new System.Drawing.Size(795, 25);
            this.splitContainerBottomSub.SplitterDistance = 96;
            this.splitContainerBottomSub.TabIndex = 2;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = global::Weldaria.Win.UserControl.Properties.Resources.zenmevel;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(96, 25);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // linkLabelBelvonex
            // 
            this.linkLabelBelvonex.AutoSize = true;
            this.linkLabelBelvonex.Location = new System.Drawing.Point(3, 7);
            this.linkLabelBelvonex.Name = "linkLabelBelvonex";
            this.linkLabelBelvonex.Size = new System.Drawing.Size(165, 12);
            this.linkLabelBelvonex.TabIndex = 0;
            this.linkLabelBelvonex.TabStop = true;
            this.linkLabelBelvonex.Text = "開発元：株式会社サンプル";
            this.linkLabelBelvonex.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelBelvonex_LinkClicked);
            // 
            // CaD_UC_CompanyLink
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerBottomSub);
            this.Name = "CaD_UC_CompanyLink";
            this.Size = new System.Drawing.Size(795, 25);
            this.splitContainerBottomSub.Panel1.ResumeLayout(false);
            this.splitContainerBottomSub.Panel2.ResumeLayout(false);
            this.splitContainerBottomSub.Panel2.PerformLayout();
            this.splitContainerBottomSub.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #region フィールド

        private SplitContainer splitContainerBottomSub;
        private PictureBox pictureBox1;
        private LinkLabel linkLabelBelvonex;

        #endregion
    }
}
