using System;

using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Licence status code (keyed by its code).
    /// </summary>
    public class LicenseStatus : BusinessComponent, ICodeValue
    {
        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }
    }

    /// <summary>
    /// Code-violation status code (keyed by its code); IsOpen marks the statuses still needing compliance.
    /// </summary>
    public class CodeViolationStatus : BusinessComponent, ICodeValue
    {
        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public bool IsOpen
        {
            get { return GetValue<bool>("IsOpen"); }
        }
    }

    /// <summary>
    /// A process state (milestone) of a licence; NextProcessState is where ProcessNextState moves to.
    /// </summary>
    public class ProcessState : BusinessComponent, IProcessState
    {
        public int ProcessStateKey
        {
            get { return GetValue<int>("ProcessStateKey"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public bool IsUsedForEndorsement
        {
            get { return GetValue<bool>("IsUsedForEndorsement"); }
        }

        public IProcessState NextProcessState
        {
            get { return GetReference<IProcessState>("NextProcessState"); }
        }
    }

    /// <summary>
    /// A registered event handler (the platform's EVENTHANDLER row); HandlerKey goes to InvokeSpecificEvent.
    /// </summary>
    public class Formula : BusinessComponent, IFormula
    {
        public int HandlerKey
        {
            get { return GetValue<int>("HandlerKey"); }
        }
    }

    /// <summary>
    /// An access path (ACCESSPATH row).
    /// </summary>
    public class AccessItem : BusinessComponent, IAccessItem
    {
        public int AccessId
        {
            get { return GetValue<int>("AccessId"); }
        }

        public string Path
        {
            get { return GetValue<string>("Path"); }
        }
    }

    public class Asset : BusinessComponent, IAsset
    {
        public int AssetKey
        {
            get { return GetValue<int>("AssetKey"); }
        }
    }

    /// <summary>
    /// Links a filter group to an inspection type (FilterGroup.InspectionTypeLinks).
    /// </summary>
    public class FilterGroupInspectionType : BusinessComponent
    {
        public IFilterGroup FilterGroup
        {
            get { return GetReference<IFilterGroup>("FilterGroup"); }
        }

        public IInspectionType InspectionType
        {
            get { return GetReference<IInspectionType>("InspectionType"); }
        }
    }

    public class FilterGroupInspectionTypeCollection : BusinessComponentCollection<FilterGroupInspectionType>
    {
    }
}
