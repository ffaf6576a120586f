namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// This class represents a StepTypeSettingsPanel which is used for configuring UploadFile steps.
    /// </summary>
    partial class UploadFileStepTypeSettingsPanel
    {
        #region Private Members
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private NationalInstruments.TestStand.SeqEdit.Support.TSLabel filePathExpressionTextBoxLabel;
        private NationalInstruments.TestStand.SeqEdit.Support.TSExprTextBox filePathExpressionTextBox;
        private NationalInstruments.TestStand.SeqEdit.Support.TSLabel fileIdExpressionTextBoxLabel;
        private NationalInstruments.TestStand.SeqEdit.Support.TSExprTextBox fileIdExpressionTextBox;
        private NationalInstruments.TestStand.SeqEdit.Support.TSRadioButton uploadByPathRadioButton;
        private NationalInstruments.TestStand.SeqEdit.Support.TSRadioButton attachByIdRadioButton;
        #endregion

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadFileStepTypeSettingsPanel));
            this.filePathExpressionTextBoxLabel = new NationalInstruments.TestStand.SeqEdit.Support.TSLabel();
            this.filePathExpressionTextBox = new NationalInstruments.TestStand.SeqEdit.Support.TSExprTextBox();
            this.fileIdExpressionTextBoxLabel = new NationalInstruments.TestStand.SeqEdit.Support.TSLabel();
            this.fileIdExpressionTextBox = new NationalInstruments.TestStand.SeqEdit.Support.TSExprTextBox();
            this.uploadByPathRadioButton = new NationalInstruments.TestStand.SeqEdit.Support.TSRadioButton();
            this.attachByIdRadioButton = new NationalInstruments.TestStand.SeqEdit.Support.TSRadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.filePathExpressionTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileIdExpressionTextBox)).BeginInit();
            this.SuspendLayout();
            // 
            // filePathExpressionTextBoxLabel
            // 
            this.filePathExpressionTextBoxLabel.Location = new System.Drawing.Point(25, 32);
            this.filePathExpressionTextBoxLabel.Name = "filePathExpressionTextBoxLabel";
            this.filePathExpressionTextBoxLabel.Size = new System.Drawing.Size(48, 13);
            this.filePathExpressionTextBoxLabel.TabIndex = 8;
            this.filePathExpressionTextBoxLabel.Text = "File Path";
            // 
            // filePathExpressionTextBox
            // 
            this.filePathExpressionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filePathExpressionTextBox.CommandDescription = "EXPRTEXTBOX_COMMAND";
            this.filePathExpressionTextBox.DisplayString = "";
            this.filePathExpressionTextBox.Location = new System.Drawing.Point(28, 48);
            this.filePathExpressionTextBox.Name = "filePathExpressionTextBox";
            this.filePathExpressionTextBox.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("filePathExpressionTextBox.OcxState")));
            this.filePathExpressionTextBox.Size = new System.Drawing.Size(250, 19);
            this.filePathExpressionTextBox.TabIndex = 11;
            // 
            // fileIdExpressionTextBoxLabel
            // 
            this.fileIdExpressionTextBoxLabel.Location = new System.Drawing.Point(25, 93);
            this.fileIdExpressionTextBoxLabel.Name = "fileIdExpressionTextBoxLabel";
            this.fileIdExpressionTextBoxLabel.Size = new System.Drawing.Size(37, 13);
            this.fileIdExpressionTextBoxLabel.TabIndex = 12;
            this.fileIdExpressionTextBoxLabel.Text = "File ID";
            // 
            // fileIdExpressionTextBox
            // 
            this.fileIdExpressionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileIdExpressionTextBox.CommandDescription = "EXPRTEXTBOX_COMMAND";
            this.fileIdExpressionTextBox.DisplayString = "";
            this.fileIdExpressionTextBox.Location = new System.Drawing.Point(28, 109);
            this.fileIdExpressionTextBox.Name = "fileIdExpressionTextBox";
            this.fileIdExpressionTextBox.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("fileIdExpressionTextBox.OcxState")));
            this.fileIdExpressionTextBox.Size = new System.Drawing.Size(250, 19);
            this.fileIdExpressionTextBox.TabIndex = 13;
            // 
            // uploadByPathRadioButton
            // 
            this.uploadByPathRadioButton.AutoSize = true;
            this.uploadByPathRadioButton.Location = new System.Drawing.Point(6, 12);
            this.uploadByPathRadioButton.Name = "uploadByPathRadioButton";
            this.uploadByPathRadioButton.Size = new System.Drawing.Size(98, 17);
            this.uploadByPathRadioButton.TabIndex = 14;
            this.uploadByPathRadioButton.TabStop = true;
            this.uploadByPathRadioButton.Text = "Upload by Path";
            this.uploadByPathRadioButton.UseVisualStyleBackColor = true;
            this.uploadByPathRadioButton.CheckedChanged += new System.EventHandler(this.OnUploadByPathRadioButtonCheckedChanged);
            // 
            // attachByIdRadioButton
            // 
            this.attachByIdRadioButton.AutoSize = true;
            this.attachByIdRadioButton.Location = new System.Drawing.Point(6, 73);
            this.attachByIdRadioButton.Name = "attachByIdRadioButton";
            this.attachByIdRadioButton.Size = new System.Drawing.Size(103, 17);
            this.attachByIdRadioButton.TabIndex = 15;
            this.attachByIdRadioButton.TabStop = true;
            this.attachByIdRadioButton.Text = "Attach by File ID";
            this.attachByIdRadioButton.UseVisualStyleBackColor = true;
            this.attachByIdRadioButton.FontChanged += new System.EventHandler(this.OnAttachByIdRadioButtonFontChanged);
            this.attachByIdRadioButton.CheckedChanged += new System.EventHandler(this.OnAttachByIdRadioButtonCheckedChanged);
            // 
            // UploadFileStepTypeSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.attachByIdRadioButton);
            this.Controls.Add(this.uploadByPathRadioButton);
            this.Controls.Add(this.fileIdExpressionTextBox);
            this.Controls.Add(this.fileIdExpressionTextBoxLabel);
            this.Controls.Add(this.filePathExpressionTextBox);
            this.Controls.Add(this.filePathExpressionTextBoxLabel);
            this.Name = "UploadFileStepTypeSettingsPanel";
            ((System.ComponentModel.ISupportInitialize)(this.filePathExpressionTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileIdExpressionTextBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
