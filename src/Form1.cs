/*
 * Windows Forms window that repairs WMI by running three cmd.exe loops in the Windows
 * System32\wbem folder, one after another. The loops register DLLs with RegSvr32, run each EXE
 * with /RegServer, and compile MOF and MFL files with Mofcomp. Button1_Click runs each loop
 * through ExecuteCommand, which blocks the UI thread and throws on a nonzero exit code. Between
 * loops the handler updates the status label and progress bar.
 */
namespace WMI_Rocker
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.VisualBasic.CompilerServices;

    [DesignerGenerated()]
    public class Form1 : Form
    {
        private IContainer components;
        internal Panel Panel1;
        internal ProgressBar ProgressBar1;
        internal LinkLabel LinkLabel2;
        internal Label Label4;
        internal LinkLabel LinkLabel1;
        internal Label Label3;
        internal Label lblTxt;
        internal Label Label1;
        internal Button Button1;
        internal TableLayoutPanel TableLayoutPanel1;
        internal Panel Panel2;
        internal Panel Panel3;
        internal Panel Panel4;

        public Form1()
        {
            // Form1_Load sets the title from the executable's file version and centers the window.
            Load += Form1_Load;
            InitializeComponent();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // Exceptions reach the catch, such as a missing directory, a failed start or a command
            // that exits with an error code.
            try
            {
                // Define the path to the WBEM system directory
                string wbemSystemPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"System32\wbem");
                // The loops use relative wildcards such as *.dll, and the child cmd.exe inherits
                // this working directory because ExecuteCommand sets no WorkingDirectory.
                Directory.SetCurrentDirectory(wbemSystemPath);

                // Reset progress bar
                ProgressBar1.Value = 0;
                lblTxt.Text = "Starting process...";
                // WaitForExit blocks the UI thread, so DoEvents lets the new label text paint
                // before each blocking step.
                Application.DoEvents();

                // Execute the commands
                lblTxt.Text = "Registering DLL files...";
                // A single % works because cmd runs the loop from its command line, not from a
                // batch file.
                ExecuteCommand("cmd.exe", "/c for %i in (*.dll) do RegSvr32 -s %i");
                ProgressBar1.Value += 33;
                Application.DoEvents();

                lblTxt.Text = "Registering EXE files...";
                ExecuteCommand("cmd.exe", "/c for %i in (*.exe) do %i /RegServer");
                ProgressBar1.Value += 33;
                Application.DoEvents();

                lblTxt.Text = "Compiling MOF and MFL files...";
                ExecuteCommand("cmd.exe", "/c for %i in (*.mof, *.mfl) do Mofcomp %i");
                // Two steps of 33 reach 66, so the last step sets 100 outright instead of adding
                // 33, which would stop at 99.
                ProgressBar1.Value = 100;
                Application.DoEvents();

                // Display success message
                MessageBox.Show("WMI fixed successfully, please check your application now.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                lblTxt.Text = "Process Completed";
            }
            catch (Exception ex)
            {
                // Display error message
                MessageBox.Show("An error occurred: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                lblTxt.Text = "Error occurred";
            }
        }

        /// <summary>
        /// Runs without a shell or window, waits for the process to finish, then throws if the exit
        /// code is not zero.
        /// </summary>
        private void ExecuteCommand(string fileName, string arguments)
        {
            // Method to execute cmd.exe commands
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
                FileName = fileName,
                Arguments = arguments,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            process.StartInfo = startInfo;
            process.Start();
            // cmd.exe exits with the code of the last command it ran; any code but 0 is a failure.
            process.WaitForExit();
            // ExitCode is read before Dispose, which releases the process the code comes from.
            int exitCode = process.ExitCode;
            process.Dispose();
            if (exitCode != 0)
            {
                throw new Exception(fileName + " " + arguments + " exited with code " + exitCode);
            }
        }

        private void LinkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Open URL in browser
            Process.Start("https://donate.example/wmi-fix");
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            this.Text = "WMI Rocker version " + versionInfo.FileVersion;
            CenterToScreen();
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Panel1 fills the form. Its table's first three rows hold image panels and the fourth
        /// holds the button.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            Panel1 = new Panel();
            TableLayoutPanel1 = new TableLayoutPanel();
            Button1 = new Button();
            ProgressBar1 = new ProgressBar();
            LinkLabel2 = new LinkLabel();
            Label4 = new Label();
            LinkLabel1 = new LinkLabel();
            Label3 = new Label();
            lblTxt = new Label();
            Label1 = new Label();
            Panel2 = new Panel();
            Panel3 = new Panel();
            Panel4 = new Panel();
            Panel1.SuspendLayout();
            TableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // Panel1
            //
            Panel1.Controls.Add(TableLayoutPanel1);
            Panel1.Controls.Add(ProgressBar1);
            Panel1.Controls.Add(LinkLabel2);
            Panel1.Controls.Add(Label4);
            Panel1.Controls.Add(LinkLabel1);
            Panel1.Controls.Add(Label3);
            Panel1.Controls.Add(lblTxt);
            Panel1.Controls.Add(Label1);
            Panel1.Dock = DockStyle.Fill;
            Panel1.Location = new Point(0, 0);
            Panel1.Name = "Panel1";
            Panel1.Size = new Size(654, 708);
            Panel1.TabIndex = 7;
            //
            // TableLayoutPanel1
            //
            TableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            TableLayoutPanel1.ColumnCount = 1;
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            TableLayoutPanel1.Controls.Add(Button1, 0, 3);
            TableLayoutPanel1.Controls.Add(Panel2, 0, 0);
            TableLayoutPanel1.Controls.Add(Panel3, 0, 1);
            TableLayoutPanel1.Controls.Add(Panel4, 0, 2);
            TableLayoutPanel1.Location = new Point(12, 12);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 4;
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 31.48148F));
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 23.50814F));
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 32.91139F));
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 11.76471F));
            TableLayoutPanel1.Size = new Size(630, 554);
            TableLayoutPanel1.TabIndex = 10;
            //
            // Button1
            //
            Button1.Anchor = AnchorStyles.None;
            Button1.Cursor = Cursors.Hand;
            Button1.FlatStyle = FlatStyle.System;
            Button1.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            Button1.Location = new Point(140, 500);
            Button1.Name = "Button1";
            Button1.Size = new Size(350, 40);
            Button1.TabIndex = 3;
            Button1.Text = "FIX WMI";
            Button1.UseVisualStyleBackColor = true;
            Button1.Click += Button1_Click;
            //
            // ProgressBar1
            //
            ProgressBar1.Dock = DockStyle.Bottom;
            ProgressBar1.Location = new Point(0, 698);
            ProgressBar1.Name = "ProgressBar1";
            ProgressBar1.Size = new Size(654, 10);
            ProgressBar1.TabIndex = 9;
            //
            // LinkLabel2
            //
            LinkLabel2.AutoSize = true;
            LinkLabel2.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            LinkLabel2.ForeColor = Color.Green;
            LinkLabel2.LinkColor = Color.ForestGreen;
            LinkLabel2.Location = new Point(431, 611);
            LinkLabel2.Name = "LinkLabel2";
            LinkLabel2.Size = new Size(108, 25);
            LinkLabel2.TabIndex = 8;
            LinkLabel2.TabStop = true;
            LinkLabel2.Text = "99 Only/-";
            LinkLabel2.LinkClicked += LinkLabel2_LinkClicked;
            //
            // Label4
            //
            Label4.AutoSize = true;
            Label4.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            Label4.ForeColor = Color.Red;
            Label4.Location = new Point(97, 611);
            Label4.Name = "Label4";
            Label4.Size = new Size(338, 25);
            Label4.TabIndex = 7;
            Label4.Text = "Please donate us if you want :-";
            //
            // LinkLabel1
            //
            LinkLabel1.AutoSize = true;
            LinkLabel1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            LinkLabel1.Location = new Point(449, 671);
            LinkLabel1.Name = "LinkLabel1";
            LinkLabel1.Size = new Size(97, 16);
            LinkLabel1.TabIndex = 5;
            LinkLabel1.TabStop = true;
            LinkLabel1.Text = "Galdano Lab";
            //
            // Label3
            //
            Label3.AutoSize = true;
            Label3.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Label3.Location = new Point(95, 671);
            Label3.Name = "Label3";
            Label3.Size = new Size(361, 16);
            Label3.TabIndex = 4;
            Label3.Text = "2025 © All rights reserved. Subscribe our YouTube channel: ";
            //
            // lblTxt
            //
            lblTxt.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            lblTxt.ForeColor = SystemColors.Highlight;
            lblTxt.Location = new Point(3, 569);
            lblTxt.Name = "lblTxt";
            lblTxt.Size = new Size(648, 44);
            lblTxt.TabIndex = 3;
            lblTxt.Text = "Click the button to fix the issue...";
            lblTxt.TextAlign = ContentAlignment.MiddleCenter;
            //
            // Label1
            //
            Label1.Anchor = AnchorStyles.None;
            Label1.AutoSize = true;
            Label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Label1.Location = new Point(170, 642);
            Label1.Name = "Label1";
            Label1.Size = new Size(315, 20);
            Label1.TabIndex = 2;
            Label1.Text = "Do not close this while you fixing the issue...";
            //
            // Panel2
            //
            Panel2.BackgroundImage = My.Resources.Resources.blank_cpu_info;
            Panel2.BackgroundImageLayout = ImageLayout.Center;
            Panel2.Dock = DockStyle.Fill;
            Panel2.Location = new Point(4, 4);
            Panel2.Name = "Panel2";
            Panel2.Size = new Size(622, 167);
            Panel2.TabIndex = 4;
            //
            // Panel3
            //
            Panel3.BackgroundImage = My.Resources.Resources.systeminfo_error1;
            Panel3.BackgroundImageLayout = ImageLayout.Stretch;
            Panel3.Dock = DockStyle.Fill;
            Panel3.Location = new Point(4, 178);
            Panel3.Name = "Panel3";
            Panel3.Size = new Size(622, 123);
            Panel3.TabIndex = 5;
            //
            // Panel4
            //
            Panel4.BackgroundImage = My.Resources.Resources.wmi_properties_error;
            Panel4.BackgroundImageLayout = ImageLayout.Center;
            Panel4.Dock = DockStyle.Fill;
            Panel4.Location = new Point(4, 308);
            Panel4.Name = "Panel4";
            Panel4.Size = new Size(622, 175);
            Panel4.TabIndex = 6;
            //
            // Form1
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(654, 708);
            this.Controls.Add(Panel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "WMI Rocker";
            Panel1.ResumeLayout(false);
            Panel1.PerformLayout();
            TableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
