#!/bin/bash
# Linux+Mono glue, not part of the product: runs CMD... with what Mono's SerialPort needs here:
# the ioctl shim preloaded (ptys refuse Mono's modem-line ioctls) and upper-cased /DEV/...
# links, because the program upper-cases port names (a Windows COM habit) before opening them.
set -e
here=$(cd "$(dirname "$0")" && pwd)
shim=$here/bin/ioctl_shim.so
if [ ! -f "$shim" ] || [ "$here/ioctl_shim.c" -nt "$shim" ]; then
    mkdir -p "$here/bin"
    gcc -shared -fPIC -o "$shim" "$here/ioctl_shim.c" -ldl
fi
export LD_PRELOAD="$shim${LD_PRELOAD:+:$LD_PRELOAD}"
mkdir -p /DEV
for p in /dev/ttyS* /dev/ttyUSB* /dev/ttyACM* /dev/ttyUSB0; do
    [ "$p" = /dev/ttyUSB0 ] || [ -e "$p" ] || continue
    ln -sfn "$p" "/DEV/$(basename "$p" | tr a-z A-Z)"
done
exec "$@"
