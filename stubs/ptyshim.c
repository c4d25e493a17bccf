/* Stand-in for a USB serial cable's modem-control lines (LD_PRELOAD library).
 * Mono's SerialPort sets DTR and RTS with the TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC ioctls, which a
 * pseudo-terminal refuses with ENOTTY. Where the real call fails so, this answers with success
 * (TIOCMGET reports DSR, CTS and CD up), and a port whose lines were set drops the input it holds
 * at its next write, as a cable that was just opened holds no old bytes (a reply to the port's last
 * user can still come in just after the opening).
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

static char just_opened[4096];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, request, arg);
    if (r == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        else if (fd >= 0 && fd < (int)sizeof just_opened)
            just_opened[fd] = 1;
        errno = 0;
        return 0;
    }
    return r;
}

ssize_t write(int fd, const void *buf, size_t count)
{
    static ssize_t (*real)(int, const void *, size_t);
    if (!real)
        real = (ssize_t (*)(int, const void *, size_t))dlsym(RTLD_NEXT, "write");
    if (fd >= 0 && fd < (int)sizeof just_opened && just_opened[fd])
    {
        just_opened[fd] = 0;
        tcflush(fd, TCIFLUSH);
    }
    return real(fd, buf, count);
}
