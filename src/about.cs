/*
 * Implements a contact dialog that collects a name, mail address, subject and message and sends
 * them to a web endpoint. All captions come from the shared DB object's sprache lookup when the
 * form loads, which also empties the fields. Send runs send, which checks the fields in a fixed
 * order and warns at the first failure. Otherwise it issues one HTTP GET carrying every value as a
 * query parameter. A failed request shows an error and appends a record to a log named after
 * DB.titel.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace zalvinia
{
    public class about : Form
    {
        private IContainer components = null;
        /// <summary>
        /// Supplies the localized strings, sound flag, endpoint base URL and title; about_Load and
        /// send both read it, so it must be set before the form is shown.
        /// </summary>
        public start DB;
        private Label lblName;
        private Label lblMail;
        private Label lblSub;
        private Label lblMsg;
        private TextBox txtName;
        private TextBox txtMail;
        private TextBox txtSub;
        private TextBox txtMsg;
        private Button btnSend;
        private Button btnCancel;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;

        public about(start _db)
        {
            this.InitializeComponent();
            this.DB = _db;
        }

        /// <summary>
        /// The asterisk marks the fields send requires (mail, subject, message); name has none
        /// because it may stay empty. Clearing each box removes the designer's placeholder text
        /// such as "Subject", which would otherwise pass the blank check.
        /// </summary>
        private void about_Load(object sender, EventArgs e)
        {
            this.Text = this.DB.sprache["mnuAbout"];
            this.btnCancel.Text = this.DB.sprache["btnCancel"];
            this.btnSend.Text = this.DB.sprache["btnSend"];
            this.lblMail.Text = this.DB.sprache["lblMail"] + ":*";
            this.lblSub.Text = this.DB.sprache["lblSubject"] + ":*";
            this.lblName.Text = this.DB.sprache["lblName"] + ":";
            this.lblMsg.Text = this.DB.sprache["lblMsg"] + ":*";
            this.txtSub.Clear();
            this.txtSub.AccessibleName = this.DB.sprache["lblSubject"] + ":*";
            this.txtMail.Clear();
            this.txtMail.AccessibleName = this.DB.sprache["lblMail"] + ":*";
            this.txtName.Clear();
            this.txtName.AccessibleName = this.DB.sprache["lblName"] + ":";
            this.txtMsg.Clear();
            this.txtMsg.AccessibleName = this.DB.sprache["lblMsg"] + ":*";
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            this.send();
        }

        public void send()
        {
            if (this.txtMail.Text.Trim().Length == 0 || this.txtSub.Text.Trim().Length == 0 || this.txtMsg.Text.Trim().Length == 0)
            {
                if (this.DB.sound)
                    this.DB.player("warning", false, true);
                MessageBox.Show(this.DB.sprache["msgEmpty"], this.DB.sprache["lblWarning"]);
            }
            else if (!Regex.IsMatch(this.txtMail.Text.Trim(), "\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*"))
            {
                if (this.DB.sound)
                    this.DB.player("warning", false, true);
                MessageBox.Show(this.DB.sprache["msgMailError"], this.DB.sprache["lblWarning"]);
                this.txtMail.Focus();
            }
            else if (this.txtSub.Text.Trim().Length < 8 || this.txtMail.Text.Trim().Length < 8)
            {
                if (this.DB.sound)
                    this.DB.player("warning", false, true);
                MessageBox.Show(this.DB.sprache["msgMailMin"], this.DB.sprache["lblWarning"]);
            }
            else
            {
                try
                {
                    if (this.DB.sound)
                        this.DB.player("yes", false, true);
                    WebClient client = new WebClient();
                    client.Encoding = Encoding.UTF8;
                    client.DownloadString(this.DB.url + "mail.php?from=" + Uri.EscapeDataString(this.txtMail.Text.Trim()) + "&name=" + Uri.EscapeDataString(this.txtName.Text.Trim()) + "&bf=" + Uri.EscapeDataString(Application.ProductName + " " + Application.ProductVersion + "/" + this.txtSub.Text.Trim()) + "&msg=" + Uri.EscapeDataString(this.txtMsg.Text.Trim()));
                    MessageBox.Show(this.DB.sprache["msgMailSend"], this.DB.sprache["lblWarning"]);
                    this.Close();
                }
                catch (Exception ex)
                {
                    if (this.DB.sound)
                        this.DB.player("warning", false, true);
                    MessageBox.Show(string.Format(this.DB.sprache["msgError"], this.DB.titel), this.DB.sprache["lblWarning"]);
                    // The relative path resolves against the working directory. The second
                    // argument makes every failure append to the file; a log that can't be
                    // written is left out.
                    try
                    {
                        using (StreamWriter streamWriter = new StreamWriter(this.DB.titel.ToLower() + ".log", true, Encoding.UTF8))
                        {
                            streamWriter.WriteLine(DateTime.Now);
                            streamWriter.WriteLine("***begin***");
                            streamWriter.WriteLine("Version: " + Application.ProductVersion);
                            streamWriter.WriteLine(this.Text);
                            streamWriter.WriteLine("Error:");
                            streamWriter.WriteLine(ex.Message);
                            streamWriter.WriteLine("***end***");
                        }
                    }
                    catch { }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table's first column sizes to the labels; rows hold name, subject, mail, the message
        /// label, then the message box spanning both columns in the last row, which takes the spare
        /// height. The button strip flows right to left, so Cancel, added first, sits at the far
        /// right, and CancelButton makes Escape invoke it.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.lblMail = new Label();
            this.lblSub = new Label();
            this.lblMsg = new Label();
            this.txtName = new TextBox();
            this.txtMail = new TextBox();
            this.txtSub = new TextBox();
            this.txtMsg = new TextBox();
            this.btnSend = new Button();
            this.btnCancel = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            
            this.lblName.Anchor = AnchorStyles.Left;
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(3, 6);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(38, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            
            this.lblMail.Anchor = AnchorStyles.Left;
            this.lblMail.AutoSize = true;
            this.lblMail.Location = new Point(3, 58);
            this.lblMail.Name = "lblMail";
            this.lblMail.Size = new Size(33, 13);
            this.lblMail.TabIndex = 1;
            this.lblMail.Text = "Mail:*";
            
            this.lblSub.Anchor = AnchorStyles.Left;
            this.lblSub.AutoSize = true;
            this.lblSub.Location = new Point(3, 32);
            this.lblSub.Name = "lblSub";
            this.lblSub.Size = new Size(50, 13);
            this.lblSub.TabIndex = 2;
            this.lblSub.Text = "Subject:*";
            
            this.lblMsg.Anchor = AnchorStyles.Left;
            this.lblMsg.AutoSize = true;
            this.lblMsg.Location = new Point(3, 78);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(57, 13);
            this.lblMsg.TabIndex = 3;
            this.lblMsg.Text = "Message:*";
            
            this.txtName.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtName.Location = new Point(66, 3);
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(610, 20);
            this.txtName.TabIndex = 4;
            this.txtName.Text = "Name";
            
            this.txtMail.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtMail.Location = new Point(66, 55);
            this.txtMail.Name = "txtMail";
            this.txtMail.Size = new Size(610, 20);
            this.txtMail.TabIndex = 5;
            this.txtMail.Text = "Email@example.com";
            
            this.txtSub.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtSub.Location = new Point(66, 29);
            this.txtSub.Name = "txtSub";
            this.txtSub.Size = new Size(610, 20);
            this.txtSub.TabIndex = 6;
            this.txtSub.Text = "Subject";
            
            this.tableLayoutPanel1.SetColumnSpan(this.txtMsg, 2);
            this.txtMsg.Dock = DockStyle.Fill;
            this.txtMsg.Location = new Point(3, 94);
            this.txtMsg.Multiline = true;
            this.txtMsg.Name = "txtMsg";
            this.txtMsg.Size = new Size(673, 274);
            this.txtMsg.TabIndex = 7;
            this.txtMsg.Text = "Message";
            
            this.btnSend.Location = new Point(520, 3);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(75, 23);
            this.btnSend.TabIndex = 8;
            this.btnSend.Text = "&Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += this.btnSend_Click;
            
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(601, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += this.btnCancel_Click;
            
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.Controls.Add(this.lblName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblSub, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtSub, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblMsg, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.txtMail, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblMail, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtMsg, 0, 4);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.Size = new Size(679, 371);
            this.tableLayoutPanel1.TabIndex = 10;
            
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnSend);
            this.flowLayoutPanel1.Dock = DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new Point(0, 371);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(679, 29);
            this.flowLayoutPanel1.TabIndex = 11;
            
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(679, 400);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "about";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Send Mail to me";
            this.Load += this.about_Load;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
