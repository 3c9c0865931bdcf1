<%@ Page language="c#" Inherits="renrato.alroto.LT.aofltaccbyedit" AutoEventWireup="false" %>
<html><head><title>LT settings</title></head>
<body>
<h1>Settings</h1>
<form method="post" action="aofltaccbyedit.aspx">
<input type="hidden" name="leditmode" value="2">
Person in charge <input name="ldoby" value="<%=Server.HtmlEncode(userno)%>"><br>
Largest picture (KB, 0: no limit) <input name="picsize" value="<%=Server.HtmlEncode(picsize)%>"><br>
Largest file (KB, 0: no limit) <input name="filesize" value="<%=Server.HtmlEncode(filesize)%>"><br>
Date <input name="edate" value="<%=Server.HtmlEncode(edate)%>"><br>
<button>Save</button> <button onclick="this.form.leditmode.value = '3'">Delete</button>
</form>
<a href="main_pack.aspx">Back</a>
</body></html>
