<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox ID="ebInspInspectionNo" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" ReadOnly="true" />
<wx:EditBox ID="ebInspLicenseNo" runat="server" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" ReadOnly="true" />
<wx:EditBox ID="ebInspInspectionType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" ReadOnly="true" />
<wx:EditBox ID="ebInspInspectionTypeDesc" runat="server" Caption="Description" Bind="Inspection.InspectionType.Description" ReadOnly="true" />
<wx:EditBox ID="ebInspTypeNumber" runat="server" Caption="Inspection Type #" Bind="Inspection.InspectionTypeNumber" ReadOnly="true" />
<wx:EditBox ID="ebInspLocation" runat="server" Caption="Location" Bind="Inspection.Location" />
<wx:EditBox ID="ebInspCallDateTime" runat="server" Caption="Call Date/Time" Bind="Inspection.CallDateTime" DataType="datetime" />
<wx:EditBox ID="ebInspScheduledDateTime" runat="server" Caption="Scheduled Date/Time" Bind="Inspection.ScheduledDateTime" DataType="datetime" />
<wx:EditBox ID="ebInspTimePreference" runat="server" Caption="Time Preference" Bind="Inspection.TimePreference" />
<wx:EditBox ID="ebInspAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
<wx:EditBox ID="ebInspScheduledBy" runat="server" Caption="Scheduled By" Bind="Inspection.ScheduledBy.EmployeeID" ReadOnly="true" />
<wx:EditBox ID="ebInspSameTripInsp" runat="server" Caption="Same Trip Inspection #" Bind="Inspection.SameTripInspection" DataType="int" PopupMethod="OnLicInspectionPopup" />
<wx:EditBox ID="ebInspComments" runat="server" Caption="Comments" Bind="Inspection.Comments" TextMode="MultiLine" Rows="3" />
