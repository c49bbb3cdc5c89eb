/* Stand-in for the modem lines (DTR/RTS/CTS...) of a real serial port: an LD_PRELOAD library
 * that lets the TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC ioctls succeed on a pseudo-terminal,
 * which has no modem lines, so that Mono's SerialPort.Open() works on the wmd-unit pty. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list ap;
	va_start(ap, request);
	void *arg = va_arg(ap, void *);
	va_end(ap);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	int r = real_ioctl(fd, request, arg);
	if (r == -1 && (errno == ENOTTY || errno == EINVAL)
			&& (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET)
			*(int *)arg = 0;
		return 0;
	}
	return r;
}
