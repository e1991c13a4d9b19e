#!/usr/bin/env bash
# Builds and runs the tests with the stand-in mail server (stubs/smtp_server.py) running, then
# stops that server by its PID.
cd "$(dirname "$0")/.."
log=$(mktemp)
/usr/bin/python3 stubs/smtp_server.py >"$log" 2>&1 &
server=$!
trap 'kill $server; cat "$log"' EXIT
while ! grep -q listening "$log" && kill -0 $server 2>/dev/null; do sleep 0.2; done
dotnet test tests
