/* Stand-in for the modem-signal lines of a real serial port: lets TIOCMGET/TIOCMSET/TIOCMBIS/
 * TIOCMBIC succeed on a pseudo-terminal (which has no such lines), so Mono's SerialPort.Open
 * works on a socat pty pair. Loaded with LD_PRELOAD by the tests. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        errno = 0;
        return 0;
    }
    return rc;
}
