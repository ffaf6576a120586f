using NationalInstruments.TestStand.SeqEdit.Support;
using System.Windows.Forms;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// The implementation of the settings panel needed to edit the steps of this custom type
    /// </summary>
    public partial class AddPropertyStepTypeSettingsPanel
    {
        /// <inheritdoc/>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPropertyStepTypeSettingsPanel));
            this.keyTextBoxLabel = new TSLabel();
            this.valueTextBoxLabel = new TSLabel();
            this.keyExpressionTextBox = new TSExprTextBox();
            this.valueExpressionTextBox = new TSExprTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.keyExpressionTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.valueExpressionTextBox)).BeginInit();
            this.SuspendLayout();
            // 
            // keyTextBoxLabel
            // 
            this.keyTextBoxLabel.Location = new System.Drawing.Point(10, 10);
            this.keyTextBoxLabel.Name = "keyTextBoxLabel";
            this.keyTextBoxLabel.Size = new System.Drawing.Size(25, 13);
            this.keyTextBoxLabel.TabIndex = 10;
            this.keyTextBoxLabel.Text = "Key";
            // 
            // valueTextBoxLabel
            // 
            this.valueTextBoxLabel.Location = new System.Drawing.Point(10, 49);
            this.valueTextBoxLabel.Name = "valueTextBoxLabel";
            this.valueTextBoxLabel.Size = new System.Drawing.Size(34, 13);
            this.valueTextBoxLabel.TabIndex = 11;
            this.valueTextBoxLabel.Text = "Value";
            // 
            // keyExpressionTextBox
            // 
            this.keyExpressionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.keyExpressionTextBox.CommandDescription = "EXPRTEXTBOX_COMMAND";
            this.keyExpressionTextBox.DisplayString = "";
            this.keyExpressionTextBox.Location = new System.Drawing.Point(13, 26);
            this.keyExpressionTextBox.Name = "keyExpressionTextBox";
            this.keyExpressionTextBox.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("keyExpressionTextBox.OcxState")));
            this.keyExpressionTextBox.Size = new System.Drawing.Size(250, 19);
            this.keyExpressionTextBox.TabIndex = 13;
            // 
            // valueExpressionTextBox
            // 
            this.valueExpressionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.valueExpressionTextBox.CommandDescription = "EXPRTEXTBOX_COMMAND";
            this.valueExpressionTextBox.DisplayString = "";
            this.valueExpressionTextBox.Location = new System.Drawing.Point(13, 65);
            this.valueExpressionTextBox.Name = "valueExpressionTextBox";
            this.valueExpressionTextBox.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("valueExpressionTextBox.OcxState")));
            this.valueExpressionTextBox.Size = new System.Drawing.Size(250, 19);
            this.valueExpressionTextBox.TabIndex = 14;
            // 
            // AddPropertyStepTypeSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.valueExpressionTextBox);
            this.Controls.Add(this.keyExpressionTextBox);
            this.Controls.Add(this.valueTextBoxLabel);
            this.Controls.Add(this.keyTextBoxLabel);
            this.Name = "AddPropertyStepTypeSettingsPanel";
            ((System.ComponentModel.ISupportInitialize)(this.keyExpressionTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.valueExpressionTextBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private TSLabel keyTextBoxLabel;
        private TSLabel valueTextBoxLabel;
        private TSExprTextBox keyExpressionTextBox;
        private TSExprTextBox valueExpressionTextBox;
    }
}
