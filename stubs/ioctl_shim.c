/* Linux/Mono glue, not part of the product: LD_PRELOAD library for Mono's SerialPort on a
   pseudo-terminal (the stand-in logger's socat pty). Ptys refuse the modem-line ioctls Mono
   uses on Open (ENOTTY); answer those with success ("no lines set" for TIOCMGET). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, req, arg);
    if (r == -1 && errno == ENOTTY &&
        (req == TIOCMGET || req == TIOCMBIS || req == TIOCMBIC || req == TIOCMSET)) {
        if (req == TIOCMGET && arg) *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return r;
}
