<%@ Page language="c#" Codebehind="WebForm1.aspx.cs" AutoEventWireup="false" Inherits="Sample2.WebForm1" %>
<%@ Register TagPrefix="gtp" Namespace="MelriLia.GTP.WEB" Assembly="MelriLia.GTP.WEB" %>
<html><head><title>WebForm1</title></head><body><form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="WebForm1.aspx">reload</asp:HyperLink>
<gtp:Gantt_ASP id="Gantt_ASP1" runat="server"></gtp:Gantt_ASP>
</form></body></html>
