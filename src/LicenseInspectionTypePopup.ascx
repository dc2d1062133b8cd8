<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionTypePopup" %>
<wx:EditBox ID="ebInspType" runat="server" Caption="Inspection Type" Bind="InspectionType.Code" />
<wx:CheckBox ID="ckEffectiveOnly" runat="server" Caption="Effective only" Checked="true" />
<wx:UserControlContainer ID="uccAddress" runat="server" />
<wx:NavigationBar ID="nbSearch" runat="server">
    <wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gdSearch" runat="server" Bind="InspectionType" KeyColumn="INSPTYPEKEY" SortColumn="INSPTYPE">
        <wx:GridColumn ID="gcApplKey" runat="server" Name="INSPTYPEKEY" Caption="Key" Bind="InspectionType.InspectionTypeKey" HideAlways="true" />
        <wx:GridColumn ID="gridColumn1" runat="server" Name="INSPTYPE" Caption="Inspection Type" Bind="InspectionType.Code" />
        <wx:GridColumn ID="gcDescription" runat="server" Name="DESCRIPTION" Caption="Description" Bind="InspectionType.Description" />
        <wx:GridColumn ID="gcLicenseType" runat="server" Name="LICENSETYPE" Caption="License Type" Bind="InspectionType.LicenseType.LicenseType" HideAlways="true" />
        <wx:GridColumn ID="gridColumn2" runat="server" Name="EFFDT" Caption="Effective" Bind="InspectionType.EffectiveDate" />
        <wx:GridColumn ID="gridColumn3" runat="server" Name="EXPDT" Caption="Expires" Bind="InspectionType.ExpireDate" />
        <wx:GridColumn ID="gridColumn4" runat="server" Name="LICTYPEKEY" Caption="License Type Key" Bind="InspectionType.LicenseType.LicenseTypeKey" HideAlways="true" />
        <wx:GridColumn ID="gridColumn5" runat="server" Name="ADDONSTATE" Caption="Add-on Process State" Bind="InspectionType.AddOnProcessState.ProcessStateKey" HideAlways="true" />
        <wx:GridColumn ID="gridColumn6" runat="server" Name="SCHEDHANDLER" Caption="Schedule Condition" Bind="InspectionType.ScheduleConditionFormula.HandlerKey" HideAlways="true" />
        <wx:GridColumn ID="gridColumn10" runat="server" Name="ENDORSEMENT" Caption="For Endorsements" Bind="InspectionType.AddOnProcessState.IsUsedForEndorsement" HideAlways="true" />
    </wx:Grid>
</wx:SearchGridLayout>
