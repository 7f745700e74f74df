/*
 * Configuration dialog that copies the current settings from DataStore into its controls when it
 * is constructed and lets the user edit them. It never writes anything back to DataStore. Its
 * editing controls are public, and the two color properties expose the chosen colors, so the
 * edited values can be read from the form once it closes. The Okay and Cancel buttons only set the
 * dialog result. Each color button shows its color as its background and keeps its color dialog in
 * step with it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PingGraph2
{
	/// <summary>
	/// Summary description for FormConfig.
	/// </summary>
	public class FormConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.NumericUpDown numericUpDownAverage;
		private System.Windows.Forms.ToolTip toolTipConfig;
		private System.Windows.Forms.Button buttonOkay;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.HelpProvider helpProviderConfig;
		private System.Windows.Forms.Button buttonPingColor;
		private System.Windows.Forms.Button buttonBandwidthColor;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ColorDialog colorDialogPingColor;
		private System.Windows.Forms.ColorDialog colorDialogBandwidthColor;
		private System.Windows.Forms.Button buttonReset;
		private System.Windows.Forms.GroupBox groupBoxEmail;
		private System.Windows.Forms.GroupBox groupBoxGraph;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		public System.Windows.Forms.TextBox textBoxServer;
		public System.Windows.Forms.TextBox textBoxTo;
		public System.Windows.Forms.TextBox textBoxFrom;
		public System.Windows.Forms.TextBox textBoxSubject;
		public System.Windows.Forms.CheckBox checkBoxThreshold;
		public System.Windows.Forms.CheckBox checkBoxUnreachable;
		private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.NumericUpDown numericUpDownPingTime;
        private System.Windows.Forms.Label label9;
        public System.Windows.Forms.ComboBox comboBoxDateFormat;
        public System.Windows.Forms.CheckBox checkBoxVerifyExit;
		private System.Windows.Forms.GroupBox groupBox2;
        public System.Windows.Forms.RadioButton radioButtonVRangeFixed;
        public System.Windows.Forms.RadioButton radioButtonVRangeDynamic;
        public System.Windows.Forms.NumericUpDown numericUpDownVRange;
		private System.Windows.Forms.GroupBox groupBox3;
        public System.Windows.Forms.NumericUpDown numericUpDownVBRange;
        public System.Windows.Forms.RadioButton radioButtonVBRangeFixed;
        public System.Windows.Forms.RadioButton radioButtonVBRangeDynamic;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Returns the color held by the ping color dialog. The constructor seeds it from DataStore
		/// and the click and reset handlers update it, so it reflects the last accepted or reset
		/// choice.
		/// </summary>
		public Color PingColor
		{
			get { return colorDialogPingColor.Color; }
		}

		public Color BandwidthColor
		{
			get { return colorDialogBandwidthColor.Color; }
		}

		public FormConfig()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Every control is filled inside one try. If any assignment throws, the remaining
			// controls keep their designer defaults. For example, a stored value outside a
			// NumericUpDown's Minimum and Maximum raises an exception, which stops the rest from
			// loading.
			try
			{
				buttonPingColor.BackColor = DataStore.colorPing;
				buttonBandwidthColor.BackColor = DataStore.colorBandwidth;

				colorDialogPingColor.Color = DataStore.colorPing;
				colorDialogBandwidthColor.Color = DataStore.colorBandwidth;

				textBoxFrom.Text = DataStore.strFrom;
				textBoxServer.Text = DataStore.strServer;
				textBoxSubject.Text = DataStore.strSubject;
				textBoxTo.Text = DataStore.strTo;
				
				checkBoxThreshold.Checked = DataStore.bEmailThreshold;
				checkBoxUnreachable.Checked = DataStore.bEmailUnreachable;
                checkBoxVerifyExit.Checked = DataStore.bVerifyExit;
                
                // The stored values must fit the control limits. Average must be at least 1 and at
                // most 100, the control's default Maximum. MaxPing must be 1000 to 15000. VRange
                // and VBRange must be 10 to 10000. DateFormat must be 0 or 1 to index the two
                // combo items.
                numericUpDownAverage.Value = DataStore.Average;
                numericUpDownPingTime.Value = DataStore.MaxPing;
                comboBoxDateFormat.SelectedIndex = DataStore.DateFormat;

                // Both radio buttons in each range group are set from the one flag, so exactly one
                // of them is checked.
                radioButtonVRangeDynamic.Checked = DataStore.VRangeDynamic;
                radioButtonVRangeFixed.Checked = !DataStore.VRangeDynamic;
                numericUpDownVRange.Value = DataStore.VRange;
                radioButtonVBRangeDynamic.Checked = DataStore.VBRangeDynamic;
                radioButtonVBRangeFixed.Checked = !DataStore.VBRangeDynamic;
                numericUpDownVBRange.Value = DataStore.VBRange;
			}
			catch
			{
				MessageBox.Show("Cannot read configuration data. Continuing with default values.", "Error");
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConfig));
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDownAverage = new System.Windows.Forms.NumericUpDown();
			this.toolTipConfig = new System.Windows.Forms.ToolTip(this.components);
            this.numericUpDownPingTime = new System.Windows.Forms.NumericUpDown();
            this.checkBoxVerifyExit = new System.Windows.Forms.CheckBox();
            this.numericUpDownVRange = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownVBRange = new System.Windows.Forms.NumericUpDown();
			this.buttonOkay = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.helpProviderConfig = new System.Windows.Forms.HelpProvider();
			this.buttonPingColor = new System.Windows.Forms.Button();
			this.buttonBandwidthColor = new System.Windows.Forms.Button();
			this.buttonReset = new System.Windows.Forms.Button();
			this.textBoxServer = new System.Windows.Forms.TextBox();
			this.textBoxTo = new System.Windows.Forms.TextBox();
			this.textBoxFrom = new System.Windows.Forms.TextBox();
			this.textBoxSubject = new System.Windows.Forms.TextBox();
			this.colorDialogPingColor = new System.Windows.Forms.ColorDialog();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.colorDialogBandwidthColor = new System.Windows.Forms.ColorDialog();
			this.groupBoxEmail = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBoxThreshold = new System.Windows.Forms.CheckBox();
			this.checkBoxUnreachable = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBoxGraph = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.comboBoxDateFormat = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.radioButtonVRangeFixed = new System.Windows.Forms.RadioButton();
			this.radioButtonVRangeDynamic = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.radioButtonVBRangeFixed = new System.Windows.Forms.RadioButton();
			this.radioButtonVBRangeDynamic = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAverage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPingTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVBRange)).BeginInit();
			this.groupBoxEmail.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBoxGraph.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(7, 14);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(133, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Averaging window size";
			this.toolTipConfig.SetToolTip(this.label1, "Number of events to use in calculating averages");
			// 
			// numericUpDownAverage
			// 
			this.helpProviderConfig.SetHelpString(this.numericUpDownAverage, "This value can be changed to alter how PingGraph calculates averages by increasi" +
                    "ng or decreasing the number of entries used in those calculations.");
			this.numericUpDownAverage.Location = new System.Drawing.Point(147, 14);
			this.numericUpDownAverage.Minimum = new System.Decimal(new int[] {
																				 1,
																				 0,
																				 0,
																				 0});
			this.numericUpDownAverage.Name = "numericUpDownAverage";
			this.helpProviderConfig.SetShowHelp(this.numericUpDownAverage, true);
			this.numericUpDownAverage.Size = new System.Drawing.Size(73, 20);
			this.numericUpDownAverage.TabIndex = 1;
			this.toolTipConfig.SetToolTip(this.numericUpDownAverage, "Number of events to use in calculating averages");
			this.numericUpDownAverage.Value = new System.Decimal(new int[] {
																			   20,
																			   0,
																			   0,
																			   0});
			// 
            // numericUpDownPingTime
            // 
            this.helpProviderConfig.SetHelpString(this.numericUpDownPingTime, "This value can be changed to alter how PingGraph calculates averages by increasi" +
                    "ng or decreasing the number of entries used in those calculations.");
            this.numericUpDownPingTime.Increment = new System.Decimal(new int[] {
                                                                                100,
                                                                                0,
                                                                                0,
                                                                                0});
            this.numericUpDownPingTime.Location = new System.Drawing.Point(147, 32);
            this.numericUpDownPingTime.Maximum = new System.Decimal(new int[] {
                                                                                  15000,
                                                                                  0,
                                                                                  0,
                                                                                  0});
            this.numericUpDownPingTime.Minimum = new System.Decimal(new int[] {
                                                                                  1000,
                                                                                  0,
                                                                                  0,
                                                                                  0});
            this.numericUpDownPingTime.Name = "numericUpDownPingTime";
            this.helpProviderConfig.SetShowHelp(this.numericUpDownPingTime, true);
            this.numericUpDownPingTime.Size = new System.Drawing.Size(73, 20);
            this.numericUpDownPingTime.TabIndex = 12;
            this.toolTipConfig.SetToolTip(this.numericUpDownPingTime, "Number of events to use in calculating averages");
            this.numericUpDownPingTime.Value = new decimal(new int[] {
                                                                         5000,
                                                                         0,
                                                                         0,
                                                                         0});
            // 
            // checkBoxVerifyExit
            // 
            this.checkBoxVerifyExit.Location = new System.Drawing.Point(8, 80);
            this.checkBoxVerifyExit.Name = "checkBoxVerifyExit";
            this.checkBoxVerifyExit.Size = new System.Drawing.Size(208, 24);
            this.checkBoxVerifyExit.TabIndex = 15;
            this.checkBoxVerifyExit.Text = "Verify before exiting application";
            this.toolTipConfig.SetToolTip(this.checkBoxVerifyExit, "When checked, the application will ask if you mean to exit when it is shut down." +
                    "");
            // 
            // numericUpDownVRange
            // 
            this.helpProviderConfig.SetHelpString(this.numericUpDownVRange, "This value can be changed to alter how PingGraph calculates averages by increasi" +
                    "ng or decreasing the number of entries used in those calculations.");
            this.numericUpDownVRange.Increment = new System.Decimal(new int[] {
                                                                                  10,
                                                                                  0,
                                                                                  0,
                                                                                  0});
            this.numericUpDownVRange.Location = new System.Drawing.Point(134, 39);
            this.numericUpDownVRange.Maximum = new System.Decimal(new int[] {
                                                                                  10000,
                                                                                  0,
                                                                                  0,
                                                                                  0});
            this.numericUpDownVRange.Minimum = new System.Decimal(new int[] {
                                                                                  10,
                                                                                  0,
                                                                                  0,
                                                                                  0});
            this.numericUpDownVRange.Name = "numericUpDownVRange";
            this.helpProviderConfig.SetShowHelp(this.numericUpDownVRange, true);
            this.numericUpDownVRange.Size = new System.Drawing.Size(73, 20);
            this.numericUpDownVRange.TabIndex = 13;
            this.toolTipConfig.SetToolTip(this.numericUpDownVRange, "Number of events to use in calculating averages");
            this.numericUpDownVRange.Value = new decimal(new int[] {
                                                                       100,
                                                                       0,
                                                                       0,
                                                                       0});
            // 
            // numericUpDownVBRange
            // 
            this.helpProviderConfig.SetHelpString(this.numericUpDownVBRange, "This value can be changed to alter how PingGraph calculates averages by increasi" +
                    "ng or decreasing the number of entries used in those calculations.");
            this.numericUpDownVBRange.Increment = new System.Decimal(new int[] {
                                                                                  10,
                                                                                  0,
                                                                                  0,
                                                                                  0});
            this.numericUpDownVBRange.Location = new System.Drawing.Point(134, 39);
            this.numericUpDownVBRange.Maximum = new System.Decimal(new int[] {
                                                                                  10000,
                                                                                  0,
                                                                                  0,
                                                                                  0});
            this.numericUpDownVBRange.Minimum = new System.Decimal(new int[] {
                                                                                  10,
                                                                                  0,
                                                                                  0,
                                                                                  0});
            this.numericUpDownVBRange.Name = "numericUpDownVBRange";
            this.helpProviderConfig.SetShowHelp(this.numericUpDownVBRange, true);
            this.numericUpDownVBRange.Size = new System.Drawing.Size(73, 20);
            this.numericUpDownVBRange.TabIndex = 13;
            this.toolTipConfig.SetToolTip(this.numericUpDownVBRange, "Number of events to use in calculating averages");
            this.numericUpDownVBRange.Value = new decimal(new int[] {
                                                                        100,
                                                                        0,
                                                                        0,
                                                                        0});
            // 
			// buttonOkay
			// 
			this.buttonOkay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonOkay.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOkay.Location = new System.Drawing.Point(7, 291);
			this.buttonOkay.Name = "buttonOkay";
			this.buttonOkay.Size = new System.Drawing.Size(66, 21);
			this.buttonOkay.TabIndex = 2;
			this.buttonOkay.Text = "Okay";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(401, 291);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(67, 21);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonPingColor
			// 
			this.helpProviderConfig.SetHelpString(this.buttonPingColor, "This color is used in the graphs to show ping times.");
			this.buttonPingColor.Location = new System.Drawing.Point(113, 14);
			this.buttonPingColor.Name = "buttonPingColor";
			this.helpProviderConfig.SetShowHelp(this.buttonPingColor, true);
			this.buttonPingColor.Size = new System.Drawing.Size(94, 21);
			this.buttonPingColor.TabIndex = 4;
			this.buttonPingColor.Click += new System.EventHandler(this.buttonPingColor_Click);
			// 
			// buttonBandwidthColor
			// 
			this.helpProviderConfig.SetHelpString(this.buttonBandwidthColor, "This color is used in the graphs to show bandwidth values.");
			this.buttonBandwidthColor.Location = new System.Drawing.Point(113, 35);
			this.buttonBandwidthColor.Name = "buttonBandwidthColor";
			this.helpProviderConfig.SetShowHelp(this.buttonBandwidthColor, true);
			this.buttonBandwidthColor.Size = new System.Drawing.Size(94, 20);
			this.buttonBandwidthColor.TabIndex = 5;
			this.buttonBandwidthColor.Click += new System.EventHandler(this.buttonBandwidthColor_Click);
			// 
			// buttonReset
			// 
			this.helpProviderConfig.SetHelpString(this.buttonReset, "Click here to reset the graph colors to their default values.");
			this.buttonReset.Location = new System.Drawing.Point(113, 62);
			this.buttonReset.Name = "buttonReset";
			this.helpProviderConfig.SetShowHelp(this.buttonReset, true);
			this.buttonReset.Size = new System.Drawing.Size(94, 21);
			this.buttonReset.TabIndex = 8;
			this.buttonReset.Text = "Reset Colors";
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// textBoxServer
			// 
			this.helpProviderConfig.SetHelpString(this.textBoxServer, "This field must be contain a valid SMTP server for notifications to work. Message" +
                    "s will be delivered directly to the specified SMTP server.");
			this.textBoxServer.Location = new System.Drawing.Point(80, 14);
			this.textBoxServer.Name = "textBoxServer";
			this.helpProviderConfig.SetShowHelp(this.textBoxServer, true);
			this.textBoxServer.Size = new System.Drawing.Size(152, 20);
			this.textBoxServer.TabIndex = 4;
			// 
			// textBoxTo
			// 
			this.helpProviderConfig.SetHelpString(this.textBoxTo, "Enter the full email address of the person to be notified when monitored hosts be" +
                    "come unreachable.");
			this.textBoxTo.Location = new System.Drawing.Point(80, 35);
			this.textBoxTo.Name = "textBoxTo";
			this.helpProviderConfig.SetShowHelp(this.textBoxTo, true);
			this.textBoxTo.Size = new System.Drawing.Size(152, 20);
			this.textBoxTo.TabIndex = 5;
			// 
			// textBoxFrom
			// 
			this.helpProviderConfig.SetHelpString(this.textBoxFrom, "Specify an email address indicating who you want the alert message to appear to b" +
                    "e from. It must contain an \'@\' followed by a domain name like a regular email ad" +
                    "dress.");
			this.textBoxFrom.Location = new System.Drawing.Point(80, 55);
			this.textBoxFrom.Name = "textBoxFrom";
			this.helpProviderConfig.SetShowHelp(this.textBoxFrom, true);
			this.textBoxFrom.Size = new System.Drawing.Size(152, 20);
			this.textBoxFrom.TabIndex = 6;
			// 
			// textBoxSubject
			// 
			this.helpProviderConfig.SetHelpString(this.textBoxSubject, "Specify the subject to be attached to the email alert messages. This may aid in a" +
                    "utomatically processing incoming email by watching for this subject in your emai" +
                    "l application.");
			this.textBoxSubject.Location = new System.Drawing.Point(80, 76);
			this.textBoxSubject.Name = "textBoxSubject";
			this.helpProviderConfig.SetShowHelp(this.textBoxSubject, true);
			this.textBoxSubject.Size = new System.Drawing.Size(152, 20);
			this.textBoxSubject.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(7, 14);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(83, 20);
			this.label2.TabIndex = 6;
			this.label2.Text = "Ping Color";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(7, 35);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(93, 20);
			this.label3.TabIndex = 7;
			this.label3.Text = "Bandwidth Color";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxEmail
			// 
			this.groupBoxEmail.Controls.Add(this.groupBox1);
			this.groupBoxEmail.Controls.Add(this.textBoxSubject);
			this.groupBoxEmail.Controls.Add(this.textBoxFrom);
			this.groupBoxEmail.Controls.Add(this.textBoxTo);
			this.groupBoxEmail.Controls.Add(this.textBoxServer);
			this.groupBoxEmail.Controls.Add(this.label7);
			this.groupBoxEmail.Controls.Add(this.label6);
			this.groupBoxEmail.Controls.Add(this.label5);
			this.groupBoxEmail.Controls.Add(this.label4);
			this.groupBoxEmail.Location = new System.Drawing.Point(224, 8);
			this.groupBoxEmail.Name = "groupBoxEmail";
			this.groupBoxEmail.Size = new System.Drawing.Size(240, 192);
			this.groupBoxEmail.TabIndex = 9;
			this.groupBoxEmail.TabStop = false;
			this.groupBoxEmail.Text = "E-mail Alerts";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBoxThreshold);
			this.groupBox1.Controls.Add(this.checkBoxUnreachable);
			this.groupBox1.Location = new System.Drawing.Point(7, 112);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(225, 63);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Notify When";
			// 
			// checkBoxThreshold
			// 
			this.checkBoxThreshold.Location = new System.Drawing.Point(7, 14);
			this.checkBoxThreshold.Name = "checkBoxThreshold";
			this.checkBoxThreshold.Size = new System.Drawing.Size(186, 21);
			this.checkBoxThreshold.TabIndex = 8;
			this.checkBoxThreshold.Text = "Threshold ping time exceeded";
			// 
			// checkBoxUnreachable
			// 
			this.checkBoxUnreachable.Location = new System.Drawing.Point(7, 35);
			this.checkBoxUnreachable.Name = "checkBoxUnreachable";
			this.checkBoxUnreachable.Size = new System.Drawing.Size(180, 20);
			this.checkBoxUnreachable.TabIndex = 9;
			this.checkBoxUnreachable.Text = "System Unreachable";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(7, 76);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(73, 20);
			this.label7.TabIndex = 3;
			this.label7.Text = "Subject:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(7, 55);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(73, 20);
			this.label6.TabIndex = 2;
			this.label6.Text = "From:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(7, 35);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(73, 20);
			this.label5.TabIndex = 1;
			this.label5.Text = "To:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(7, 14);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(73, 20);
			this.label4.TabIndex = 0;
			this.label4.Text = "SMTP server";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxGraph
			// 
			this.groupBoxGraph.Controls.Add(this.label2);
			this.groupBoxGraph.Controls.Add(this.buttonPingColor);
			this.groupBoxGraph.Controls.Add(this.label3);
			this.groupBoxGraph.Controls.Add(this.buttonBandwidthColor);
			this.groupBoxGraph.Controls.Add(this.buttonReset);
			this.groupBoxGraph.Location = new System.Drawing.Point(7, 104);
			this.groupBoxGraph.Name = "groupBoxGraph";
			this.groupBoxGraph.Size = new System.Drawing.Size(213, 96);
			this.groupBoxGraph.TabIndex = 10;
			this.groupBoxGraph.TabStop = false;
			this.groupBoxGraph.Text = "Graph Colors";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(7, 32);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(133, 20);
			this.label8.TabIndex = 11;
			this.label8.Text = "Maximum Ping (millisec)";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(7, 56);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(105, 20);
			this.label9.TabIndex = 13;
			this.label9.Text = "Logfile Date Format";
			// 
			// comboBoxDateFormat
			// 
			this.comboBoxDateFormat.Items.AddRange(new object[] {
																	"Numeric",
																	"Date/Time"});
			this.comboBoxDateFormat.Location = new System.Drawing.Point(124, 56);
			this.comboBoxDateFormat.Name = "comboBoxDateFormat";
			this.comboBoxDateFormat.Size = new System.Drawing.Size(96, 21);
			this.comboBoxDateFormat.TabIndex = 14;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.numericUpDownVRange);
			this.groupBox2.Controls.Add(this.radioButtonVRangeFixed);
			this.groupBox2.Controls.Add(this.radioButtonVRangeDynamic);
			this.groupBox2.Location = new System.Drawing.Point(7, 206);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(213, 67);
			this.groupBox2.TabIndex = 16;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Graph Vertical Ping Range";
			// 
			// radioButtonVRangeFixed
			// 
			this.radioButtonVRangeFixed.AutoSize = true;
			this.radioButtonVRangeFixed.Location = new System.Drawing.Point(10, 42);
			this.radioButtonVRangeFixed.Name = "radioButtonVRangeFixed";
			this.radioButtonVRangeFixed.Size = new System.Drawing.Size(92, 17);
			this.radioButtonVRangeFixed.TabIndex = 1;
			this.radioButtonVRangeFixed.TabStop = true;
			this.radioButtonVRangeFixed.Text = "Fixed (millisec)";
			this.radioButtonVRangeFixed.UseVisualStyleBackColor = true;
			// 
			// radioButtonVRangeDynamic
			// 
			this.radioButtonVRangeDynamic.AutoSize = true;
			this.radioButtonVRangeDynamic.Location = new System.Drawing.Point(10, 19);
			this.radioButtonVRangeDynamic.Name = "radioButtonVRangeDynamic";
			this.radioButtonVRangeDynamic.Size = new System.Drawing.Size(66, 17);
			this.radioButtonVRangeDynamic.TabIndex = 0;
			this.radioButtonVRangeDynamic.TabStop = true;
			this.radioButtonVRangeDynamic.Text = "Dynamic";
			this.radioButtonVRangeDynamic.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.numericUpDownVBRange);
			this.groupBox3.Controls.Add(this.radioButtonVBRangeFixed);
			this.groupBox3.Controls.Add(this.radioButtonVBRangeDynamic);
			this.groupBox3.Location = new System.Drawing.Point(224, 206);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(240, 67);
			this.groupBox3.TabIndex = 17;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Graph Vertical Bandwidth Range";
			// 
			// radioButtonVBRangeFixed
			// 
			this.radioButtonVBRangeFixed.AutoSize = true;
			this.radioButtonVBRangeFixed.Location = new System.Drawing.Point(10, 42);
			this.radioButtonVBRangeFixed.Name = "radioButtonVBRangeFixed";
			this.radioButtonVBRangeFixed.Size = new System.Drawing.Size(109, 17);
			this.radioButtonVBRangeFixed.TabIndex = 1;
			this.radioButtonVBRangeFixed.TabStop = true;
			this.radioButtonVBRangeFixed.Text = "Fixed (KByte/sec)";
			this.radioButtonVBRangeFixed.UseVisualStyleBackColor = true;
			// 
			// radioButtonVBRangeDynamic
			// 
			this.radioButtonVBRangeDynamic.AutoSize = true;
			this.radioButtonVBRangeDynamic.Location = new System.Drawing.Point(10, 19);
			this.radioButtonVBRangeDynamic.Name = "radioButtonVBRangeDynamic";
			this.radioButtonVBRangeDynamic.Size = new System.Drawing.Size(66, 17);
			this.radioButtonVBRangeDynamic.TabIndex = 0;
			this.radioButtonVBRangeDynamic.TabStop = true;
			this.radioButtonVBRangeDynamic.Text = "Dynamic";
			this.radioButtonVBRangeDynamic.UseVisualStyleBackColor = true;
			// 
			// FormConfig
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(474, 320);
			this.ControlBox = false;
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.checkBoxVerifyExit);
			this.Controls.Add(this.comboBoxDateFormat);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.numericUpDownPingTime);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.groupBoxGraph);
			this.Controls.Add(this.groupBoxEmail);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOkay);
			this.Controls.Add(this.numericUpDownAverage);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormConfig";
			this.Text = "Configuration";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAverage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPingTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVBRange)).EndInit();
			this.groupBoxEmail.ResumeLayout(false);
			this.groupBoxEmail.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBoxGraph.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// On cancel, the dialog's color is put back to the stored DataStore value. So after Reset
		/// has set blue, cancelling the picker shows the saved color again, not blue.
		/// </summary>
		private void buttonPingColor_Click(object sender, System.EventArgs e)
		{
			if( colorDialogPingColor.ShowDialog() != DialogResult.OK )
			{
				//
				// Leave the previous setting as it was
				//
				colorDialogPingColor.Color = DataStore.colorPing;
			}
			
			buttonPingColor.BackColor = colorDialogPingColor.Color;
		}

		/// <summary>
		/// Same flow as the ping color button, using the bandwidth dialog and
		/// DataStore.colorBandwidth.
		/// </summary>
		private void buttonBandwidthColor_Click(object sender, System.EventArgs e)
		{
			if( colorDialogBandwidthColor.ShowDialog() != DialogResult.OK )
			{
				//
				// Leave the previous setting as it was
				//
				colorDialogBandwidthColor.Color = DataStore.colorBandwidth;
			}
			
			buttonBandwidthColor.BackColor = colorDialogBandwidthColor.Color;
		}

		/// <summary>
		/// Sets ping to blue and bandwidth to green in both the dialogs and the buttons. DataStore
		/// is not touched here.
		/// </summary>
		private void buttonReset_Click(object sender, System.EventArgs e)
		{
			colorDialogPingColor.Color = Color.Blue;
			colorDialogBandwidthColor.Color = Color.Green;
			buttonPingColor.BackColor = colorDialogPingColor.Color;
			buttonBandwidthColor.BackColor = colorDialogBandwidthColor.Color;
		}
	}
}
