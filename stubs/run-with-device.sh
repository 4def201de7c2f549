#!/bin/bash
# Linux+Mono glue, not part of the product: builds the configuration tool and the stand-ins,
# starts the stand-in logger on /dev/ttyUSB0 and runs the tool through the Launcher (which
# raises DataReceived, as Mono does not) under glue.sh; stops the logger when the tool exits.
set -e
here=$(cd "$(dirname "$0")" && pwd)
root=$(dirname "$here")
dotnet build "$root/src" -nologo -v q
dotnet build "$here/Launcher" -nologo -v q
dotnet build "$here/LoggerStandIn" -nologo -v q
trap '"$here/logger.sh" stop' EXIT
"$here/logger.sh" start
x=()
[ -n "$DISPLAY" ] || x=(xvfb-run -a)
"${x[@]}" "$here/glue.sh" mono "$here/Launcher/bin/Debug/net48/Launcher.exe" \
    "$root/src/bin/Debug/net48/数据记录仪配置工具.exe"
