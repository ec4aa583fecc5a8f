#!/usr/bin/env bash
# Installs what the program needs, builds it, then runs the tests under Xvfb (bash run.sh test) or
# starts the program on the current display against the serial stand-in in stubs/ (bash run.sh start).
set -eo pipefail
cd "$(dirname "$0")"
dpkg -s mono-devel libgdiplus xvfb xauth socat gcc > /dev/null 2>&1 || { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel libgdiplus xvfb xauth socat gcc; }
dotnet build tests/SPC_UI.Tests && dotnet build stubs/Controller_Stub
gcc -shared -fPIC -O2 -o stubs/modem_lines.so stubs/modem_lines.c -ldl
preload="env LD_PRELOAD=$PWD/stubs/modem_lines.so"
if [ "$1" = start ]; then
    bash stubs/serial_link.sh & link=$!
    $preload mono src/SPC_UI/bin/Debug/net48/SPC_UI.exe || true
    kill $link
else
    xvfb-run -a $preload mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
        tests/SPC_UI.Tests/bin/Debug/net48/SPC_UI.Tests.dll -noshadow | tee /tmp/spc_tests.log || status=$?
    awk '/Total:/ { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $5 + $7 " failed, " $9 " skipped" }' /tmp/spc_tests.log
    exit ${status:-0}
fi
