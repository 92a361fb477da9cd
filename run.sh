#!/usr/bin/env bash
# Starts the app: builds the solution, starts the server stand-in (stubs/Backend) on 127.0.0.1 (port 5080, else the
# next free one), runs the console host (the phone) against it on this terminal's input, and stops the server when
# the host quits. Build and server output go to stderr, the screens to stdout.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build GaltaNia.sln -nologo -v q >&2
port=5080
while (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do port=$((port + 1)); done
dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll --urls "http://127.0.0.1:$port" >&2 &
server=$!
trap 'kill $server 2>/dev/null; wait $server 2>/dev/null || true' EXIT
for i in $(seq 300); do
    (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break
    kill -0 $server 2>/dev/null && [ "$i" -lt 300 ] || { echo "the server did not start" >&2; exit 1; }
    sleep 0.1
done
GALTANIA_SERVER_URL="http://127.0.0.1:$port/" dotnet stubs/ConsoleHost/bin/Debug/net10.0/ConsoleHost.dll
