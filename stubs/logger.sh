#!/bin/bash
# Linux+Mono glue, not part of the product: starts/stops the stand-in logger (LoggerStandIn)
# behind a socat pty linked at /dev/ttyUSB0, where the program's port scan finds it.
# Each start gives a fresh, never-written logger.
set -e
here=$(cd "$(dirname "$0")" && pwd)
run=$here/bin/logger
exe=$here/LoggerStandIn/bin/Debug/net48/LoggerStandIn.exe
case "$1" in
start)
    "$0" stop
    [ -f "$exe" ] || dotnet build "$here/LoggerStandIn" -v q -nologo >&2
    mkdir -p "$run"
    socat pty,link=/dev/ttyUSB0,raw,echo=0 EXEC:"mono $exe" </dev/null >"$run/log" 2>&1 &
    echo $! >"$run/socat.pid"
    # the logger writes "ready" to stderr (into the log) once it is running
    for _ in $(seq 200); do [ -e /dev/ttyUSB0 ] && grep -q ready "$run/log" && exit 0; sleep 0.1; done
    echo "logger.sh: the logger did not come up; see $run/log" >&2; exit 1
    ;;
stop)
    if [ -f "$run/socat.pid" ]; then
        kill "$(cat "$run/socat.pid")" 2>/dev/null || true   # the logger exits on EOF
        rm -f "$run/socat.pid"
    fi
    for _ in $(seq 50); do [ -e /dev/ttyUSB0 ] || break; sleep 0.1; done
    ;;
*) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
