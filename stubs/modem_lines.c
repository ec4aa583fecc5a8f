/* Stand-in for a serial port's modem lines, loaded with LD_PRELOAD only for runs against the
   pseudo-terminal stand-in (stubs/serial_link.sh): a pty has no modem lines, and Mono's
   SerialPort.Open() fails without them. When the real ioctl fails with ENOTTY, TIOCMGET, TIOCMSET,
   TIOCMBIS and TIOCMBIC are answered from a remembered value; every other call passes through. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int modem_lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    va_start(args, request);
    int *arg = va_arg(args, int *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *)) dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY)
        switch (request)
        {
            case TIOCMGET: *arg = modem_lines; return 0;
            case TIOCMSET: modem_lines = *arg; return 0;
            case TIOCMBIS: modem_lines |= *arg; return 0;
            case TIOCMBIC: modem_lines &= ~*arg; return 0;
        }
    return result;
}
