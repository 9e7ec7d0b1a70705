namespace zalvinia
{
    partial class maske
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
            this.txtCategory = new System.Windows.Forms.TextBox();
            this.txtQuestion2 = new System.Windows.Forms.TextBox();
            this.txtVariant2 = new System.Windows.Forms.TextBox();
            this.lblVariant2 = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtVariant1 = new System.Windows.Forms.TextBox();
            this.lblVariant1 = new System.Windows.Forms.Label();
            this.lstCategory = new System.Windows.Forms.ListBox();
            this.txtAnswer = new System.Windows.Forms.TextBox();
            this.txtQuestion = new System.Windows.Forms.TextBox();
            this.txtAnswer2 = new System.Windows.Forms.TextBox();
            this.txtVariant3 = new System.Windows.Forms.TextBox();
            this.lblVariant3 = new System.Windows.Forms.Label();
            this.lblCategory = new System.Windows.Forms.GroupBox();
            this.lblQuestion = new System.Windows.Forms.GroupBox();
            this.lblAnswer = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCategory.SuspendLayout();
            this.lblQuestion.SuspendLayout();
            this.lblAnswer.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtCategory
            // 
            this.txtCategory.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtCategory.Location = new System.Drawing.Point(3, 16);
            this.txtCategory.Name = "txtCategory";
            this.txtCategory.Size = new System.Drawing.Size(211, 20);
            this.txtCategory.TabIndex = 2;
            this.txtCategory.Text = "новая категория";
            this.txtCategory.Visible = false;
            // 
            // txtQuestion2
            // 
            this.txtQuestion2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtQuestion2.Location = new System.Drawing.Point(3, 36);
            this.txtQuestion2.Multiline = true;
            this.txtQuestion2.Name = "txtQuestion2";
            this.txtQuestion2.ReadOnly = true;
            this.txtQuestion2.Size = new System.Drawing.Size(211, 215);
            this.txtQuestion2.TabIndex = 5;
            this.txtQuestion2.Text = "здесь появится список вопросов с тем же ответом";
            this.txtQuestion2.Visible = false;
            // 
            // txtVariant2
            // 
            this.txtVariant2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtVariant2.Location = new System.Drawing.Point(70, 29);
            this.txtVariant2.Name = "txtVariant2";
            this.txtVariant2.Size = new System.Drawing.Size(592, 20);
            this.txtVariant2.TabIndex = 11;
            this.txtVariant2.Text = "ответ вариант 2";
            // 
            // lblVariant2
            // 
            this.lblVariant2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblVariant2.AutoSize = true;
            this.lblVariant2.Location = new System.Drawing.Point(3, 32);
            this.lblVariant2.Name = "lblVariant2";
            this.lblVariant2.Size = new System.Drawing.Size(61, 13);
            this.lblVariant2.TabIndex = 11;
            this.lblVariant2.Text = "Вариант 2:";
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(512, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 12;
            this.btnAdd.Text = "&Добавить";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(593, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "&Отменить";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtVariant1
            // 
            this.txtVariant1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtVariant1.Location = new System.Drawing.Point(70, 3);
            this.txtVariant1.Name = "txtVariant1";
            this.txtVariant1.Size = new System.Drawing.Size(592, 20);
            this.txtVariant1.TabIndex = 10;
            this.txtVariant1.Text = "ответ вариант 1";
            // 
            // lblVariant1
            // 
            this.lblVariant1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblVariant1.AutoSize = true;
            this.lblVariant1.Location = new System.Drawing.Point(3, 6);
            this.lblVariant1.Name = "lblVariant1";
            this.lblVariant1.Size = new System.Drawing.Size(61, 13);
            this.lblVariant1.TabIndex = 9;
            this.lblVariant1.Text = "Вариант 1:";
            // 
            // lstCategory
            // 
            this.lstCategory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstCategory.FormattingEnabled = true;
            this.lstCategory.Location = new System.Drawing.Point(3, 36);
            this.lstCategory.Name = "lstCategory";
            this.lstCategory.Size = new System.Drawing.Size(211, 215);
            this.lstCategory.TabIndex = 1;
            this.lstCategory.SelectedIndexChanged += new System.EventHandler(this.lstCategory_SelectedIndexChanged);
            // 
            // txtAnswer
            // 
            this.txtAnswer.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtAnswer.Location = new System.Drawing.Point(3, 16);
            this.txtAnswer.Name = "txtAnswer";
            this.txtAnswer.Size = new System.Drawing.Size(213, 20);
            this.txtAnswer.TabIndex = 7;
            this.txtAnswer.Text = "правильный ответ";
            // 
            // txtQuestion
            // 
            this.txtQuestion.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtQuestion.Location = new System.Drawing.Point(3, 16);
            this.txtQuestion.Name = "txtQuestion";
            this.txtQuestion.Size = new System.Drawing.Size(211, 20);
            this.txtQuestion.TabIndex = 4;
            this.txtQuestion.Text = "здесь нужно писать собственнй вопрос";
            // 
            // txtAnswer2
            // 
            this.txtAnswer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtAnswer2.Location = new System.Drawing.Point(3, 36);
            this.txtAnswer2.Multiline = true;
            this.txtAnswer2.Name = "txtAnswer2";
            this.txtAnswer2.ReadOnly = true;
            this.txtAnswer2.Size = new System.Drawing.Size(213, 215);
            this.txtAnswer2.TabIndex = 8;
            this.txtAnswer2.Text = "здесь появиться список ответов с похожим вопросом";
            this.txtAnswer2.Visible = false;
            // 
            // txtVariant3
            // 
            this.txtVariant3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtVariant3.Location = new System.Drawing.Point(70, 55);
            this.txtVariant3.Name = "txtVariant3";
            this.txtVariant3.Size = new System.Drawing.Size(592, 20);
            this.txtVariant3.TabIndex = 12;
            this.txtVariant3.Text = "ответ вариант 3";
            // 
            // lblVariant3
            // 
            this.lblVariant3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblVariant3.AutoSize = true;
            this.lblVariant3.Location = new System.Drawing.Point(3, 58);
            this.lblVariant3.Name = "lblVariant3";
            this.lblVariant3.Size = new System.Drawing.Size(61, 13);
            this.lblVariant3.TabIndex = 13;
            this.lblVariant3.Text = "Вариант 3:";
            // 
            // lblCategory
            // 
            this.lblCategory.Controls.Add(this.lstCategory);
            this.lblCategory.Controls.Add(this.txtCategory);
            this.lblCategory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCategory.Location = new System.Drawing.Point(3, 3);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(217, 254);
            this.lblCategory.TabIndex = 0;
            this.lblCategory.TabStop = false;
            this.lblCategory.Text = "Категория";
            // 
            // lblQuestion
            // 
            this.lblQuestion.Controls.Add(this.txtQuestion2);
            this.lblQuestion.Controls.Add(this.txtQuestion);
            this.lblQuestion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuestion.Location = new System.Drawing.Point(226, 3);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new System.Drawing.Size(217, 254);
            this.lblQuestion.TabIndex = 3;
            this.lblQuestion.TabStop = false;
            this.lblQuestion.Text = "Вопрос";
            // 
            // lblAnswer
            // 
            this.lblAnswer.Controls.Add(this.txtAnswer2);
            this.lblAnswer.Controls.Add(this.txtAnswer);
            this.lblAnswer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAnswer.Location = new System.Drawing.Point(449, 3);
            this.lblAnswer.Name = "lblAnswer";
            this.lblAnswer.Size = new System.Drawing.Size(219, 254);
            this.lblAnswer.TabIndex = 6;
            this.lblAnswer.TabStop = false;
            this.lblAnswer.Text = "Ответ";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel2.SetColumnSpan(this.tableLayoutPanel1, 3);
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblVariant1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtVariant1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblVariant2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtVariant2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtVariant3, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblVariant3, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 263);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(665, 78);
            this.tableLayoutPanel1.TabIndex = 15;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel2.Controls.Add(this.lblCategory, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblQuestion, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblAnswer, 2, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(671, 344);
            this.tableLayoutPanel2.TabIndex = 16;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnAdd);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 344);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(671, 29);
            this.flowLayoutPanel1.TabIndex = 17;
            // 
            // maske
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(671, 373);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "maske";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Добавление вопросов в базу";
            this.Load += new System.EventHandler(this.maske_Load);
            this.lblCategory.ResumeLayout(false);
            this.lblCategory.PerformLayout();
            this.lblQuestion.ResumeLayout(false);
            this.lblQuestion.PerformLayout();
            this.lblAnswer.ResumeLayout(false);
            this.lblAnswer.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.TextBox txtCategory;
        internal System.Windows.Forms.TextBox txtQuestion2;
        internal System.Windows.Forms.TextBox txtVariant2;
        private System.Windows.Forms.Label lblVariant2;
        internal System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.TextBox txtVariant1;
        private System.Windows.Forms.Label lblVariant1;
        internal System.Windows.Forms.ListBox lstCategory;
        internal System.Windows.Forms.TextBox txtAnswer;
        private System.Windows.Forms.TextBox txtQuestion;
        private System.Windows.Forms.TextBox txtAnswer2;
        private System.Windows.Forms.TextBox txtVariant3;
        private System.Windows.Forms.Label lblVariant3;
        private System.Windows.Forms.GroupBox lblCategory;
        private System.Windows.Forms.GroupBox lblQuestion;
        private System.Windows.Forms.GroupBox lblAnswer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
