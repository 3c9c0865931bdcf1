<%@ Page language="c#" Inherits="renrato.alroto.LT.aofltiedit" AutoEventWireup="false" %>
<html><head><title>Reply</title><script src="lt.js"></script></head>
<body>
<h1>Reply</h1>
<form id="f" method="post" enctype="multipart/form-data" action="aoflthpicsave.aspx">
<textarea name="ltidesc" rows="10" cols="70"></textarea><br>
Vote <select name="votenum"><option>0</option><option>1</option><option>2</option><option>3</option><option>4</option><option>5</option></select><br>
Picture (.gif .jpg .bmp, at most <%=picsize%> KB; 0: no limit) <input type="file" name="file1"> <span id="pic"></span><br>
Attachment (at most <%=filesize%> KB) <input type="file" name="file2"> <span id="att"></span><br>
<button>Save</button> <button type="button" id="del">Delete</button>
</form>
<a href="aofltieditlist.aspx?ltno=<%=Server.UrlEncode(ltno)%>">Back</a>
<script>
var userno = <%=HttpUtility.JavaScriptStringEncode((string)Session["USERNO"], true)%>;
var ltno = <%=HttpUtility.JavaScriptStringEncode(ltno, true)%>, seqno = <%=HttpUtility.JavaScriptStringEncode(seqno, true)%>;
var f = document.forms.f, back = 'aofltieditlist.aspx?ltno=' + encodeURIComponent(ltno);
var r = seqno ? ltGet('winno=lt_lt_rep&seqno=' + encodeURIComponent(seqno))[0] || {} : {};
f.ltidesc.value = r.ltidesc || '';
document.getElementById('pic').textContent = r.picname1 || '';
document.getElementById('att').textContent = r.picname2 || '';
f.onsubmit = function () {
  if (!ltSizeOk(f, <%=picsize%>, <%=filesize%>)) return false;
  var key = ltSave('lt_lt_do', { leditmode: seqno ? 2 : 1, seqno: seqno, ltno: ltno, ltidesc: f.ltidesc.value, userno: userno, votenum: f.votenum.value });
  if (key) ltSend(f, 2, key, r.picname1, r.picname2, back);
  return false;
};
document.getElementById('del').onclick = function () {
  if (seqno && confirm('Delete this reply?') && ltSave('lt_lt_do', { leditmode: 3, seqno: seqno })) location.href = back;
};
</script>
</body></html>
