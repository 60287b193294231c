#!/usr/bin/env bash
# Starts nginx (the CDN) on 127.0.0.1 over WORK/www and runs the package example on FOLDER.
# Usage: examples/pkg-demo.sh FOLDER [WORK]   (PORT sets nginx's port, 8089 by default)
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
src=$(realpath "$1"); work=$(realpath -m "${2:-demo-work}"); port=${PORT:-8089}
dotnet build -nologo -v q "$top/examples/PkgDemo/PkgDemo.csproj" >/dev/null
mkdir -p "$work/www"
printf 'daemon off; master_process off; pid nginx.pid; error_log stderr;\nevents {}\nhttp { access_log off; server { listen 127.0.0.1:%s; root www; } }\n' "$port" > "$work/nginx.conf"
nginx -p "$work" -c "$work/nginx.conf" &
trap "kill $!" EXIT
sleep 0.5
MONO_IOMAP=all mono "$top/examples/PkgDemo/bin/Debug/net48/PkgDemo.exe" "$src" "$work" "http://127.0.0.1:$port"
