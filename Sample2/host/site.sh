#!/usr/bin/env bash
# Serves the sample site (Sample2/site) with nginx and mono-fastcgi-server4 on 127.0.0.1.
#   site.sh start   builds nothing; starts Xvfb, the FastCGI server and nginx, and waits for a 200 from WebForm1.aspx
#   site.sh stop    stops all three
# HTTP_PORT (default 8080), FCGI_PORT (default 9001) and DISPLAY_NUMBER (default 99) can be set.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
site=$(cd "$here/../site" && pwd)
run=${RUN_DIR:-$here/../../run}
HTTP_PORT=${HTTP_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9001}
DISPLAY_NUMBER=${DISPLAY_NUMBER:-99}

stop() {
  for p in nginx fastcgi xvfb; do
    if [ -f "$run/$p.pid" ]; then kill -TERM "$(cat "$run/$p.pid")" 2>/dev/null || true; rm -f "$run/$p.pid"; fi
  done
}

start() {
  stop
  mkdir -p "$run"
  run=$(cd "$run" && pwd)
  Xvfb ":$DISPLAY_NUMBER" -nolisten tcp >"$run/xvfb.log" 2>&1 &
  echo $! >"$run/xvfb.pid"
  export DISPLAY=":$DISPLAY_NUMBER" MONO_IOMAP=all
  fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:"$FCGI_PORT" >"$run/fastcgi.log" 2>&1 &
  echo $! >"$run/fastcgi.pid"
  sed -e "s|@RUN@|$run|g" -e "s|@SITE@|$site|g" -e "s|@HTTP_PORT@|$HTTP_PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" \
    "$here/nginx.conf.template" >"$run/nginx.conf"
  nginx -c "$run/nginx.conf" >"$run/nginx.log" 2>&1 &
  echo $! >"$run/nginx.pid"
  for i in $(seq 1 120); do
    code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$HTTP_PORT/WebForm1.aspx" || true)
    if [ "$code" = 200 ]; then echo "http://127.0.0.1:$HTTP_PORT/WebForm1.aspx"; return 0; fi
    sleep 0.5
  done
  echo "the site did not answer 200 (last: $code); see $run" >&2
  stop
  return 1
}

case "${1:-}" in
  start) start ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
