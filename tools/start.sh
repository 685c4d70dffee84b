#!/usr/bin/env bash
# The start command: the stand-in Google server first (data kept in ./standin-data, or
# $GOOGLE_STANDIN_DATA), then the program under Mono, on Xvfb when there is no display.
export GOOGLE_STANDIN_DATA=${GOOGLE_STANDIN_DATA:-$PWD/standin-data}
source "$(dirname "$0")/prepare.sh" || exit 1
trap 'kill $SERVER_PID 2>/dev/null' EXIT
cd WindowsFormsApplication_DSevComp/bin/Debug
if [ -n "${DISPLAY:-}" ]; then mono WindowsFormsApplication_DSevComp.exe
else xvfb-run -a -s "-screen 0 1280x900x24" mono WindowsFormsApplication_DSevComp.exe; fi
