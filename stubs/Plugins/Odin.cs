// Stand-in for Odin Inspector (Sirenix.OdinInspector): the editor attributes src/ puts on its members. Nothing draws an
// inspector here, so they keep only the settings src/ names (Order, NumberOfItemsPerPage, Expanded). Only what src/ uses.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Medium, Large }

    public enum TitleAlignments { Left }

    public class TabGroupAttribute : Attribute
    {
        public float Order { get; set; }
        public TabGroupAttribute(string name, bool flag = false, float place = 0) { Order = place; }
    }

    public class BoxGroupAttribute : Attribute { }

    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string text, TitleAlignments titleAlignment = TitleAlignments.Left, bool horizontalLine = true) { }
    }

    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(ButtonSizes which) { }
    }

    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(float place) { }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public int NumberOfItemsPerPage { get; set; }
        public bool Expanded { get; set; }
    }

    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string method) { }
    }

    public class OnInspectorGUIAttribute : Attribute
    {
        public OnInspectorGUIAttribute(string method) { }
    }

    public class ReadOnlyAttribute : Attribute { }

    public class ShowInInspectorAttribute : Attribute { }

    public class DisableInPrefabAssetsAttribute : Attribute { }
}
