#!/usr/bin/env bash
# Starts the web service stand-in and the business app host on this machine. The app's server hosts
# reach the stand-in through STANDIN_HOSTS; PlayerPrefs are kept in $STANDIN_PLAYERPREFS between starts.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${STANDIN_SERVER_PORT:-5080}
base=http://127.0.0.1:$port
dotnet build stubs/Server/Server.csproj -nologo -v q >&2
dotnet build example/Example.csproj -nologo -v q >&2
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --port "$port" >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.2; done
export STANDIN_HOSTS="m.service-host.example=$base;m.service.example=$base;www.baidu.com=$base"
export STANDIN_PLAYERPREFS=${STANDIN_PLAYERPREFS:-$HOME/.standin-business/prefs.json}
mkdir -p "$(dirname "$STANDIN_PLAYERPREFS")"
dotnet example/bin/Debug/net10.0/Example.dll
