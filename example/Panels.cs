using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.SeqEdit.Support;
using Newtonsoft.Json.Linq;

namespace Example
{
    /// <summary>
    /// Plays the Sequence Editor: every settings panel the plug-in registers, in one window with a tab
    /// each, bound to the first step of the file whose stepType is the tab's caption.
    /// </summary>
    public static class Panels
    {
        public static Form Build(JObject execution)
        {
            var engine = new Engine();
            var tabs = new TabControl { Dock = DockStyle.Fill };
            Type[] types;
            try
            {
                types = typeof(Reporter).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                // Mono has no WPF: the options dialog's types do not load, the panels' do.
                types = exception.Types.Where(type => type != null).ToArray();
            }
            var infoTypes = types
                .Where(type => type.BaseType == typeof(StepTypeEditPanelTabInfo))
                .OrderBy(type => type.Name);
            foreach (Type infoType in infoTypes)
            {
                var info = (StepTypeEditPanelTabInfo)Activator.CreateInstance(infoType, true);
                string caption = info.TextExpr.Trim('"');
                JToken step = execution["steps"].FirstOrDefault(s => (string)s["stepType"] == caption);
                var panel = (StepTypeSettingsPanel)info.CreatePanel();
                panel.Dock = DockStyle.Fill;
                var page = new TabPage(caption);
                page.Controls.Add(panel);
                tabs.TabPages.Add(page);
                panel.Bind(engine, PropertyObject.FromToken(step?["properties"] ?? new JObject()));
            }

            var form = new Form { Text = "Step settings panels", Width = 640, Height = 320 };
            form.Controls.Add(tabs);
            return form;
        }

        public static int Show(JObject execution)
        {
            Application.Run(Build(execution));
            return 0;
        }
    }
}
