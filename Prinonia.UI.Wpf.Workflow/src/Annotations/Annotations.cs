/*
 * Declares bit-flag enums, whose members combine with bitwise OR, and one plain enum of four
 * assertion conditions.
 */
using System;

namespace Prinonia.UI.Wpf.Workflow.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 1 | 2 | 4, which gives 7; InstantiatedNoFixedConstructorSignature (8) is not
        /// part of it.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// WithMembers is 1 | 2 = 3, so it contains both Itself and Members.
        /// </summary>
        WithMembers = Itself | Members
    }

    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }    
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// UpdatedContent is 2 | 4 = 6, so a value carrying it also tests positive for
        /// ModifyExistingContent.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
