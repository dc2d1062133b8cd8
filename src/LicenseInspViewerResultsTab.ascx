<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox ID="ebResultCode" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" ReadOnly="true" />
<wx:EditBox ID="ebResultDescription" runat="server" Caption="Description" Bind="Inspection.InspectionResult.Description" ReadOnly="true" />
<wx:EditBox ID="ebResultDateTime" runat="server" Caption="Result Date" Bind="Inspection.ResultDateTime" DataType="datetime" ReadOnly="true" />
<wx:EditBox ID="ebResultBy" runat="server" Caption="Result By" Bind="Inspection.ResultBy.EmployeeID" ReadOnly="true" />
<wx:EditBox ID="ebInspectedBy" runat="server" Caption="Inspected By" Bind="Inspection.InspectedBy.EmployeeID" ReadOnly="true" />
<wx:EditBox ID="ebStartDateTime" runat="server" Caption="Started" Bind="Inspection.StartDateTime" DataType="datetime" ReadOnly="true" />
<wx:EditBox ID="ebCompletedDateTime" runat="server" Caption="Completed" Bind="Inspection.CompletedDateTime" DataType="datetime" ReadOnly="true" />
<wx:EditBox ID="ebInspectionHours" runat="server" Caption="Inspection Hours" Bind="Inspection.InspectionHours" DataType="decimal" ReadOnly="true" />
