/*
 * Shows the product version and registration state, and lets the user enter a registration code
 * that DataStore checks. SetupContent switches the controls between an unregistered layout
 * (editable code box, Verify button, buy button) and a registered one (read-only code box showing
 * DataStore.RegCode). Both the Verify button and the closing handler copy the text box into
 * DataStore.RegCode, call DataStore.SetupRegistered, and then read DataStore.Registered again to
 * report the outcome.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PingGraph2
{
	public class FormAbout : System.Windows.Forms.Form
	{
		#region Windows Generated Crap

		private System.Windows.Forms.Button buttonOkay;
		private System.Windows.Forms.Label labelBody;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Button buttonBuyNow;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxRegistration;
		private System.Windows.Forms.HelpProvider helpProviderAbout;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button buttonVerify;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		/// <summary>
		/// InitializeComponent must run first, because SetupContent sets properties on controls
		/// that only exist once it has run.
		/// </summary>
		public FormAbout()
		{
			InitializeComponent();
			SetupContent();
		}

		/// <summary>
		/// Can run more than once: buttonVerify_Click calls it again after a check, so a code that
		/// succeeds switches the open dialog to the registered layout.
		/// </summary>
		private void SetupContent()
		{
			labelVersion.Text = Application.ProductName + " V" + Application.ProductVersion;
			if (!DataStore.Registered)
			{
				labelVersion.Text += " (Unregistered)";
				buttonBuyNow.Visible = true;
				buttonOkay.Text = "Register Later";
				buttonBuyNow.Visible = true;
				textBoxRegistration.Enabled = true;
				buttonVerify.Visible = true;
				// Verify stays disabled until textBoxRegistration_TextChanged fires on the first
				// edit.
				buttonVerify.Enabled = false;
			}
			else
			{
				labelVersion.Text += " (Registered)";
				buttonBuyNow.Visible = false;
				buttonOkay.Text = "Okay";
				buttonBuyNow.Visible = false;
				textBoxRegistration.ReadOnly = true;
				textBoxRegistration.Text = DataStore.RegCode;
				buttonVerify.Visible = false;
			}
		}


		#region More Windows Generated Crap

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() 
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormAbout));
			this.buttonOkay = new System.Windows.Forms.Button();
			this.labelBody = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.buttonBuyNow = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxRegistration = new System.Windows.Forms.TextBox();
			this.helpProviderAbout = new System.Windows.Forms.HelpProvider();
			this.buttonVerify = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonOkay
			// 
			this.buttonOkay.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonOkay.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.helpProviderAbout.SetHelpString(this.buttonOkay, "Clicking here will take you back to the application.");
			this.buttonOkay.Location = new System.Drawing.Point(224, 224);
			this.buttonOkay.Name = "buttonOkay";
			this.helpProviderAbout.SetShowHelp(this.buttonOkay, true);
			this.buttonOkay.Size = new System.Drawing.Size(104, 32);
			this.buttonOkay.TabIndex = 1;
			this.buttonOkay.Text = "Register Later";
			// 
			// labelBody
			// 
			this.labelBody.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.labelBody.Location = new System.Drawing.Point(8, 40);
			this.labelBody.Name = "labelBody";
			this.labelBody.Size = new System.Drawing.Size(320, 56);
			this.labelBody.TabIndex = 5;
			this.labelBody.Text = "PingGraph is a .NET tool used to monitor network connectivity and bandwidth. Cont" +
				"ext-sensitive help is available throughout the application via the F1 key.";
			// 
			// labelVersion
			// 
			this.labelVersion.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.labelVersion.Location = new System.Drawing.Point(8, 8);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(320, 23);
			this.labelVersion.TabIndex = 4;
			// 
			// linkLabel1
			// 
			this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.helpProviderAbout.SetHelpString(this.linkLabel1, "Click on the link to visit the home page of Brightline Software.");
			this.linkLabel1.Location = new System.Drawing.Point(8, 200);
			this.linkLabel1.Name = "linkLabel1";
			this.helpProviderAbout.SetShowHelp(this.linkLabel1, true);
			this.linkLabel1.Size = new System.Drawing.Size(320, 23);
			this.linkLabel1.TabIndex = 3;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "http://www.brightline-software.example/";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// buttonBuyNow
			// 
			this.buttonBuyNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.helpProviderAbout.SetHelpString(this.buttonBuyNow, "Clicking this button will take you to the RegNet web site where you may securely " +
				"buy a license for PingGraph to unlock its full feature set.");
			this.buttonBuyNow.Image = ((System.Drawing.Image)(resources.GetObject("buttonBuyNow.Image")));
			this.buttonBuyNow.Location = new System.Drawing.Point(8, 224);
			this.buttonBuyNow.Name = "buttonBuyNow";
			this.helpProviderAbout.SetShowHelp(this.buttonBuyNow, true);
			this.buttonBuyNow.Size = new System.Drawing.Size(88, 32);
			this.buttonBuyNow.TabIndex = 0;
			this.buttonBuyNow.Click += new System.EventHandler(this.buttonBuyNow_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.Location = new System.Drawing.Point(8, 168);
			this.label1.Name = "label1";
			this.label1.TabIndex = 6;
			this.label1.Text = "Registration ID:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxRegistration
			// 
			this.textBoxRegistration.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.textBoxRegistration.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.helpProviderAbout.SetHelpString(this.textBoxRegistration, @"This field is used to enter your registration code, which will activate the full feature set of PingGraph for you. Once you enter your key, click on the ""Verify ID"" button that will be visible below.");
			this.textBoxRegistration.Location = new System.Drawing.Point(112, 168);
			this.textBoxRegistration.Name = "textBoxRegistration";
			this.helpProviderAbout.SetShowHelp(this.textBoxRegistration, true);
			this.textBoxRegistration.Size = new System.Drawing.Size(216, 22);
			this.textBoxRegistration.TabIndex = 2;
			this.textBoxRegistration.Text = "";
			this.textBoxRegistration.TextChanged += new System.EventHandler(this.textBoxRegistration_TextChanged);
			// 
			// buttonVerify
			// 
			this.helpProviderAbout.SetHelpString(this.buttonVerify, "Once you have entered a valid registration ID, click here to check to make sure " +
				"the ID was entered properly.");
			this.buttonVerify.Location = new System.Drawing.Point(112, 224);
			this.buttonVerify.Name = "buttonVerify";
			this.helpProviderAbout.SetShowHelp(this.buttonVerify, true);
			this.buttonVerify.Size = new System.Drawing.Size(96, 32);
			this.buttonVerify.TabIndex = 10;
			this.buttonVerify.Text = "Verify ID";
			this.buttonVerify.Click += new System.EventHandler(this.buttonVerify_Click);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(8, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(320, 23);
			this.label2.TabIndex = 7;
			this.label2.Text = "Registration Benefits:";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label3.Location = new System.Drawing.Point(24, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(304, 23);
			this.label3.TabIndex = 8;
			this.label3.Text = "More than 2 host names allowed.";
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label4.Location = new System.Drawing.Point(24, 136);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(304, 23);
			this.label4.TabIndex = 9;
			this.label4.Text = "Configuration and data are saved and loaded.";
			// 
			// FormAbout
			// 
			this.AcceptButton = this.buttonOkay;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(338, 266);
			this.ControlBox = false;
			this.Controls.Add(this.buttonVerify);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxRegistration);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonBuyNow);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelBody);
			this.Controls.Add(this.buttonOkay);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormAbout";
			this.Text = "About PingGraph";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormAbout_Closing);
			this.ResumeLayout(false);

		}
		#endregion
		#region Button Handlers

		/// <summary>
		/// Exceptions from Process.Start are swallowed, so a failed launch leaves the dialog open
		/// with no message.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.brightline-software.example/pinggraph/pinggraph.htm");
			}
			catch
			{
			}
		}

		private void buttonBuyNow_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("https://secure.reg.net/Product.asp?ID=YOUR_PRODUCT_ID&TemplateID=-1");
			}
			catch
			{
			}
		}


		/// <summary>
		/// Any edit, including clearing the box, enables Verify; nothing here disables it again.
		/// </summary>
		private void textBoxRegistration_TextChanged(object sender, System.EventArgs e)
		{
			buttonVerify.Enabled = true;
		}

		/// <summary>
		/// Closing by any route while unregistered still submits whatever the box holds, even an
		/// empty string. Only success shows a message, and a failure neither cancels the close nor
		/// reports anything.
		/// </summary>
		private void FormAbout_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!DataStore.Registered)
			{
				DataStore.RegCode = textBoxRegistration.Text;
				DataStore.SetupRegistered();
				if (DataStore.Registered)
				{
					MessageBox.Show("Your application is now registered.", "Success");
				}
			}
		}

		/// <summary>
		/// SetupContent runs before the message, so a successful code makes the box read-only and
		/// hides this button before the user sees the result.
		/// </summary>
		private void buttonVerify_Click(object sender, System.EventArgs e)
		{
			DataStore.RegCode = textBoxRegistration.Text;
			DataStore.SetupRegistered();
			SetupContent();
			if (DataStore.Registered)
			{
				MessageBox.Show("Your application is now registered.", "Success");
			}
			else
			{
				MessageBox.Show("Please check your ID and enter it exactly as shown.", "Error");
			}
		}
		#endregion
	}
}
