/* Stand-in for the wireless master unit on its serial port (001 WMDSerial): opens a
 * pseudo-terminal, prints the path of its port side (e.g. /dev/pts/3) on stdout and answers each
 * NUL-ended command on it: RFD:010 with the network state, RFD:900 with type and version,
 * RFD:999 (enter firmware update) with OK, anything else with an error; each reply ends in a NUL.
 * Runs until it is killed, or until its stdin closes when that is a pipe. */
#define _GNU_SOURCE
#include <fcntl.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <termios.h>
#include <unistd.h>

static const char *reply_to(const char *cmd)
{
	if (strcmp(cmd, "RFD:010") == 0)
		return "NETWORK_STATE:1\r\n";
	if (strcmp(cmd, "RFD:900") == 0)
		return "TYPE:MASTER\r\nWMD-V1.2\r\n";
	if (strcmp(cmd, "RFD:999") == 0)
		return "OK\r\n";
	return "ERR:UNKNOWN COMMAND\r\n";
}

int main(void)
{
	struct termios tio;
	struct stat st;
	char cmd[256], buf[256];
	size_t len = 0;
	int master = posix_openpt(O_RDWR | O_NOCTTY);
	if (master < 0 || grantpt(master) || unlockpt(master))
		return perror("pty"), 1;
	/* keeping the port side open ourselves lets clients open and close it freely */
	int port = open(ptsname(master), O_RDWR | O_NOCTTY);
	if (port < 0 || tcgetattr(port, &tio))
		return perror(ptsname(master)), 1;
	cfmakeraw(&tio);
	tcsetattr(port, TCSANOW, &tio);
	printf("%s\n", ptsname(master));
	fflush(stdout);
	struct pollfd fds[2] = { { master, POLLIN, 0 }, { 0, POLLIN, 0 } };
	int watch_stdin = fstat(0, &st) == 0 && S_ISFIFO(st.st_mode);
	while (poll(fds, watch_stdin ? 2 : 1, -1) > 0) {
		if (fds[1].revents) {
			if (read(0, buf, sizeof buf) <= 0)
				break;
			continue;
		}
		ssize_t n = read(master, buf, sizeof buf);
		for (ssize_t i = 0; i < n; i++) {
			if (buf[i] != 0) {
				if (len < sizeof cmd - 1)
					cmd[len++] = buf[i];
				continue;
			}
			cmd[len] = 0;
			len = 0;
			const char *reply = reply_to(cmd);
			if (write(master, reply, strlen(reply) + 1) < 0)
				return 1;
		}
	}
	return 0;
}
