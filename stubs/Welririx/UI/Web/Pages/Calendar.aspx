<%-- Stand-in for the Welririx platform (not the real product): the Calendar page; its class Welririx.UI.Web.CalendarPage builds it. --%>
<%@ Page Language="C#" Inherits="Welririx.UI.Web.CalendarPage" %>
