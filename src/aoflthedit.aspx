<%@ Page language="c#" Inherits="renrato.alroto.LT.aoflthedit" AutoEventWireup="false" %>
<html><head><title>Thread</title><script src="lt.js"></script></head>
<body>
<h1><%=Server.HtmlEncode(lttopdesc)%>: thread</h1>
<form id="f" method="post" enctype="multipart/form-data" action="aoflthpicsave.aspx">
Title <input name="lttitle" size="60"><br>
<textarea name="ltdesc" rows="10" cols="70"></textarea><br>
Picture (.gif .jpg .bmp, at most <%=picsize%> KB; 0: no limit) <input type="file" name="file1"> <span id="pic"></span><br>
Attachment (at most <%=filesize%> KB) <input type="file" name="file2"> <span id="att"></span><br>
<button>Save</button> <button type="button" id="del">Delete</button>
</form>
<a href="aoflttopedit.aspx?lttopno=<%=Server.UrlEncode(lttopno)%>">Back</a>
<script>
var userno = <%=HttpUtility.JavaScriptStringEncode((string)Session["USERNO"], true)%>;
var ltno = <%=HttpUtility.JavaScriptStringEncode(ltno, true)%>, lttopno = <%=HttpUtility.JavaScriptStringEncode(lttopno, true)%>;
var f = document.forms.f, topic = 'lttopno=' + encodeURIComponent(lttopno) + '&lttopdesc=' + encodeURIComponent(<%=HttpUtility.JavaScriptStringEncode(lttopdesc, true)%>);
var r = ltno ? ltGet('winno=lt_lt_set&userno=' + encodeURIComponent(userno) + '&ltno=' + encodeURIComponent(ltno))[0] || {} : {};
f.lttitle.value = r.lttitle || '';
f.ltdesc.value = r.ltdesc || '';
document.getElementById('pic').textContent = r.picname1 || '';
document.getElementById('att').textContent = r.picname2 || '';
f.onsubmit = function () {
  if (!ltSizeOk(f, <%=picsize%>, <%=filesize%>)) return false;
  var key = ltSave('lt_lt_set', { leditmode: ltno ? 2 : 1, ltno: ltno, lttopno: lttopno, lttitle: f.lttitle.value, ltdesc: f.ltdesc.value, userno: userno });
  if (key) ltSend(f, 1, key, r.picname1, r.picname2, 'aoflthedit.aspx?ltno=' + key + '&' + topic);
  return false;
};
document.getElementById('del').onclick = function () {
  if (ltno && confirm('Delete this thread with its replies?') && ltSave('lt_lt_set', { leditmode: 3, ltno: ltno }))
    location.href = 'aoflttopedit.aspx?lttopno=' + encodeURIComponent(lttopno);
};
</script>
</body></html>
