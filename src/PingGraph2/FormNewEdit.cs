/*
 * Dialog for editing one monitored host's settings: host name, display alias, test frequency,
 * warning threshold, history trim limits and two ping values. Callers load the form through its
 * properties, show it, and read the same properties back, with the Okay and Cancel buttons setting
 * the dialog result. The frequency slider stores an index from 0 to 9 that Frequency maps to and
 * from a TimeSpan, and UpdateFrequencyDescription keeps the label beside the slider in step. Event
 * handlers keep the history minimum no larger than the maximum, and copy each host name edit into
 * the alias.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PingGraph2
{
	public class FormNewEdit : Form
	{
		private Label label1;
		private TextBox textBoxHostname;
		private Label label2;
		private TrackBar trackBarFrequency;
		private Label labelFrequencyDescription;
		private Button buttonOkay;
		private Button buttonCancel;
		private Label label3;
		private Label label4;
		private NumericUpDown numericUpDownWarning;
		private ToolTip toolTipNewEdit;
		private Label label5;
		private Label label6;
		private NumericUpDown numericUpDownMin;
		private Label label7;
		private NumericUpDown numericUpDownMax;
		private Label label8;
		private HelpProvider helpProviderNewEdit;
		private Label label9;
		private TextBox textBoxAlias;
		private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
		private NumericUpDown numericUpDownPingSize;
        private NumericUpDown numericUpDownPingMax;
		/// <summary>
		/// Owns the tooltip created with it in InitializeComponent, and Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Backed by a NumericUpDown limited to 10 through 19999, so setting a value outside that
		/// range throws. The min handler also pulls any value above the current HistoryMax down to
		/// it, so raise HistoryMax first: with max at 3000, setting 5000 leaves 3000.
		/// </summary>
		public int HistoryMin
		{
			get
			{
				return (int) this.numericUpDownMin.Value;
			}
			set
			{
				this.numericUpDownMin.Value = value;
			}
		}
	
		/// <summary>
		/// Limited to 10 through 20000. A value below the current HistoryMin is raised to it by the
		/// max handler, so lower HistoryMin first.
		/// </summary>
		public int HistoryMax
		{
			get
			{
				return (int) this.numericUpDownMax.Value;
			}
			set
			{
				this.numericUpDownMax.Value = value;
			}
		}

		/// <summary>
		/// Limited to 8 through 256 in steps of 8, default 16, and out-of-range values throw.
		/// </summary>
		public int PingSize
		{
			get
			{
				return (int) this.numericUpDownPingSize.Value;
			}
			set
			{
				this.numericUpDownPingSize.Value = value;
			}
		}

        /// <summary>
        /// Limited to 512 through 2048 in steps of 8, default 768.
        /// </summary>
        public int PingMax
        {
            get
            {
                return (int)this.numericUpDownPingMax.Value;
            }
            set
            {
                this.numericUpDownPingMax.Value = value;
            }
        }

		/// <summary>
		/// Limited to 0 through 5000 in steps of 10, default 300.
		/// </summary>
		public int Warning
		{
			get
			{
				return (int) this.numericUpDownWarning.Value;
			}
			set
			{
				this.numericUpDownWarning.Value = value;	
			}
		}

		/// <summary>
		/// Setting this also overwrites Alias through the TextChanged handler, so assign Alias
		/// afterwards to keep a custom alias.
		/// </summary>
		public string Hostname
		{
			get
			{
				return this.textBoxHostname.Text;
			}
			set
			{
				this.textBoxHostname.Text = value;
			}
		}

		public string Alias
		{
			get
			{
				return this.textBoxAlias.Text;
			}
			set
			{
				this.textBoxAlias.Text = value;
			}
		}

		/// <summary>
		/// Raw slider index from 0 to 9. Setting it refreshes the description label, and values
		/// outside that range throw.
		/// </summary>
		public int FrequencyInt
		{
			get
			{
				return this.trackBarFrequency.Value;
			}
			set
			{
				this.trackBarFrequency.Value = value;	
				this.UpdateFrequencyDescription();
			}
		}

		/// <summary>
		/// The setter picks the first slot whose interval is at least the value, so in-between
		/// values round up. For example, 45 seconds has TotalSeconds 45, above 30, and TotalMinutes
		/// 0.75, at most 1, so it gives index 2 (1 minute). Anything over 12 hours lands on index
		/// 9, and zero or negative spans land on index 0.
		/// </summary>
		public TimeSpan Frequency
		{
			get
			{
				switch( this.trackBarFrequency.Value )
				{
					case 0:
						return TimeSpan.FromSeconds( 5 );
					case 1:
						return TimeSpan.FromSeconds( 30 );
					case 2:
						return TimeSpan.FromMinutes( 1 );
					case 3:
						return TimeSpan.FromMinutes( 5 );
					case 4:
						return TimeSpan.FromMinutes( 10 );
					case 5:
						return TimeSpan.FromMinutes( 30 );
					case 6:
						return TimeSpan.FromHours( 1 );
					case 7:
						return TimeSpan.FromHours( 3 );
					case 8:
						return TimeSpan.FromHours( 12 );
					case 9:
						return TimeSpan.FromDays( 1 );
					default:
						return TimeSpan.FromSeconds( 10 );	// error condition, user shouldn't be here
				}
			}
			set
			{
				if( value.TotalSeconds <= 5 )
				{
					this.trackBarFrequency.Value = 0;
				}
				else if( value.TotalSeconds <= 30 )
				{
					this.trackBarFrequency.Value = 1;	
				}
				else if( value.TotalMinutes <= 1 )
				{
					this.trackBarFrequency.Value = 2;	
				}
				else if( value.TotalMinutes <= 5 )
				{
					this.trackBarFrequency.Value = 3;
				}
				else if( value.TotalMinutes <= 10 )
				{
					this.trackBarFrequency.Value = 4;
				}
				else if( value.TotalMinutes <= 30 )
				{
					this.trackBarFrequency.Value = 5;
				}
				else if( value.TotalHours <= 1 )
				{
					this.trackBarFrequency.Value = 6;	
				}
				else if( value.TotalHours <= 3 )
				{
					this.trackBarFrequency.Value = 7;	
				}
				else if( value.TotalHours <= 12 )
				{
					this.trackBarFrequency.Value = 8;
				}
				else
				{
					this.trackBarFrequency.Value = 9;
				}

				// Assigning Value in code does not raise the Scroll event, so the label has to be
				// refreshed here.
				this.UpdateFrequencyDescription();
			}
		}

		public FormNewEdit()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PingGraph2.FormNewEdit));
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxHostname = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.trackBarFrequency = new System.Windows.Forms.TrackBar();
            this.labelFrequencyDescription = new System.Windows.Forms.Label();
            this.buttonOkay = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDownWarning = new System.Windows.Forms.NumericUpDown();
            this.toolTipNewEdit = new System.Windows.Forms.ToolTip(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.numericUpDownMin = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.numericUpDownMax = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxAlias = new System.Windows.Forms.TextBox();
            this.numericUpDownPingSize = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPingMax = new System.Windows.Forms.NumericUpDown();
            this.helpProviderNewEdit = new System.Windows.Forms.HelpProvider();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFrequency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPingSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPingMax)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(7, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 21);
            this.label1.TabIndex = 7;
            this.label1.Text = "Host Name";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTipNewEdit.SetToolTip(this.label1, "Change the name of the computer to test");
            // 
            // textBoxHostname
            // 
            this.helpProviderNewEdit.SetHelpString(this.textBoxHostname, "A fully qualified host name (www.somehostname.com) or an IP address (192.168.1.2)" +
                    " goes in this location, specifying the computer to which you want to test conn" +
                    "ectivity.");
            this.textBoxHostname.Location = new System.Drawing.Point(104, 7);
            this.textBoxHostname.Name = "textBoxHostname";
            this.helpProviderNewEdit.SetShowHelp(this.textBoxHostname, true);
            this.textBoxHostname.Size = new System.Drawing.Size(180, 20);
            this.textBoxHostname.TabIndex = 0;
            this.textBoxHostname.Text = "localhost";
            this.toolTipNewEdit.SetToolTip(this.textBoxHostname, "Change the name of the computer to test");
            this.textBoxHostname.TextChanged += new System.EventHandler(this.textBoxHostname_TextChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(7, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 20);
            this.label2.TabIndex = 8;
            this.label2.Text = "Frequency";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // trackBarFrequency
            // 
            this.helpProviderNewEdit.SetHelpString(this.trackBarFrequency, "You can use this slider to specify how frequently to test the specified host for " +
                    "connectivity. It is recommened that you make this value as large as you can, while" +
                    " still getting the information you need.");
            this.trackBarFrequency.LargeChange = 1;
            this.trackBarFrequency.Location = new System.Drawing.Point(100, 72);
            this.trackBarFrequency.Maximum = 9;
            this.trackBarFrequency.Name = "trackBarFrequency";
            this.helpProviderNewEdit.SetShowHelp(this.trackBarFrequency, true);
            this.trackBarFrequency.Size = new System.Drawing.Size(180, 45);
            this.trackBarFrequency.TabIndex = 2;
            this.toolTipNewEdit.SetToolTip(this.trackBarFrequency, "Change how often the host is tested");
            this.trackBarFrequency.Scroll += new System.EventHandler(this.trackBarFrequency_Scroll);
            // 
            // labelFrequencyDescription
            // 
            this.labelFrequencyDescription.Location = new System.Drawing.Point(7, 104);
            this.labelFrequencyDescription.Name = "labelFrequencyDescription";
            this.labelFrequencyDescription.Size = new System.Drawing.Size(86, 20);
            this.labelFrequencyDescription.TabIndex = 9;
            this.labelFrequencyDescription.Text = "-description-";
            this.labelFrequencyDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonOkay
            // 
            this.buttonOkay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOkay.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.helpProviderNewEdit.SetHelpString(this.buttonOkay, "Confirm your entries and changes with this button, keeping whatever data you have" +
                    " entered.");
            this.buttonOkay.Location = new System.Drawing.Point(7, 275);
            this.buttonOkay.Name = "buttonOkay";
            this.helpProviderNewEdit.SetShowHelp(this.buttonOkay, true);
            this.buttonOkay.Size = new System.Drawing.Size(62, 20);
            this.buttonOkay.TabIndex = 6;
            this.buttonOkay.Text = "Okay";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.helpProviderNewEdit.SetHelpString(this.buttonCancel, "Cancel your changes with this button, throwing away whatever modifications you ma" +
                    "de.");
            this.buttonCancel.Location = new System.Drawing.Point(222, 275);
            this.buttonCancel.Name = "buttonCancel";
            this.helpProviderNewEdit.SetShowHelp(this.buttonCancel, true);
            this.buttonCancel.Size = new System.Drawing.Size(62, 20);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(7, 136);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 20);
            this.label3.TabIndex = 10;
            this.label3.Text = "Warning Threshold";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTipNewEdit.SetToolTip(this.label3, "Change the value you don\'t want to exceed");
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(187, 136);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 20);
            this.label4.TabIndex = 11;
            this.label4.Text = "Milliseconds";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTipNewEdit.SetToolTip(this.label4, "Change the value you don\'t want to exceed");
            // 
            // numericUpDownWarning
            // 
            this.helpProviderNewEdit.SetHelpString(this.numericUpDownWarning, "A warning line is drawn on the graph for this host, showing when you exceed your" +
                    " desired threshold.");
            this.numericUpDownWarning.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownWarning.Location = new System.Drawing.Point(113, 136);
            this.numericUpDownWarning.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.numericUpDownWarning.Name = "numericUpDownWarning";
            this.helpProviderNewEdit.SetShowHelp(this.numericUpDownWarning, true);
            this.numericUpDownWarning.Size = new System.Drawing.Size(74, 20);
            this.numericUpDownWarning.TabIndex = 3;
            this.toolTipNewEdit.SetToolTip(this.numericUpDownWarning, "Change the value you don\'t want to exceed");
            this.numericUpDownWarning.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(7, 168);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(93, 20);
            this.label5.TabIndex = 12;
            this.label5.Text = "History Size Min";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTipNewEdit.SetToolTip(this.label5, "Specify the minimum data to save for this host");
            // 
            // numericUpDownMin
            // 
            this.helpProviderNewEdit.SetHelpString(this.numericUpDownMin, "When the list of saved ping data is trimmed, it will be trimmed to this many entr" +
                    "ies.");
            this.numericUpDownMin.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMin.Location = new System.Drawing.Point(113, 168);
            this.numericUpDownMin.Maximum = new decimal(new int[] {
            19999,
            0,
            0,
            0});
            this.numericUpDownMin.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMin.Name = "numericUpDownMin";
            this.helpProviderNewEdit.SetShowHelp(this.numericUpDownMin, true);
            this.numericUpDownMin.Size = new System.Drawing.Size(74, 20);
            this.numericUpDownMin.TabIndex = 4;
            this.toolTipNewEdit.SetToolTip(this.numericUpDownMin, "Specify the minimum data to save for this host");
            this.numericUpDownMin.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.numericUpDownMin.ValueChanged += new System.EventHandler(this.numericUpDownMin_ValueChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(187, 168);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(83, 20);
            this.label6.TabIndex = 13;
            this.label6.Text = "Entries";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTipNewEdit.SetToolTip(this.label6, "Specify the minimum data to save for this host");
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(7, 192);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(93, 19);
            this.label7.TabIndex = 14;
            this.label7.Text = "History Size Max";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTipNewEdit.SetToolTip(this.label7, "Specify the maximum data to save for this host");
            // 
            // numericUpDownMax
            // 
            this.helpProviderNewEdit.SetHelpString(this.numericUpDownMax, "When the list of ping entries for this host reaches this size, it will be trimmed" +
                    ".");
            this.numericUpDownMax.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMax.Location = new System.Drawing.Point(113, 192);
            this.numericUpDownMax.Maximum = new decimal(new int[] {
            20000,
            0,
            0,
            0});
            this.numericUpDownMax.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMax.Name = "numericUpDownMax";
            this.helpProviderNewEdit.SetShowHelp(this.numericUpDownMax, true);
            this.numericUpDownMax.Size = new System.Drawing.Size(74, 20);
            this.numericUpDownMax.TabIndex = 5;
            this.toolTipNewEdit.SetToolTip(this.numericUpDownMax, "Specify the maximum data to save for this host");
            this.numericUpDownMax.Value = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            this.numericUpDownMax.ValueChanged += new System.EventHandler(this.numericUpDownMax_ValueChanged);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(187, 192);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(83, 19);
            this.label8.TabIndex = 15;
            this.label8.Text = "Entries";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTipNewEdit.SetToolTip(this.label8, "Specify the maximum data to save for this host");
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(7, 40);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(83, 21);
            this.label9.TabIndex = 16;
            this.label9.Text = "Show Name As";
            this.toolTipNewEdit.SetToolTip(this.label9, "Change the name that is displayed in the graphs");
            // 
            // textBoxAlias
            // 
            this.helpProviderNewEdit.SetHelpString(this.textBoxAlias, "A fully qualified host name (www.somehostname.com) or an IP address (192.168.1.2)" +
                    " goes in this location, specifying the computer to which you want to test conn" +
                    "ectivity.");
            this.textBoxAlias.Location = new System.Drawing.Point(104, 40);
            this.textBoxAlias.Name = "textBoxAlias";
            this.helpProviderNewEdit.SetShowHelp(this.textBoxAlias, true);
            this.textBoxAlias.Size = new System.Drawing.Size(180, 20);
            this.textBoxAlias.TabIndex = 1;
            this.textBoxAlias.Text = "localhost";
            this.toolTipNewEdit.SetToolTip(this.textBoxAlias, "Change the name that is displayed in the graphs");
            // 
            // numericUpDownPingSize
            // 
            this.helpProviderNewEdit.SetHelpString(this.numericUpDownPingSize, "This many bytes of data will be sent with each ping.");
            this.numericUpDownPingSize.Increment = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.numericUpDownPingSize.Location = new System.Drawing.Point(112, 224);
            this.numericUpDownPingSize.Maximum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.numericUpDownPingSize.Minimum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.numericUpDownPingSize.Name = "numericUpDownPingSize";
            this.helpProviderNewEdit.SetShowHelp(this.numericUpDownPingSize, true);
            this.numericUpDownPingSize.Size = new System.Drawing.Size(74, 20);
            this.numericUpDownPingSize.TabIndex = 18;
            this.toolTipNewEdit.SetToolTip(this.numericUpDownPingSize, "Specify the number of bytes to send with each ping.");
            this.numericUpDownPingSize.Value = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.numericUpDownPingSize.ValueChanged += new System.EventHandler(this.numericUpDownPingSize_ValueChanged);
            // 
            // numericUpDownPingMax
            // 
            this.helpProviderNewEdit.SetHelpString(this.numericUpDownPingMax, "This many bytes of data will be sent with each ping.");
            this.numericUpDownPingMax.Increment = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.numericUpDownPingMax.Location = new System.Drawing.Point(112, 248);
            this.numericUpDownPingMax.Maximum = new decimal(new int[] {
            2048,
            0,
            0,
            0});
            this.numericUpDownPingMax.Minimum = new decimal(new int[] {
            512,
            0,
            0,
            0});
            this.numericUpDownPingMax.Name = "numericUpDownPingMax";
            this.helpProviderNewEdit.SetShowHelp(this.numericUpDownPingMax, true);
            this.numericUpDownPingMax.Size = new System.Drawing.Size(74, 20);
            this.numericUpDownPingMax.TabIndex = 21;
            this.toolTipNewEdit.SetToolTip(this.numericUpDownPingMax, "Specify the number of bytes to send with each ping.");
            this.numericUpDownPingMax.Value = new decimal(new int[] {
            768,
            0,
            0,
            0});
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(8, 226);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(93, 19);
            this.label10.TabIndex = 17;
            this.label10.Text = "Ping Min Size";
            this.label10.Click += new System.EventHandler(this.label10_Click);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(192, 226);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(80, 16);
            this.label11.TabIndex = 19;
            this.label11.Text = "Bytes";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(192, 248);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(80, 16);
            this.label12.TabIndex = 22;
            this.label12.Text = "Bytes";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(8, 248);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(93, 19);
            this.label13.TabIndex = 20;
            this.label13.Text = "Ping Max Size";
            // 
            // FormNewEdit
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(288, 304);
            this.ControlBox = false;
            this.Controls.Add(this.label12);
            this.Controls.Add(this.numericUpDownPingMax);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.numericUpDownPingSize);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.textBoxAlias);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.numericUpDownMax);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.numericUpDownMin);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numericUpDownWarning);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOkay);
            this.Controls.Add(this.labelFrequencyDescription);
            this.Controls.Add(this.trackBarFrequency);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxHostname);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormNewEdit";
            this.Text = "Show Name As";
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFrequency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPingSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPingMax)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private void trackBarFrequency_Scroll(object sender, System.EventArgs e)
		{
			this.UpdateFrequencyDescription();
		}

		/// <summary>
		/// The label texts match the intervals the Frequency getter returns, so change both
		/// together. Until this first runs, the label shows its designer placeholder text.
		/// </summary>
		private void UpdateFrequencyDescription()
		{
			switch( this.trackBarFrequency.Value )
			{
				case 0:
					this.labelFrequencyDescription.Text = "5 seconds";
					break;
				case 1:
					this.labelFrequencyDescription.Text = "30 seconds";
					break;
				case 2:
					this.labelFrequencyDescription.Text = "1 minute";
					break;
				case 3:
					this.labelFrequencyDescription.Text = "5 minutes";
					break;
				case 4:
					this.labelFrequencyDescription.Text = "10 minutes";
					break;
				case 5:
					this.labelFrequencyDescription.Text = "30 minutes";
					break;
				case 6:
					this.labelFrequencyDescription.Text = "1 hour";
					break;
				case 7:
					this.labelFrequencyDescription.Text = "3 hours";
					break;
				case 8:
					this.labelFrequencyDescription.Text = "12 hours";
					break;
				case 9:
					this.labelFrequencyDescription.Text = "1 day";
					break;
			}
		}

		/// <summary>
		/// The assignment raises ValueChanged again, but the second pass finds min equal to max and
		/// stops.
		/// </summary>
		private void numericUpDownMin_ValueChanged(object sender, System.EventArgs e)
		{
			if( this.numericUpDownMin.Value > this.numericUpDownMax.Value )
			{
				this.numericUpDownMin.Value = this.numericUpDownMax.Value;	
			}
		}

		private void numericUpDownMax_ValueChanged(object sender, System.EventArgs e)
		{
			if( this.numericUpDownMax.Value < this.numericUpDownMin.Value )
			{
				this.numericUpDownMax.Value = this.numericUpDownMin.Value;	
			}
		}

		/// <summary>
		/// Every host name edit replaces the alias, discarding any alias typed earlier.
		/// </summary>
		private void textBoxHostname_TextChanged(object sender, System.EventArgs e)
		{
			this.textBoxAlias.Text = this.textBoxHostname.Text;
		}

		private void numericUpDownPingSize_ValueChanged(object sender, EventArgs e)
		{
		}

		private void label10_Click(object sender, EventArgs e)
		{
		}

	}
}
