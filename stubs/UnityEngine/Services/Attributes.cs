// Stand-in for the UnityEngine inspector and component attributes (Unity engine core), written for this project's callers.
using System;

namespace UnityEngine
{
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8f; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    public class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped, whereas Unity's attribute keeps it as componentMenu.
        /// </summary>
        public AddComponentMenu(string menuName) { }
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class MultilineAttribute : Attribute { }

    public class ExecuteInEditMode : Attribute { }
}
