/*
 * Enumerations for presenting commands. The file holds a flags set of places where a command
 * binding is displayed, a content style choosing icon, text or both, and a data-contract enum of
 * ribbon control kinds that can be serialized across a service boundary.
 */
using System;
using System.Runtime.Serialization;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// Each member is a single bit, and members are combined with bitwise OR. For example,
    /// ContextMenu | Ribbon is 0x5, and All is 0x7, setting all three bits.
    /// </summary>
    [Flags]
    public enum CommandBindingDisplayMode
    {
        None = 0x0,
        ContextMenu = 0x1,
        LocalMenu = 0x2,
        Ribbon = 0x4,
        All =
            ContextMenu
            | LocalMenu
            | Ribbon
    }

    public enum CommandContentStyle
    {
        None,
        Automatic,
        IconOnly,
        TextOnly,
        Both
    }

    /// <summary>
    /// With DataContract and EnumMember, values are serialized by member name. Renaming a member
    /// changes the wire format, and implicit numbering runs from None = 0 to
    /// RibbonDropdownSelectItem = 11.
    /// </summary>
    [DataContract]
    public enum ControlType
    {
        [EnumMember]
        None,
        [EnumMember]
        Button,
        [EnumMember]
        CheckBox,
        [EnumMember]
        ToggleButton,
        [EnumMember]
        RadioButton,
        [EnumMember]
        ComboBox,
        [EnumMember]
        MenuButton,
        [EnumMember]
        SplitButton,
        [EnumMember]
        LinkedSplitButton,
        [EnumMember]
        Gallery,
        [EnumMember]
        Separator,
        [EnumMember]
        RibbonDropdownSelectItem
    }
}
