using NationalInstruments.TestStand.SeqEdit.Support;
using System.Windows.Forms;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// The implementation of the settings panel needed to edit the steps of this custom type
    /// </summary>
    public partial class AddKeywordStepTypeSettingsPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NationalInstruments.Skyline.TestMonitorClient.Steps.AddKeywordStepTypeSettingsPanel));
            this.keywordTextBoxLabel = new TSLabel();
            this.keywordExpressionTextBox = new TSExprTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.keywordExpressionTextBox)).BeginInit();
            this.SuspendLayout();
            // 
            // keywordTextBoxLabel
            // 
            this.keywordTextBoxLabel.Location = new System.Drawing.Point(10, 10);
            this.keywordTextBoxLabel.Name = "keywordTextBoxLabel";
            this.keywordTextBoxLabel.Size = new System.Drawing.Size(190, 13);
            this.keywordTextBoxLabel.TabIndex = 9;
            this.keywordTextBoxLabel.Text = "Keyword";
            // 
            // keywordExpressionTextBox
            // 
            this.keywordExpressionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.keywordExpressionTextBox.CommandDescription = "EXPRTEXTBOX_COMMAND";
            this.keywordExpressionTextBox.DisplayString = "";
            this.keywordExpressionTextBox.Location = new System.Drawing.Point(13, 26);
            this.keywordExpressionTextBox.Name = "keywordExpressionTextBox";
            this.keywordExpressionTextBox.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("keywordExpressionTextBox.OcxState")));
            this.keywordExpressionTextBox.Size = new System.Drawing.Size(250, 19);
            this.keywordExpressionTextBox.TabIndex = 12;
            // 
            // AddKeywordStepTypeSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.keywordExpressionTextBox);
            this.Controls.Add(this.keywordTextBoxLabel);
            this.Name = "AddKeywordStepTypeSettingsPanel";
            ((System.ComponentModel.ISupportInitialize)(this.keywordExpressionTextBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private TSLabel keywordTextBoxLabel;
        private TSExprTextBox keywordExpressionTextBox;
    }
}
