// Stand-in for Odin Inspector (Sirenix.OdinInspector): the editor attributes src/ puts on its members. They only carry
// their settings; nothing draws an inspector here. Only what src/ uses.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small = 0, Medium = 22, Large = 31, Gigantic = 62 }

    public enum TitleAlignments { Left, Centered, Right, Split }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class TabGroupAttribute : Attribute
    {
        public string TabName;
        public bool UseFixedHeight;
        public float Order { get; set; }
        public TabGroupAttribute(string tab, bool useFixedHeight = false, float order = 0) { TabName = tab; UseFixedHeight = useFixedHeight; Order = order; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class BoxGroupAttribute : Attribute
    {
        public string GroupName;
        public BoxGroupAttribute(string group = "_DefaultBoxGroup") { GroupName = group; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class TitleAttribute : Attribute
    {
        public string Title, Subtitle;
        public TitleAlignments TitleAlignment;
        public bool HorizontalLine, Bold;
        public TitleAttribute(string title, string subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left, bool horizontalLine = true, bool bold = true)
        {
            Title = title; Subtitle = subtitle; TitleAlignment = titleAlignment; HorizontalLine = horizontalLine; Bold = bold;
        }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public ButtonSizes ButtonSize;
        public ButtonAttribute() { }
        public ButtonAttribute(ButtonSizes size) { ButtonSize = size; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class PropertyOrderAttribute : Attribute
    {
        public float Order;
        public PropertyOrderAttribute(float order) { Order = order; }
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
        public string MethodName;
        public OnValueChangedAttribute(string methodName) { MethodName = methodName; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class OnInspectorGUIAttribute : Attribute
    {
        public string MethodName;
        public OnInspectorGUIAttribute(string methodName) { MethodName = methodName; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class DisableInPrefabAssetsAttribute : Attribute { }
}
