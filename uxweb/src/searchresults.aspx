<%@ Page Language="C#" AutoEventWireup="false" Inherits="uxweb.searchresults" %>
<html>
<head><title>Search results</title></head>
<body>
	<form runat="server">
		<asp:Label id="Label1" runat="server">Search</asp:Label>
		<asp:TextBox id="txtSearch2" runat="server" />
		<asp:ImageButton id="btnSearch2" runat="server" AlternateText="Search" />
		<p><asp:Label id="lblResults" runat="server" /></p>
		<asp:Xml id="Xml1" runat="server" />
	</form>
</body>
</html>
