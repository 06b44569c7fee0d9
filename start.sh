#!/usr/bin/env bash
# Installs what is missing, builds, then starts the AMS stand-in, fastcgi-mono-server4 and nginx
# serving http://127.0.0.1:8080/ until Ctrl-C.
set -e
cd "$(dirname "$0")"
{ command -v mono && command -v nginx && command -v fastcgi-mono-server4; } >/dev/null || { apt-get update && apt-get install -y mono-devel nginx mono-fastcgi-server4; }
dotnet build src/CityWorksAPI/CityWorksAPI.csproj
dotnet build stubs/AmsServer/AmsServer.csproj
export MONO_IOMAP=all
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
  server {
    listen 127.0.0.1:8080;
    access_log off;
    root $PWD/src/CityWorksAPI;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
trap 'kill 0' EXIT
mono stubs/AmsServer/bin/Debug/net48/AmsServer.exe &
(cd src/CityWorksAPI && fastcgi-mono-server4 /applications=/:. /socket=tcp:127.0.0.1:9000) &
nginx -c "$run/nginx.conf" -p "$run"
