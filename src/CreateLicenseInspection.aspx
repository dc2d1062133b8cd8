<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.CreateLicenseInspection" %>
<html>
<head><title>Create License Inspection</title></head>
<body>
<form id="form1" runat="server">
    <wx:Header ID="hdrCreateBldgInspection" runat="server" Text="Create License Inspection" />
    <wx:NavigationBar ID="nbCreateBldgInspection" runat="server">
        <wx:Button ID="btnSaveInspection" runat="server" Text="Save" Method="SaveLicInspection" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbInspectionInfo" runat="server" Caption="Inspection">
        <wx:EditBox ID="ebApplicationNumber" runat="server" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" Required="true" PopupMethod="LicApplicationsPopup" />
        <wx:EditBox ID="ebInspectionType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" Required="true" PopupMethod="LicInspectionTypePopup" />
        <wx:EditBox ID="ebInspectionDescription" runat="server" Caption="Description" Bind="Inspection.InspectionType.Description" />
        <wx:NavigationBar ID="nbCreateBldgInspType" runat="server" />
        <wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="Inspection.Location" />
        <wx:EditBox ID="ebCallDateTime" runat="server" Caption="Call Date/Time" Bind="Inspection.CallDateTime" DataType="datetime" />
        <wx:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled Date/Time" Bind="Inspection.ScheduledDateTime" DataType="datetime" />
        <wx:EditBox ID="ebTimePreference" runat="server" Caption="Time Preference" Bind="Inspection.TimePreference" />
        <wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
        <wx:EditBox ID="ebInspHrs" runat="server" Caption="Inspection Hours" Bind="Inspection.InspectionHours" DataType="decimal" />
    </wx:GroupBox>
    <wx:GroupBox ID="Groupbox2" runat="server" Caption="Result">
        <wx:EditBox ID="ebInspectionResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" PopupMethod="OnResultCodePopup" />
        <wx:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same Trip Inspection #" Bind="Inspection.SameTripInspection" DataType="int" PopupMethod="OnLicenseInspectionPopup" />
        <wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
        <wx:AttachmentsCtl ID="AttachmentsCtl1" runat="server" Caption="Attachments" />
    </wx:GroupBox>
</form>
</body>
</html>
