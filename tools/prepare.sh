#!/usr/bin/env bash
# Shared by check.sh and start.sh: installs what the machine lacks, maps the connectivity
# probe's host when it does not resolve, builds the solution and starts the stand-in Google
# server (stubs/GoogleServer) on 127.0.0.1:8790 with its data under $GOOGLE_STANDIN_DATA.
cd "$(dirname "${BASH_SOURCE[0]}")/.."
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null || ! command -v xdg-open >/dev/null; then
    export DEBIAN_FRONTEND=noninteractive
    { apt-get update -qq && apt-get install -y -qq mono-complete xvfb xauth xdg-utils; } >/dev/null || exit 1
fi
# The reader's and the writer's connectivity probe resolves www.google.com.
getent hosts www.google.com >/dev/null || echo "127.0.0.1 www.google.com" >> /etc/hosts
dotnet build GDriveMigration.sln -nologo -v q -clp:ErrorsOnly || exit 1
export MONO_IOMAP=all
export GOOGLE_STANDIN_URL=${GOOGLE_STANDIN_URL:-http://127.0.0.1:8790/}
mkdir -p "$GOOGLE_STANDIN_DATA"
mono stubs/GoogleServer/bin/Debug/GoogleServer.exe "$GOOGLE_STANDIN_DATA" 8790 &
SERVER_PID=$!
for _ in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/8790) 2>/dev/null && break; sleep 0.2; done
