<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox ID="ebInspectionResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" Required="true" PopupMethod="OnResultCodePopup" />
<wx:CheckBox ID="cbIsPartial" runat="server" Caption="Partial" Bind="Inspection.IsPartial" />
<wx:EditBox ID="ebInspBy" runat="server" Caption="Inspected By" Bind="Inspection.InspectedBy.EmployeeID" />
<wx:EditBox ID="ebStartDateTime" runat="server" Caption="Started" Bind="Inspection.StartDateTime" DataType="datetime" />
<wx:EditBox ID="ebCompletedDateTime" runat="server" Caption="Completed" Bind="Inspection.CompletedDateTime" DataType="datetime" />
<wx:EditBox ID="ebHours" runat="server" Caption="Inspection Hours" Bind="Inspection.InspectionHours" DataType="decimal" />
<wx:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same Trip Inspection #" Bind="Inspection.SameTripInspection" DataType="int" PopupMethod="OnLicenseInspectionPopup" />
