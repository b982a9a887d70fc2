#!/usr/bin/env bash
# The Incident module's commands: install | build | test | run  (see README.md)
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
XUNIT=xunit.runner.console/2.9.3/tools/net48/xunit.console.exe

install() {
  local missing=()
  command -v mono >/dev/null && command -v mcs >/dev/null || missing+=(mono-devel)
  command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
  command -v nginx >/dev/null || missing+=(nginx)
  if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}"
  fi
}

build() {
  dotnet build tests/Welririx.Incident.Tests.csproj -nologo -v q -clp:ErrorsOnly
}

test_() {
  build
  local packages=${NUGET_PACKAGES:-$HOME/.nuget/packages}
  local out; out=$(mktemp -d)
  local rc=0
  mono "$packages/$XUNIT" tests/bin/Debug/net48/Welririx.Incident.Tests.dll -noshadow -xml "$out/results.xml" "$@" || rc=$?
  python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find('assembly')
    print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed")
except Exception as e:
    print("0 passed, 1 failed"); sys.exit(1)
PY
  return $rc
}

run() {
  local port=${PORT:-8080} fcgi=${FCGI_PORT:-$(( ${PORT:-8080} + 1000 ))}
  local scratch; scratch=$(mktemp -d)
  mkdir -p "$scratch/tmp"
  cat > "$scratch/nginx.conf" <<CONF
worker_processes 1;
daemon off;
pid $scratch/nginx.pid;
error_log $scratch/error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $scratch/tmp; proxy_temp_path $scratch/tmp; fastcgi_temp_path $scratch/tmp;
  uwsgi_temp_path $scratch/tmp; scgi_temp_path $scratch/tmp;
  server {
    listen 127.0.0.1:$port;
    location / {
      root $ROOT/web;
      index Default.aspx;
      fastcgi_index Default.aspx;
      fastcgi_pass 127.0.0.1:$fcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
  fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:$fcgi /printlog=false &
  local fpid=$!
  nginx -c "$scratch/nginx.conf" -p "$scratch" &
  local npid=$!
  trap 'kill $npid $fpid 2>/dev/null; wait 2>/dev/null; rm -rf "$scratch"' EXIT INT TERM
  echo "Serving http://127.0.0.1:$port/ (Ctrl-C stops)"
  wait
}

case "${1:-}" in
  install) install ;;
  build) build ;;
  test) shift; test_ "$@" ;;
  run) build; run ;;
  serve) run ;;  # run without building: the job tests start the site this way
  *) echo "usage: $0 install|build|test|run" >&2; exit 2 ;;
esac
