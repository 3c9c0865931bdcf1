#!/usr/bin/env bash
# Builds LT and serves it on http://127.0.0.1:$PORT (default 8080): fastcgi-mono-server4 behind nginx, with the
# SQL Server stand-in (stubs/SqlServer) on 127.0.0.1:14330.
#   ./lt.sh start   serve until stopped (Ctrl-C)
#   ./lt.sh test    serve fresh data, run the tests in tests/, stop
set -eu
cd "$(dirname "$0")"
PORT=${PORT:-8080}
RUN=/tmp/lt-run
export MONO_IOMAP=all
missing=$(for p in mono-complete mono-fastcgi-server4 nginx-light curl; do dpkg -s $p >/dev/null 2>&1 || echo $p; done)
if [ -n "$missing" ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
dotnet build -v q src
dotnet build -v q stubs/SqlServer
[ "${1:-start}" = test ] && rm -rf $RUN /tmp/ERPFILES/OF/LT
mkdir -p $RUN /tmp/ERPFILES/OF/LT
trap 'kill $(jobs -p) 2>/dev/null' EXIT
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 14330 $RUN/lt.db db/schema.sql &
fastcgi-mono-server4 /applications=/:$PWD/src /socket=tcp:127.0.0.1:14331 > $RUN/mono.log 2>&1 &
cat > $RUN/nginx.conf <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
  access_log off;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi;
  client_max_body_size 50m;
  server {
    listen 127.0.0.1:$PORT;
    root $PWD/src;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:14331;
    }
  }
}
CONF
nginx -e $RUN/nginx.log -c $RUN/nginx.conf &
for i in $(seq 120); do curl -sf -o /dev/null http://127.0.0.1:$PORT/main_pack.aspx && break; sleep 1; done
echo "LT: http://127.0.0.1:$PORT/_default.aspx?pcursys=OF&pcurmodu=LT"
if [ "${1:-start}" = test ]; then
  LT_URL=http://127.0.0.1:$PORT/ dotnet test tests
else
  wait
fi
