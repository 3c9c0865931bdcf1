-- LT, the discussion board: topics, threads, replies, votes, registrations and settings.
create table aoflttop (lttopno nvarchar(20) not null primary key, lttopdesc nvarchar(200))
GO
create table aoflth (ltno int not null primary key, lttopno nvarchar(20), lttitle nvarchar(200), ltdesc nvarchar(4000), userno nvarchar(20),
  createdt datetime, seqno int, pictype1 nvarchar(100), picname1 nvarchar(100), pictype2 nvarchar(100), picname2 nvarchar(100))
GO
create table aoflti (seqno int not null primary key, ltno int, ltidesc nvarchar(4000), userno nvarchar(20), createdt datetime,
  lbtext nvarchar(100), ldatetime datetime, modiby nvarchar(20), pictype1 nvarchar(100), picname1 nvarchar(100), pictype2 nvarchar(100), picname2 nvarchar(100))
GO
create table aofltvote (ltno int, userno nvarchar(20), votenum int)
GO
create table aofltreg (userno nvarchar(20) not null primary key, username nvarchar(50), email nvarchar(100))
GO
create table aofltrgt (userno nvarchar(20), picsize int, filesize int, edate datetime)
GO
create view aoflth_v as select h.*, t.lttopdesc, r.username, r.email
  from aoflth h left join aoflttop t on t.lttopno = h.lttopno left join aofltreg r on r.userno = h.userno
GO
create view aoflti_v as select i.*, r.username, r.email from aoflti i left join aofltreg r on r.userno = i.userno
GO
