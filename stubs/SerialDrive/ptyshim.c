/* Part of the serial drive stand-in: lets Mono's SerialPort open a pty (socat's pair) as it would
 * a serial port. Preloaded into mono (LD_PRELOAD=.../ptyshim.so); built by start.sh with
 *   gcc -shared -fPIC -o bin/ptyshim.so ptyshim.c -ldl
 * - A pty has no modem lines: ioctl TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC fail on it with
 *   ENOTTY ("Inappropriate ioctl for device") and SerialPort.Open gives up. Here they succeed when
 *   the real call fails: TIOCMGET reports DSR, CTS and CD on, the others do nothing.
 * - A pty has no parity: the kernel drops PARENB, and glibc's tcsetattr then fails with EINVAL
 *   (USS runs 8E1). On a pty a request with parity is retried without it.
 * Every other call goes to the real function unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>

static int is_pty(int fd)
{
    struct stat st;
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode) && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc;

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CAR;
        errno = 0;
        return 0;
    }
    return rc;
}

int tcsetattr(int fd, int optional_actions, const struct termios *termios_p)
{
    static int (*real_tcsetattr)(int, int, const struct termios *);
    struct termios t;
    int rc;

    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    rc = real_tcsetattr(fd, optional_actions, termios_p);
    if (rc == -1 && errno == EINVAL && (termios_p->c_cflag & PARENB) && is_pty(fd)) {
        t = *termios_p;
        t.c_cflag &= ~(PARENB | PARODD);
        rc = real_tcsetattr(fd, optional_actions, &t);
    }
    return rc;
}
