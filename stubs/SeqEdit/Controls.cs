// Stand-in for the Sequence Editor's bound controls (NationalInstruments.TestStand.SeqEdit.Support):
// each shows the step property its PropertySpecifier names and writes an edit back to it. The
// expression box is given its context; check boxes and radio buttons take their panel's.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.TestStand.SeqEdit.Support
{
    public class TSLabel : Label
    {
        public TSLabel()
        {
            AutoSize = true;
        }
    }

    public class TSExprTextBox : TextBox, ISupportInitialize
    {
        private bool _refreshing;
        private bool _allowEmpty;

        public string CommandDescription { get; set; }

        public string DisplayString { get; set; }

        /// <summary>
        /// The saved state of the ActiveX control; nothing here reads it.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        public string PropertySpecifier { get; set; }

        public PropertyObject Context { get; set; }

        public EvaluationTypes ValidEvaluationTypes { get; private set; }

        /// <summary>
        /// When false, an empty expression is marked as an error and not written to the step.
        /// </summary>
        public bool AllowEmpty
        {
            get => _allowEmpty;
            set
            {
                _allowEmpty = value;
                ShowValidity();
            }
        }

        public void SetValidEvaluationTypes(EvaluationTypes evaluationTypes)
        {
            ValidEvaluationTypes = evaluationTypes;
        }

        public void RefreshControlValue()
        {
            _refreshing = true;
            Text = Context?.GetValString(PropertySpecifier, 0) ?? string.Empty;
            _refreshing = false;
            ShowValidity();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ShowValidity();
            if (!_refreshing && Context != null && (AllowEmpty || Text.Length > 0))
            {
                Context.SetValString(PropertySpecifier, 0, Text);
            }
        }

        private void ShowValidity()
        {
            BackColor = AllowEmpty || Text.Length > 0 ? Color.Empty : Color.MistyRose;
        }
    }

    public class TSCheckBox : CheckBox
    {
        private bool _refreshing;

        public string CommandDescription { get; set; }

        public string PropertySpecifier { get; set; }

        public void RefreshControlValue()
        {
            _refreshing = true;
            Checked = PanelContext.Of(this)?.GetValBoolean(PropertySpecifier, 0) ?? false;
            _refreshing = false;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (!_refreshing)
            {
                PanelContext.Of(this)?.SetValBoolean(PropertySpecifier, 0, Checked);
            }
            base.OnCheckedChanged(e);
        }
    }

    public class TSRadioButton : RadioButton
    {
        private bool _refreshing;

        public string PropertySpecifier { get; set; }

        /// <summary>
        /// When true the button is checked while the bound boolean is false.
        /// </summary>
        public bool NegateValue { get; set; }

        public void RefreshControlValue()
        {
            _refreshing = true;
            Checked = (PanelContext.Of(this)?.GetValBoolean(PropertySpecifier, 0) ?? false) != NegateValue;
            _refreshing = false;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (!_refreshing && Checked)
            {
                PanelContext.Of(this)?.SetValBoolean(PropertySpecifier, 0, !NegateValue);
            }
            base.OnCheckedChanged(e);
        }
    }

    internal static class PanelContext
    {
        /// <summary>
        /// The edit context of the settings panel that holds the control.
        /// </summary>
        public static PropertyObject Of(Control control)
        {
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is StepTypeSettingsPanel panel)
                {
                    return panel.SelectedSteps?.EditManager.EditContext as PropertyObject;
                }
            }
            return null;
        }
    }
}
