namespace Weldaria.Win.UserControl
{
    partial class CaD_UC_SpUserManagement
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaD_UC_SpUserManagement));
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonSaveWorkbook = new System.Windows.Forms.Button();
            this.buttonShowWorkbook = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonListUser = new System.Windows.Forms.Button();
            this.checkBoxDetailInfomation = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonUpdatePassword = new System.Windows.Forms.Button();
            this.textBoxCount = new System.Windows.Forms.TextBox();
            this.buttonOutputCancel = new System.Windows.Forms.Button();
            this.workbookView1 = new SpreadsheetGear.Windows.Forms.WorkbookView();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.formulaBar3 = new SpreadsheetGear.Windows.Forms.FormulaBar();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(707, 117);
            this.panel1.TabIndex = 4;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonSaveWorkbook);
            this.groupBox2.Controls.Add(this.buttonShowWorkbook);
            this.groupBox2.Location = new System.Drawing.Point(475, 7);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(146, 108);
            this.groupBox2.TabIndex = 26;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "ワークブックの操作";
            // 
            // buttonSaveWorkbook
            // 
            this.buttonSaveWorkbook.Location = new System.Drawing.Point(23, 32);
            this.buttonSaveWorkbook.Name = "buttonSaveWorkbook";
            this.buttonSaveWorkbook.Size = new System.Drawing.Size(96, 23);
            this.buttonSaveWorkbook.TabIndex = 0;
            this.buttonSaveWorkbook.Text = "ファイル保存";
            this.buttonSaveWorkbook.UseVisualStyleBackColor = true;
            this.buttonSaveWorkbook.Click += new System.EventHandler(this.buttonSaveWorkbook_Click);
            // 
            // buttonShowWorkbook
            // 
            this.buttonShowWorkbook.Location = new System.Drawing.Point(23, 63);
            this.buttonShowWorkbook.Name = "buttonShowWorkbook";
            this.buttonShowWorkbook.Size = new System.Drawing.Size(96, 23);
            this.buttonShowWorkbook.TabIndex = 1;
            this.buttonShowWorkbook.Text = "表示";
            this.buttonShowWorkbook.UseVisualStyleBackColor = true;
            this.buttonShowWorkbook.Click += new System.EventHandler(this.buttonShowWorkbook_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.buttonUpdatePassword);
            this.groupBox1.Controls.Add(this.textBoxCount);
            this.groupBox1.Controls.Add(this.buttonOutputCancel);
            this.groupBox1.Location = new System.Drawing.Point(14, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(436, 108);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "ADユーザの操作";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.buttonListUser);
            this.groupBox3.Controls.Add(this.checkBoxDetailInfomation);
            this.groupBox3.Location = new System.Drawing.Point(6, 17);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(236, 51);
            this.groupBox3.TabIndex = 25;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "ユーザ一覧取得";
            // 
            // buttonListUser
            // 
            this.buttonListUser.Location = new System.Drawing.Point(13, 18);
            this.buttonListUser.Name = "buttonListUser";
            this.buttonListUser.Size = new System.Drawing.Size(113, 23);
            this.buttonListUser.TabIndex = 11;
            this.buttonListUser.Text = "ユーザ一覧\u3000取得";
            this.buttonListUser.UseVisualStyleBackColor = true;
            this.buttonListUser.Click += new System.EventHandler(this.buttonListUser_Click);
            // 
            // checkBoxDetailInfomation
            // 
            this.checkBoxDetailInfomation.AutoSize = true;
            this.checkBoxDetailInfomation.Location = new System.Drawing.Point(147, 21);
            this.checkBoxDetailInfomation.Name = "checkBoxDetailInfomation";
            this.checkBoxDetailInfomation.Size = new System.Drawing.Size(72, 16);
            this.checkBoxDetailInfomation.TabIndex = 24;
            this.checkBoxDetailInfomation.Text = "詳細情報";
            this.checkBoxDetailInfomation.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(273, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 14;
            this.label1.Text = "処理数";
            // 
            // buttonUpdatePassword
            // 
            this.buttonUpdatePassword.Location = new System.Drawing.Point(19, 74);
            this.buttonUpdatePassword.Name = "buttonUpdatePassword";
            this.buttonUpdatePassword.Size = new System.Drawing.Size(113, 23);
            this.buttonUpdatePassword.TabIndex = 13;
            this.buttonUpdatePassword.Text = "ユーザ一覧\u3000設定";
            this.buttonUpdatePassword.UseVisualStyleBackColor = true;
            this.buttonUpdatePassword.Click += new System.EventHandler(this.buttonUpdatePassword_Click);
            // 
            // textBoxCount
            // 
            this.textBoxCount.Location = new System.Drawing.Point(327, 33);
            this.textBoxCount.Name = "textBoxCount";
            this.textBoxCount.ReadOnly = true;
            this.textBoxCount.Size = new System.Drawing.Size(100, 19);
            this.textBoxCount.TabIndex = 10;
            this.textBoxCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonOutputCancel
            // 
            this.buttonOutputCancel.Enabled = false;
            this.buttonOutputCancel.Location = new System.Drawing.Point(340, 74);
            this.buttonOutputCancel.Name = "buttonOutputCancel";
            this.buttonOutputCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonOutputCancel.TabIndex = 12;
            this.buttonOutputCancel.Text = "キャンセル";
            this.buttonOutputCancel.UseVisualStyleBackColor = true;
            this.buttonOutputCancel.Click += new System.EventHandler(this.buttonOutputCancel_Click);
            // 
            // workbookView1
            // 
            this.workbookView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workbookView1.Location = new System.Drawing.Point(0, 26);
            this.workbookView1.Name = "workbookView1";
            this.workbookView1.Size = new System.Drawing.Size(707, 551);
            this.workbookView1.TabIndex = 5;
            this.workbookView1.WorkbookSetState = resources.GetString("workbookView1.WorkbookSetState");
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Size = new System.Drawing.Size(707, 698);
            this.splitContainer1.SplitterDistance = 117;
            this.splitContainer1.TabIndex = 5;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.workbookView1);
            this.panel2.Controls.Add(this.formulaBar3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(707, 577);
            this.panel2.TabIndex = 2;
            // 
            // formulaBar3
            // 
            this.formulaBar3.Dock = System.Windows.Forms.DockStyle.Top;
            this.formulaBar3.Location = new System.Drawing.Point(0, 0);
            this.formulaBar3.Name = "formulaBar3";
            this.formulaBar3.Size = new System.Drawing.Size(707, 26);
            this.formulaBar3.TabIndex = 0;
            this.formulaBar3.TabStop = false;
            // 
            // CaD_UC_SpUserManagement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "CaD_UC_SpUserManagement";
            this.Size = new System.Drawing.Size(707, 698);
            this.Load += new System.EventHandler(this.CaD_UC_SpUserManagement_Load);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonShowWorkbook;
        private System.Windows.Forms.Button buttonSaveWorkbook;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonUpdatePassword;
        private System.Windows.Forms.Button buttonOutputCancel;
        private System.Windows.Forms.Button buttonListUser;
        private System.Windows.Forms.TextBox textBoxCount;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        private SpreadsheetGear.Windows.Forms.FormulaBar formulaBar1;
        private System.Windows.Forms.CheckBox checkBoxDetailInfomation;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private SpreadsheetGear.Windows.Forms.FormulaBar formulaBar2;
        private SpreadsheetGear.Windows.Forms.WorkbookView workbookView1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private SpreadsheetGear.Windows.Forms.FormulaBar formulaBar3;
        private System.Windows.Forms.Panel panel2;
    }
}
