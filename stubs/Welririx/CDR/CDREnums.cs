// Stand-in for the Welririx platform (not the real product): the CDR product's shared enums.
using System;

namespace Welririx.CDR
{
    /// <summary>
    /// Product families of the CDR product; the key of the TemplateSetup row. The module names the
    /// business-licence family five ways: all are one value.
    /// </summary>
    public enum CDRProductFamily
    {
        BusinessLicense = 2,
        BL = BusinessLicense,
        LicenseProcessing = BusinessLicense,
        FamilyLicense = BusinessLicense,
        [Obsolete("Use CDRProductFamily.BusinessLicense.")]
        BusinessLicenses = BusinessLicense
    }

    /// <summary>
    /// Group type of a filter group (FilterGroup.GroupType): the groups of inspection result codes.
    /// </summary>
    public enum CDRFilterCodeGroupType
    {
        InspectionResult = 2,
        InspectionResults = InspectionResult,
        Inspection = InspectionResult
    }

    /// <summary>
    /// Screen area a constraint row applies to (Constraint.ConstraintControlType).
    /// </summary>
    public enum CDRConstraintControlEnum
    {
        SiteTab = 2,
        InspAdditionalData = 3,
        LicInfoLicCategory = 4,
        LicInfoLicType = 5,
        LicInfoBusinessName = 6,
        LicInfoDBAName = 7,
        LicInfoComments = 8
    }

    /// <summary>
    /// What a constraint does to its area (Constraint.Setting).
    /// </summary>
    public enum CDRConstraintsEnum
    {
        None = 1,
        RestrictAll = 2,
        HighlightAllVisible = 3,
        Readonly = 4
    }
}
