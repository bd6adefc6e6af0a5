// Stand-in for Odin Inspector (Sirenix.OdinInspector): the editor attributes src/ puts on its members. Nothing draws an
// inspector here, so they keep only the settings src/ names (Order, NumberOfItemsPerPage, Expanded). Only what src/ uses.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Medium, Large }

    public enum TitleAlignments { Left }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class TabGroupAttribute : Attribute
    {
        public float Order { get; set; }
        public TabGroupAttribute(string name, bool flag = false, float place = 0) { Order = place; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class BoxGroupAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string text, TitleAlignments titleAlignment = TitleAlignments.Left, bool horizontalLine = true) { }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(ButtonSizes which) { }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(float place) { }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public int NumberOfItemsPerPage { get; set; }
        public bool Expanded { get; set; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string method) { }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class OnInspectorGUIAttribute : Attribute
    {
        public OnInspectorGUIAttribute(string method) { }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class DisableInPrefabAssetsAttribute : Attribute { }
}
