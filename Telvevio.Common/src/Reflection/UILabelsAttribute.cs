using System;

namespace Telvevio.Common.Reflection
{
    /// <summary>
    /// Display texts of a settings class or property in the settings UI: a label, an optional
    /// description and an optional tooltip.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class UILabelsAttribute : Attribute
    {
        public UILabelsAttribute(string label, string description = "", string tooltip = "")
        {
            Label = label;
            Description = description;
            ToolTip = tooltip;
        }

        public string Label { get; private set; }
        public string Description { get; private set; }
        public string ToolTip { get; private set; }
    }
}
