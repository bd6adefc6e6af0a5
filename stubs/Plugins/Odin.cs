// Stand-in for Odin Inspector (Sirenix.OdinInspector): the editor attributes src/ puts on its members. Nothing draws an
// inspector here, so they keep only the settings src/ names (Order, NumberOfItemsPerPage, Expanded). Only what src/ uses.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small = 0, Medium = 22, Large = 31, Gigantic = 62 }

    public enum TitleAlignments { Left, Centered, Right, Split }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class TabGroupAttribute : Attribute
    {
        public float Order { get; set; }
        public TabGroupAttribute(string tab, bool useFixedHeight = false, float order = 0) { Order = order; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group = "_DefaultBoxGroup") { }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title, string subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left, bool horizontalLine = true, bool bold = true) { }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(ButtonSizes size) { }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(float order) { }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public int NumberOfItemsPerPage { get; set; }
        public bool Expanded { get; set; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string methodName) { }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class OnInspectorGUIAttribute : Attribute
    {
        public OnInspectorGUIAttribute(string methodName) { }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class DisableInPrefabAssetsAttribute : Attribute { }
}
