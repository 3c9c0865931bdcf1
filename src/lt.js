// LT's XML calls: reads from aoflthItem.aspx, writes to aoflthSave.aspx, files to aoflthpicsave.aspx.

// The rows that aoflthItem.aspx answers for the query, each an object of its columns.
function ltGet(query) {
  var x = new XMLHttpRequest();
  x.open('GET', 'aoflthItem.aspx?' + query, false);
  x.send();
  return Array.prototype.map.call(x.responseXML.getElementsByTagName('Table'), function (t) {
    var row = {};
    for (var c = t.firstElementChild; c; c = c.nextElementSibling) row[c.tagName] = c.textContent;
    return row;
  });
}

// Saves one record through aoflthSave.aspx; answers its key, or null after showing the error.
function ltSave(winno, record) {
  var doc = document.implementation.createDocument('', 'NewDataSet', null), t = doc.createElement('Table');
  for (var k in record) t.appendChild(doc.createElement(k)).textContent = record[k] == null ? '' : record[k];
  doc.documentElement.appendChild(t);
  var x = new XMLHttpRequest();
  x.open('POST', 'aoflthSave.aspx?winno=' + winno, false);
  x.send(doc);
  var rs = x.responseXML && x.responseXML.getElementsByTagName('rs')[0];
  if (!rs) alert(x.responseText);
  return rs ? rs.textContent : null;
}

function ltList(id, rows, html) {
  document.getElementById(id).innerHTML = rows.map(html).join('');
}

function esc(s) {
  return String(s == null ? '' : s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/"/g, '&quot;');
}

function downloadfile(seqno, name, download) {
  window.open('aofltdownload.aspx?FileName=' + encodeURIComponent(name) + '&Path=' + encodeURIComponent('OF\\LT') + '&download=' + download);
}

// false, after saying so, when the form's picture (file1) or attachment (file2) is larger than allowed (KB; 0: no limit).
function ltSizeOk(form, picsize, filesize) {
  var f1 = form.file1.files[0], f2 = form.file2.files[0];
  if ((f1 && picsize > 0 && f1.size > picsize * 1024) || (f2 && filesize > 0 && f2.size > filesize * 1024)) {
    alert('The file is larger than allowed: picture ' + picsize + ' KB, attachment ' + filesize + ' KB.');
    return false;
  }
  return true;
}

// Sends the chosen files of record `key` to aoflthpicsave.aspx, or goes straight back when none is chosen.
function ltSend(form, flag, key, fexist1, fexist2, back) {
  var f1 = form.file1.files[0], f2 = form.file2.files[0];
  if (!f1 && !f2) return location.href = back;
  var ext = function (f) { return f ? (/\.[^.]*$/.exec(f.name) || [''])[0] : ''; };
  var fields = { flag: flag, subltno: key, subpic1: f1 ? f1.name : '', subpic2: f2 ? f2.name : '',
    filetype1: ext(f1), filetype2: ext(f2), fexist1: fexist1 || '', fexist2: fexist2 || '', back: back };
  for (var k in fields) {
    var input = form.appendChild(document.createElement('input'));
    input.type = 'hidden';
    input.name = k;
    input.value = fields[k];
  }
  form.submit();
}
