/* ptyserial.c - LD_PRELOAD stand-in for a serial line's modem-control lines, for ptys only.
 *
 * A pseudo-terminal has no DTR/RTS/CTS/DSR/CD lines, so the TIOCM* ioctls fail on it
 * (ENOTTY) and Mono's SerialPort.Open() gives up with "Inappropriate ioctl for device".
 * On a pty slave (Unix98, device major 136-143) this shim answers those requests itself:
 * setting/clearing lines succeeds and does nothing, TIOCMGET reports CTS, DSR and CD up.
 *
 * Second job: Linux does not wake a thread blocked in poll() when another thread closes
 * the fd, so Mono's SerialPort.Read (ReadTimeout -1) would stay blocked after Close() and
 * could later read from a reopened port that got the same fd number. For a single pty fd,
 * poll() here waits in short slices and, once this process has closed that fd, reports it
 * as POLLNVAL (no data); Mono's Read then throws TimeoutException.
 *
 * Everything else goes to the real functions.
 * Build: gcc -shared -fPIC -O2 -o libptyserial.so ptyserial.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <poll.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

#define SLICE_MS 50
#define MAX_FD 4096
static unsigned closes[MAX_FD]; /* per fd number: how often this process closed a pty on it */

static int is_pty(int fd)
{
    struct stat st;
    return fd >= 0 && fd < MAX_FD && fstat(fd, &st) == 0 && S_ISCHR(st.st_mode)
        && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if ((req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC) && is_pty(fd)) {
        if (req == TIOCMGET)
            *(int *)arg = TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        return 0;
    }
    if (!real)
        real = dlsym(RTLD_NEXT, "ioctl");
    return real(fd, req, arg);
}

int close(int fd)
{
    static int (*real)(int);
    if (!real)
        real = dlsym(RTLD_NEXT, "close");
    if (is_pty(fd))
        __atomic_add_fetch(&closes[fd], 1, __ATOMIC_SEQ_CST);
    return real(fd);
}

int poll(struct pollfd *fds, nfds_t nfds, int timeout)
{
    static int (*real)(struct pollfd *, nfds_t, int);
    if (!real)
        real = dlsym(RTLD_NEXT, "poll");
    if (nfds != 1 || timeout == 0 || !is_pty(fds->fd))
        return real(fds, nfds, timeout);
    int fd = fds->fd;
    unsigned seen = __atomic_load_n(&closes[fd], __ATOMIC_SEQ_CST);
    for (;;) {
        int slice = (timeout < 0 || timeout > SLICE_MS) ? SLICE_MS : timeout;
        int r = real(fds, 1, slice);
        if (__atomic_load_n(&closes[fd], __ATOMIC_SEQ_CST) != seen) {
            fds->revents = POLLNVAL; /* closed meanwhile: no data, whatever the fd is now */
            return 1;
        }
        if (r != 0)
            return r;
        if (timeout > 0 && (timeout -= slice) <= 0)
            return 0;
    }
}
