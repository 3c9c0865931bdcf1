<%@ Page language="c#" Inherits="renrato.alroto.LT.aoflthpicsave" AutoEventWireup="false" %>
<html><head><title>Files</title></head>
<body>
<p><%=errno1 + errno2 == "99" ? "Saved." : (errno1 == "9" ? "" : "The picture was not saved. ") + (errno2 == "9" ? "" : "The attachment was not saved.")%></p>
<a href="<%=Server.HtmlEncode(Request["back"])%>">Back to the thread</a>
</body></html>
