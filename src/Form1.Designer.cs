namespace AviatorAutoBet
{
    partial class Form1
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
            textBox1 = new TextBox();
            label1 = new Label();
            label5 = new Label();
            checkBox1 = new CheckBox();
            label2 = new Label();
            pictureBox1 = new PictureBox();
            label3 = new Label();
            panel2 = new Panel();
            lblSelectedHoster = new Label();
            label6 = new Label();
            lstHosters = new ListBox();
            btnStartPlay = new Button();
            rtbLogs = new RichTextBox();
            label7 = new Label();
            panel3 = new Panel();
            cbEntryStrategy = new ComboBox();
            label9 = new Label();
            checkBox2 = new CheckBox();
            txbPercentage = new TextBox();
            lblTargertingText = new Label();
            lblDailTarget = new Label();
            flowRounds = new FlowLayoutPanel();
            button1 = new Button();
            dtpStartTimeForRounds = new DateTimePicker();
            dtpEndTimeForRounds = new DateTimePicker();
            label4 = new Label();
            label8 = new Label();
            panel1 = new Panel();
            lblErrorResponse = new Label();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            panel2.SuspendLayout();
            panel3.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // textBox1
            // 
            textBox1.Location = new Point(142, 48);
            textBox1.Margin = new Padding(3, 2, 3, 2);
            textBox1.Name = "textBox1";
            textBox1.PlaceholderText = "2";
            textBox1.Size = new Size(68, 23);
            textBox1.TabIndex = 1;
            textBox1.Text = "2";
            textBox1.TextChanged += textBox1_TextChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label1.Location = new Point(16, 51);
            label1.Name = "label1";
            label1.Size = new Size(68, 15);
            label1.TabIndex = 3;
            label1.Text = "Input Price";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label5.Location = new Point(383, 33);
            label5.Name = "label5";
            label5.Size = new Size(96, 15);
            label5.TabIndex = 10;
            label5.Text = "Current Balance";
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.FlatStyle = FlatStyle.Popup;
            checkBox1.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            checkBox1.Location = new Point(29, 2);
            checkBox1.Margin = new Padding(3, 2, 3, 2);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new Size(129, 19);
            checkBox1.TabIndex = 13;
            checkBox1.Text = "Auto Entry Enabled";
            checkBox1.UseVisualStyleBackColor = true;
            checkBox1.CheckedChanged += checkBox1_CheckedChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(62, 162);
            label2.Name = "label2";
            label2.Size = new Size(65, 15);
            label2.TabIndex = 1;
            label2.Text = "Last results";
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Properties.Resources.CheckImg;
            pictureBox1.Location = new Point(62, 104);
            pictureBox1.Margin = new Padding(3, 2, 3, 2);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(65, 56);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(7, 185);
            label3.Name = "label3";
            label3.Size = new Size(77, 15);
            label3.TabIndex = 22;
            label3.Text = "Current Entry";
            // 
            // panel2
            // 
            panel2.BorderStyle = BorderStyle.Fixed3D;
            panel2.Controls.Add(lblSelectedHoster);
            panel2.Controls.Add(label6);
            panel2.Controls.Add(lstHosters);
            panel2.Controls.Add(btnStartPlay);
            panel2.Location = new Point(383, 58);
            panel2.Name = "panel2";
            panel2.Size = new Size(347, 240);
            panel2.TabIndex = 25;
            // 
            // lblSelectedHoster
            // 
            lblSelectedHoster.AutoSize = true;
            lblSelectedHoster.Location = new Point(3, 152);
            lblSelectedHoster.Name = "lblSelectedHoster";
            lblSelectedHoster.Size = new Size(98, 15);
            lblSelectedHoster.TabIndex = 27;
            lblSelectedHoster.Text = "Selected Hoster : ";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label6.Location = new Point(0, 6);
            label6.Name = "label6";
            label6.Size = new Size(94, 15);
            label6.TabIndex = 26;
            label6.Text = "Aviator Hosters";
            label6.Click += label6_Click;
            // 
            // lstHosters
            // 
            lstHosters.FormattingEnabled = true;
            lstHosters.Location = new Point(3, 24);
            lstHosters.Name = "lstHosters";
            lstHosters.Size = new Size(341, 124);
            lstHosters.TabIndex = 0;
            lstHosters.SelectedIndexChanged += lstHosters_SelectedIndexChanged;
            // 
            // btnStartPlay
            // 
            btnStartPlay.Location = new Point(3, 190);
            btnStartPlay.Name = "btnStartPlay";
            btnStartPlay.Size = new Size(341, 38);
            btnStartPlay.TabIndex = 26;
            btnStartPlay.Text = "Start Playing";
            btnStartPlay.UseVisualStyleBackColor = true;
            btnStartPlay.Click += btnStartPlay_Click;
            // 
            // rtbLogs
            // 
            rtbLogs.Location = new Point(29, 330);
            rtbLogs.Name = "rtbLogs";
            rtbLogs.Size = new Size(701, 237);
            rtbLogs.TabIndex = 27;
            rtbLogs.Text = "";
            rtbLogs.Visible = false;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label7.Location = new Point(29, 312);
            label7.Name = "label7";
            label7.Size = new Size(105, 15);
            label7.TabIndex = 28;
            label7.Text = "Day round history";
            // 
            // panel3
            // 
            panel3.BackColor = Color.Transparent;
            panel3.BorderStyle = BorderStyle.Fixed3D;
            panel3.Controls.Add(cbEntryStrategy);
            panel3.Controls.Add(label1);
            panel3.Controls.Add(label9);
            panel3.Controls.Add(label2);
            panel3.Controls.Add(textBox1);
            panel3.Controls.Add(pictureBox1);
            panel3.Controls.Add(label3);
            panel3.Location = new Point(29, 58);
            panel3.Name = "panel3";
            panel3.Size = new Size(217, 240);
            panel3.TabIndex = 29;
            // 
            // cbEntryStrategy
            // 
            cbEntryStrategy.Enabled = false;
            cbEntryStrategy.FormattingEnabled = true;
            cbEntryStrategy.Location = new Point(13, 18);
            cbEntryStrategy.Name = "cbEntryStrategy";
            cbEntryStrategy.Size = new Size(197, 23);
            cbEntryStrategy.TabIndex = 42;
            cbEntryStrategy.SelectedIndexChanged += cbEntryStrategy_SelectedIndexChanged;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(13, 0);
            label9.Name = "label9";
            label9.Size = new Size(80, 15);
            label9.TabIndex = 41;
            label9.Text = "Entry Strategy";
            // 
            // checkBox2
            // 
            checkBox2.AutoSize = true;
            checkBox2.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            checkBox2.Location = new Point(29, 26);
            checkBox2.Name = "checkBox2";
            checkBox2.Size = new Size(140, 19);
            checkBox2.TabIndex = 30;
            checkBox2.Text = "Daily Targerting in %";
            checkBox2.UseVisualStyleBackColor = true;
            checkBox2.CheckedChanged += checkBox2_CheckedChanged;
            // 
            // txbPercentage
            // 
            txbPercentage.Location = new Point(165, 26);
            txbPercentage.Name = "txbPercentage";
            txbPercentage.PlaceholderText = "30";
            txbPercentage.Size = new Size(33, 23);
            txbPercentage.TabIndex = 31;
            txbPercentage.Text = "30";
            // 
            // lblTargertingText
            // 
            lblTargertingText.AutoSize = true;
            lblTargertingText.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblTargertingText.Location = new Point(202, 29);
            lblTargertingText.Name = "lblTargertingText";
            lblTargertingText.Size = new Size(55, 15);
            lblTargertingText.TabIndex = 32;
            lblTargertingText.Text = "Of R--.--";
            // 
            // lblDailTarget
            // 
            lblDailTarget.AutoSize = true;
            lblDailTarget.Location = new Point(177, 4);
            lblDailTarget.Name = "lblDailTarget";
            lblDailTarget.Size = new Size(10, 15);
            lblDailTarget.TabIndex = 33;
            lblDailTarget.Text = ".";
            // 
            // flowRounds
            // 
            flowRounds.Location = new Point(29, 330);
            flowRounds.Name = "flowRounds";
            flowRounds.Size = new Size(700, 237);
            flowRounds.TabIndex = 34;
            // 
            // button1
            // 
            button1.Location = new Point(3, 101);
            button1.Name = "button1";
            button1.Size = new Size(114, 32);
            button1.TabIndex = 35;
            button1.Text = "GetHistory";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click_3;
            // 
            // dtpStartTimeForRounds
            // 
            dtpStartTimeForRounds.Location = new Point(3, 22);
            dtpStartTimeForRounds.Name = "dtpStartTimeForRounds";
            dtpStartTimeForRounds.Size = new Size(114, 23);
            dtpStartTimeForRounds.TabIndex = 36;
            dtpStartTimeForRounds.Value = new DateTime(2025, 6, 8, 0, 0, 0, 0);
            // 
            // dtpEndTimeForRounds
            // 
            dtpEndTimeForRounds.Location = new Point(3, 72);
            dtpEndTimeForRounds.Name = "dtpEndTimeForRounds";
            dtpEndTimeForRounds.Size = new Size(114, 23);
            dtpEndTimeForRounds.TabIndex = 37;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(3, 4);
            label4.Name = "label4";
            label4.Size = new Size(60, 15);
            label4.TabIndex = 38;
            label4.Text = "Start Time";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(3, 54);
            label8.Name = "label8";
            label8.Size = new Size(56, 15);
            label8.TabIndex = 39;
            label8.Text = "End Time";
            // 
            // panel1
            // 
            panel1.BorderStyle = BorderStyle.Fixed3D;
            panel1.Controls.Add(label4);
            panel1.Controls.Add(label8);
            panel1.Controls.Add(button1);
            panel1.Controls.Add(dtpStartTimeForRounds);
            panel1.Controls.Add(dtpEndTimeForRounds);
            panel1.Location = new Point(252, 160);
            panel1.Name = "panel1";
            panel1.Size = new Size(125, 138);
            panel1.TabIndex = 40;
            // 
            // lblErrorResponse
            // 
            lblErrorResponse.AutoSize = true;
            lblErrorResponse.ForeColor = Color.Red;
            lblErrorResponse.Location = new Point(29, 570);
            lblErrorResponse.Name = "lblErrorResponse";
            lblErrorResponse.Size = new Size(16, 15);
            lblErrorResponse.TabIndex = 41;
            lblErrorResponse.Text = "...";
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(742, 599);
            Controls.Add(lblErrorResponse);
            Controls.Add(panel1);
            Controls.Add(flowRounds);
            Controls.Add(lblDailTarget);
            Controls.Add(lblTargertingText);
            Controls.Add(txbPercentage);
            Controls.Add(checkBox2);
            Controls.Add(panel3);
            Controls.Add(label7);
            Controls.Add(rtbLogs);
            Controls.Add(panel2);
            Controls.Add(checkBox1);
            Controls.Add(label5);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Margin = new Padding(3, 2, 3, 2);
            MaximizeBox = false;
            Name = "Form1";
            RightToLeftLayout = true;
            Text = "Avi Avi V2";
            FormClosing += Form1_FormClosing;
            FormClosed += Form1_FormClosed;
            Load += Form1_Load;
            DoubleClick += Form1_DoubleClick;
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private TextBox textBox1;
        private Label label1;
        private Label label5;
        private CheckBox checkBox1;
        private PictureBox pictureBox1;
        private Label label2;
        private Label label3;
        private Panel panel2;
        private Label label6;
        private ListBox lstHosters;
        private Label lblSelectedHoster;
        private Button btnStartPlay;
        private RichTextBox rtbLogs;
        private Label label7;
        private Panel panel3;
        private CheckBox checkBox2;
        private TextBox txbPercentage;
        private Label lblTargertingText;
        private Label lblDailTarget;
        private FlowLayoutPanel flowRounds;
        private Button button1;
        private DateTimePicker dtpStartTimeForRounds;
        private DateTimePicker dtpEndTimeForRounds;
        private Label label4;
        private Label label8;
        private Panel panel1;
        private Label label9;
        private ComboBox cbEntryStrategy;
        private Label lblErrorResponse;
    }
}
