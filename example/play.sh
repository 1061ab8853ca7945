#!/bin/sh
# Plays the mobile scene: starts the content server from stubs/ on this machine, then the host,
# which reads its commands on standard input. Saves go to ./save (or $CARL_DATA).
cd "$(dirname "$0")/.." || exit 1
PORT=${CARL_PORT:-8000}
python3 -m http.server "$PORT" --bind 127.0.0.1 --directory stubs/content >/dev/null 2>&1 &
SERVER=$!
trap 'kill $SERVER' EXIT
out=$(dotnet build example --nologo -v q 2>&1) || { echo "$out"; exit 1; }
CARL_CONTENT_URL=${CARL_CONTENT_URL:-http://127.0.0.1:$PORT} dotnet run --no-build --project example
