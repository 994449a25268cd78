// Stand-in for Sirenix Odin Inspector attributes: inspector-only markers with the constructors the game
// uses. They change nothing at run time, as in a player build.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small = 0, Medium = 22, Large = 31, Gigantic = 62 }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public int ButtonHeight;
        public ButtonAttribute() { }
        public ButtonAttribute(ButtonSizes size) { ButtonHeight = (int)size; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition; public bool Animate;
        public ShowIfAttribute(string condition, bool animate = true) { Condition = condition; Animate = animate; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public string Condition; public bool Animate;
        public HideIfAttribute(string condition, bool animate = true) { Condition = condition; Animate = animate; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public string GroupName; public float Order;
        public FoldoutGroupAttribute(string groupName, float order = 0) { GroupName = groupName; Order = order; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ValueDropdownAttribute : Attribute
    {
        public string ValuesGetter;
        public ValueDropdownAttribute(string valuesGetter) { ValuesGetter = valuesGetter; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideLabelAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute { }
}
