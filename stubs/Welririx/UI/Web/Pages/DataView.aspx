<%-- Stand-in for the Welririx platform (not the real product): the DataView page; its class Welririx.UI.Web.DataViewPage builds it. --%>
<%@ Page Language="C#" Inherits="Welririx.UI.Web.DataViewPage" %>
