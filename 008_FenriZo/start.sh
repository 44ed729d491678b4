#!/usr/bin/env bash
# Builds the web service, copies it into site/bin and serves site/ on 127.0.0.1 through
# fastcgi-mono-server4 behind nginx. Runs in the foreground; Ctrl-C or SIGTERM stops both.
# Settings: CCS_PORT (nginx, default 8080), CCS_FASTCGI_PORT (fastcgi-mono-server4, default 9000).
set -euo pipefail

here="$(cd "$(dirname "$0")" && pwd)"
port="${CCS_PORT:-8080}"
fastcgi_port="${CCS_FASTCGI_PORT:-9000}"
site="$here/site"
run="$here/.run"

dotnet build "$here/WebService.csproj" -c Release -nologo -v q
mkdir -p "$site/bin" "$run/temp"
cp "$here/bin/Release/net48/WebService.dll" "$site/bin/"

cat > "$run/nginx.conf" <<CONF
worker_processes 1;
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run/temp/body;
    fastcgi_temp_path $run/temp/fastcgi;
    proxy_temp_path $run/temp/proxy;
    uwsgi_temp_path $run/temp/uwsgi;
    scgi_temp_path $run/temp/scgi;
    server {
        listen 127.0.0.1:$port;
        root $site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$fastcgi_port;
        }
    }
}
CONF

pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait; }
trap stop EXIT
trap 'exit 0' INT TERM

fastcgi-mono-server4 /applications=/:"$site/" /socket=tcp:127.0.0.1:"$fastcgi_port" &
pids+=($!)
nginx -c "$run/nginx.conf" -p "$run" -e "$run/nginx-error.log" &
pids+=($!)
echo "CCS: http://127.0.0.1:$port/CCS.asmx (stop with Ctrl-C)"
wait -n
