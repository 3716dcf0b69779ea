#!/usr/bin/env bash
# Starts the game server stand-in on a free loopback port, then the host example with http_proxy
# pointed at it; typed commands go to the example (see README). The server stops with the example.
# The game's logs (Unity's Debug.Log) go to .persistent/game.log, the server's to .persistent/server.log.
set -euo pipefail
cd "$(dirname "$0")"
command -v mono >/dev/null || { echo "Mono is needed: apt-get install -y mono-complete" >&2; exit 1; }
dotnet build example/Example.csproj -nologo -v q >/dev/null
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q >/dev/null
mkdir -p .persistent
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mono stubs/GameServer/bin/Debug/net48/GameServer.exe "$port" stubs/GameServer .persistent/server > .persistent/server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
UNITY_DATA_PATH="$PWD" UNITY_PERSISTENT_DATA_PATH="${UNITY_PERSISTENT_DATA_PATH:-$PWD/.persistent/device}" \
  http_proxy="http://127.0.0.1:$port" mono example/bin/Debug/net48/Example.exe "$@" 2>> .persistent/game.log
