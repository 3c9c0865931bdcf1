<%@ Page language="c#" Inherits="renrato.alroto.LT.aoflttopReply" AutoEventWireup="false" %>
<html><head><title>Topics</title><script src="lt.js"></script></head>
<body>
<h1>Topics</h1>
<table id="list"></table>
<a href="main_pack.aspx">Back</a>
<script>
var userno = <%=HttpUtility.JavaScriptStringEncode((string)Session["USERNO"], true)%>;
ltList('list', ltGet('userno=' + encodeURIComponent(userno) + '&ltno='), function (r) {
  return '<tr><td><a href="aoflthReply.aspx?lttopno=' + encodeURIComponent(r.lttopno) + '&lttopdesc=' + encodeURIComponent(r.lttopdesc || '') + '">' +
    esc(r.lttopno) + '</a></td><td>' + esc(r.lttopdesc) + '</td></tr>';
});
</script>
</body></html>
