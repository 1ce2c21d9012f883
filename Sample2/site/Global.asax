<%@ Application Codebehind="Global.asax.cs" Inherits="Sample2.Global" %>
