#!/usr/bin/env bash
# The start: builds, starts the web server stand-in on 127.0.0.1, then the game with http_proxy and
# https_proxy pointed at it. The game reads its input commands from standard input (see README).
#   GAME_SERVER_DATA            the server's version data file (default stubs/GameServer/version.json)
#   UNITY_PERSISTENT_DATA_PATH  the phone's data folder, where the save file lives (default .save/)
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v q player/Player.csproj >&2
dotnet build -nologo -v q stubs/GameServer/GameServer.csproj >&2
log=$(mktemp)
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --data "${GAME_SERVER_DATA:-stubs/GameServer/version.json}" > "$log" &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
for _ in $(seq 100); do grep -q listening "$log" && break; sleep 0.1; done
port=$(sed -n 's/.*127.0.0.1:\([0-9]*\).*/\1/p' "$log" | head -n 1)
export http_proxy="http://127.0.0.1:$port" https_proxy="http://127.0.0.1:$port" no_proxy=""
export UNITY_PERSISTENT_DATA_PATH="${UNITY_PERSISTENT_DATA_PATH:-$PWD/.save}"
dotnet player/bin/Debug/net10.0/Player.dll
sed -n '2,$p' "$log" >&2
