<%@ Page language="c#" Inherits="renrato.alroto.LT.aoflthReply" AutoEventWireup="false" %>
<html><head><title>Threads</title><script src="lt.js"></script></head>
<body>
<h1><%=Server.HtmlEncode(lttopdesc)%></h1>
<table id="list"></table>
<a href="aoflttopReply.aspx">Back</a>
<script>
var userno = <%=HttpUtility.JavaScriptStringEncode((string)Session["USERNO"], true)%>;
var lttopno = <%=HttpUtility.JavaScriptStringEncode(lttopno, true)%>, lttopdesc = <%=HttpUtility.JavaScriptStringEncode(lttopdesc, true)%>;
ltList('list', ltGet('winno=lt_lt_do&userno=' + encodeURIComponent(userno) + '&ltno=' + encodeURIComponent(lttopno)), function (r) {
  return '<tr><td><a href="aofltieditlist.aspx?ltno=' + r.ltno + '&lttopdesc=' + encodeURIComponent(lttopdesc) + '">' + esc(r.lttitle) +
    '</a></td><td>' + esc(r.username || r.userno) + '</td><td>' + esc(r.createdt) + '</td></tr>';
});
</script>
</body></html>
