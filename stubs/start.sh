#!/usr/bin/env bash
# Starts the game server stand-in and the player on an input script (a fresh game: logo, title,
# name entry ... as a user sees it, printed as the engine's log and the scene changes).
# usage: stubs/start.sh [SCRIPT] [SAVE_DIR] [PLAYER OPTIONS...]     (defaults: stubs/Player/scripts/new-user.txt, ./save)
# The save folder keeps the device's data (preferences, databases) and the server's state, so a
# second run with the same folder starts the same user again. STATE=FILE keeps the server's state in
# FILE instead, so two save folders (two devices) can play against the same server.
set -euo pipefail
cd "$(dirname "$0")/.."
script=${1:-stubs/Player/scripts/new-user.txt}
save=${2:-save}
port=${PORT:-18080}
state=${STATE:-$save/server-state.json}
dotnet build stubs/Player/Player.csproj -nologo -v q >/dev/null
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q >/dev/null
mkdir -p "$save"
mono stubs/GameServer/bin/Debug/net48/GameServer.exe --port "$port" --state "$state" > "$save/server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
http_proxy=http://127.0.0.1:$port mono --debug stubs/Player/bin/Debug/net48/Player.exe --save "$save" --script "$script" "${@:3}"
