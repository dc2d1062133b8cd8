<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox ID="ebInspComments" runat="server" Caption="Comments" Bind="Inspection.Comments" TextMode="MultiLine" Rows="3" />
