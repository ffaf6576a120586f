namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// The GetAddressGroupsStepTypeSettingsPanel StepTypeSettingsPanel is used for configuring GetAddressGroups steps. 
    /// </summary>
    partial class GetAddressGroupsStepTypeSettingsPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetAddressGroupsStepTypeSettingsPanel));
            this.parameterTextBoxLabel = new NationalInstruments.TestStand.SeqEdit.Support.TSLabel();
            this.parameterExpressionTextBox = new NationalInstruments.TestStand.SeqEdit.Support.TSExprTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.parameterExpressionTextBox)).BeginInit();
            this.SuspendLayout();
            // 
            // parameterTextBoxLabel
            // 
            this.parameterTextBoxLabel.Location = new System.Drawing.Point(10, 10);
            this.parameterTextBoxLabel.Name = "parameterTextBoxLabel";
            this.parameterTextBoxLabel.Size = new System.Drawing.Size(190, 13);
            this.parameterTextBoxLabel.TabIndex = 8;
            this.parameterTextBoxLabel.Text = "Address Groups Parameter Name (Out)";
            // 
            // parameterExpressionTextBox
            // 
            this.parameterExpressionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.parameterExpressionTextBox.CommandDescription = "EXPRTEXTBOX_COMMAND";
            this.parameterExpressionTextBox.DisplayString = "";
            this.parameterExpressionTextBox.Location = new System.Drawing.Point(13, 26);
            this.parameterExpressionTextBox.Name = "parameterExpressionTextBox";
            this.parameterExpressionTextBox.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("parameterExpressionTextBox.OcxState")));
            this.parameterExpressionTextBox.Size = new System.Drawing.Size(250, 19);
            this.parameterExpressionTextBox.TabIndex = 11;
            // 
            // GetAddressGroupsStepTypeSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.parameterExpressionTextBox);
            this.Controls.Add(this.parameterTextBoxLabel);
            this.Name = "GetAddressGroupsStepTypeSettingsPanel";
            ((System.ComponentModel.ISupportInitialize)(this.parameterExpressionTextBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private NationalInstruments.TestStand.SeqEdit.Support.TSLabel parameterTextBoxLabel;
        private NationalInstruments.TestStand.SeqEdit.Support.TSExprTextBox parameterExpressionTextBox;
    }
}
