#!/usr/bin/env bash
# Starts the streaming API stand-in and the console device together; the device reads its
# commands from standard input. WATCHFLIX_API_PORT picks the API's loopback port (5080).
set -euo pipefail
cd "$(dirname "$0")"
port=${WATCHFLIX_API_PORT:-5080}
dotnet build Watchflix.slnx -v q -nologo
dotnet stubs/Watchflix.Api/bin/Debug/net10.0/Watchflix.Api.dll --urls "http://127.0.0.1:$port" >/dev/null &
api=$!
trap 'kill $api' EXIT
until (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do kill -0 $api; sleep 0.2; done
WATCHFLIX_API_URL="http://127.0.0.1:$port" dotnet stubs/Watchflix.Device/bin/Debug/net10.0/Watchflix.Device.dll
