#!/usr/bin/env bash
# The build-and-test command: prepares the machine, builds, starts the stand-in server, runs the
# xunit tests under Mono on Xvfb, stops the server. Prints "N passed, N failed" last.
export GOOGLE_STANDIN_DATA=$(mktemp -d)
source "$(dirname "$0")/prepare.sh" || exit 1
trap 'kill $SERVER_PID 2>/dev/null; rm -rf "$GOOGLE_STANDIN_DATA"' EXIT
RUNNER=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
# The program's managers load GDrive.Reader.dll and GDrive.Writer.dll from Application.StartupPath,
# the runner's folder: the runner runs from a copy beside the tests, where both plug-ins are.
TESTS=tests/GDriveMigration.Tests/bin/Debug
cp -n "$(dirname "$RUNNER")"/* $TESTS/
xvfb-run -a -s "-screen 0 1280x900x24" mono $TESTS/xunit.console.exe $TESTS/GDriveMigration.Tests.dll -noshadow -parallel none | tee /tmp/xunit-$$.log
status=${PIPESTATUS[0]}
read -r total failed errors skipped < <(sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \3 \2 \4/p' /tmp/xunit-$$.log | tail -1)
rm -f /tmp/xunit-$$.log
echo "$(( ${total:-0} - ${failed:-0} - ${errors:-0} - ${skipped:-0} )) passed, $(( ${failed:-0} + ${errors:-0} )) failed"
[ "${total:-0}" -gt 0 ] && exit $status || exit 1
