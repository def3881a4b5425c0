/*
 * Displays a message record, a string or any other object as text in a docked formatted text
 * control, with XML or JSON highlighting. The constructor picks the language and text,
 * pretty-printing the text when it looks structured, and keeps both in private fields.
 * CustomInitControls later copies them into the control, which exists only after
 * InitializeComponent runs at the end of the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GEst.GeneratedCode;
using GEst.UI;
using GEst.UI.WinForms;
using GEst.Common;
using GEst.Common.McComplexAttributes;
using VCLib;
using VCLib.Entities.AdvancedTypes;
using VCLib.WinForms.Controls;
using VCLib.Common;
using GEst.Expression;
using System.Xml;
using GEst.Service;
using STOR.Entities;
using System.Linq;
using PHARM.Entities;

namespace STOR.Client
{
	public class XmlViewForm : STOR.Client.STORDataForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageList1;
		private FormattedTextControl LexemXmlTextBox;

		public XmlViewForm(object o, VCLib.WinForms.Controls.ColoredPrivateItems.Language type)
		{
			DataType = type;
			MARK_MESSAGE mes = o as MARK_MESSAGE;
			if (mes != null)
			{
				// Limits the fetch to the message body and type, the two attributes read below.
				mes.FetchAttributes = new PathsCollection();
				mes.FetchAttributes.Add(new Path(MARK_MESSAGE.siaMessage));
				mes.FetchAttributes.Add(new Path(MARK_MESSAGE.sichMessageType));
				mes.Fetch(false);
				// Message type 1, or a body that starts with "?" or "{" or contains "xml", is
				// beautified. A "{" start picks JSON and anything else XML, so type 1 with "{...}"
				// becomes formatted JSON.
				if (mes.MessageType.Value == 1 ||
					mes.Message.Value.StartsWith("?") || mes.Message.Value.Contains("xml")  ||
					mes.Message.Value.StartsWith("{"))
				{
					this.DataType = mes.Message.Value.StartsWith("{") ? VCLib.WinForms.Controls.ColoredPrivateItems.Language.Json : VCLib.WinForms.Controls.ColoredPrivateItems.Language.XML;
					this.Xml = FormattedTextControl.BeautifyText(mes.Message.Value, DataType);
				}
				else
				{
					this.Xml = mes.Message.Value;
				}
				
			}
			else
			{
                var text = (o as string);
				if (text != null)
				{
					// A JSON type passed in forces JSON formatting even when the text does not
					// start with "{".
					if (DataType == VCLib.WinForms.Controls.ColoredPrivateItems.Language.Json || text.StartsWith("{"))
					{
						this.DataType = VCLib.WinForms.Controls.ColoredPrivateItems.Language.Json;
						this.Xml = FormattedTextControl.BeautifyText(text, DataType);
					}
					else if (text.Contains("xml"))
					{
						this.DataType = VCLib.WinForms.Controls.ColoredPrivateItems.Language.XML;
						this.Xml = FormattedTextControl.BeautifyText(text, DataType);
					}
					else
					{
						this.Xml = text;
					}
				}
				else
				{
					// Any other object is shown as its unformatted ToString text, under the passed
					// language.
					this.Xml = o.ToString();
				}

			}

            InitializeComponent();

        }
		protected override void CustomInitControls()
		{
			LexemXmlTextBox.Language = DataType;
			LexemXmlTextBox.Text = Xml;
		}
		private string Xml = string.Empty;
		/// <summary>
		/// Field initializers run before the constructor body, so this default never overrides the
		/// passed type.
		/// </summary>
		private VCLib.WinForms.Controls.ColoredPrivateItems.Language DataType = VCLib.WinForms.Controls.ColoredPrivateItems.Language.XML;

		public override string Caption
		{
			get
			{
				return "Документ из МДЛП";
			}
		}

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

		#region Windows.Forms.Designer code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XmlViewForm));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.LexemXmlTextBox = new FormattedTextControl();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "apply.png");
			this.imageList1.Images.SetKeyName(1, "delete1.gif");
			// 
			// LexemXmlTextBox
			// 
			this.LexemXmlTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LexemXmlTextBox.Language = VCLib.WinForms.Controls.ColoredPrivateItems.Language.XML;
			this.LexemXmlTextBox.Location = new System.Drawing.Point(0, 0);
			this.LexemXmlTextBox.Name = "LexemXmlTextBox";
			this.LexemXmlTextBox.Size = new System.Drawing.Size(692, 465);
			this.LexemXmlTextBox.TabIndex = 1;
			// 
			// XmlViewForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.LexemXmlTextBox);
			this.FetchMode = GEst.UI.FetchMode.FetchOnShow;
			this.MinimumSize = new System.Drawing.Size(692, 465);
			this.Name = "XmlViewForm";
			this.Size = new System.Drawing.Size(692, 465);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
