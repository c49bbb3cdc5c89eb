/* Stand-in for the Windows kernel32 INI calls GetPrivateProfileString and
 * WritePrivateProfileString (imported by 001's and 002's iProfile.cs), built as libkernel32.so
 * so that Mono's DllImport("kernel32") finds it beside the assemblies.
 * Section and key names are case-insensitive; strings are passed through as bytes.
 * As on Windows, a '\' in the file's path separates folders. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **v; int n; } lines_t;

static void read_lines(const char *path, lines_t *l)
{
	FILE *f = fopen(path, "rb");
	char *buf = NULL;
	size_t cap = 0;
	ssize_t len;
	l->v = NULL;
	l->n = 0;
	if (!f)
		return;
	while ((len = getline(&buf, &cap, f)) >= 0) {
		while (len > 0 && (buf[len - 1] == '\n' || buf[len - 1] == '\r'))
			buf[--len] = 0;
		l->v = realloc(l->v, (l->n + 1) * sizeof(char *));
		/* a UTF-8 byte order mark at the start of the file is dropped */
		l->v[l->n] = strdup(l->n == 0 && strncmp(buf, "\xEF\xBB\xBF", 3) == 0 ? buf + 3 : buf);
		l->n++;
	}
	free(buf);
	fclose(f);
}

/* Copy of path into out (size cap) with each '\' made '/'. */
static const char *unix_path(const char *path, char *out, size_t cap)
{
	snprintf(out, cap, "%s", path);
	for (char *c = out; *c; c++)
		if (*c == '\\')
			*c = '/';
	return out;
}

static void free_lines(lines_t *l)
{
	for (int i = 0; i < l->n; i++)
		free(l->v[i]);
	free(l->v);
}

/* Trimmed copy of s[0..len) into out (size cap). */
static void trim_copy(char *out, size_t cap, const char *s, size_t len)
{
	while (len > 0 && isspace((unsigned char)*s)) { s++; len--; }
	while (len > 0 && isspace((unsigned char)s[len - 1])) len--;
	if (len >= cap) len = cap - 1;
	memcpy(out, s, len);
	out[len] = 0;
}

/* Section name of a "[name]" line into out, or 0 if the line is no section header. */
static int section_of(const char *line, char *out, size_t cap)
{
	while (isspace((unsigned char)*line)) line++;
	if (*line != '[')
		return 0;
	const char *end = strchr(line, ']');
	if (!end)
		return 0;
	trim_copy(out, cap, line + 1, end - line - 1);
	return 1;
}

/* Key of a "key=value" line into out and a pointer to its value, or NULL. */
static const char *key_of(const char *line, char *out, size_t cap)
{
	const char *eq = strchr(line, '=');
	const char *p = line;
	while (isspace((unsigned char)*p)) p++;
	if (!eq || *p == ';' || *p == '[')
		return NULL;
	trim_copy(out, cap, line, eq - line);
	return eq + 1;
}

/* Appends s and a NUL to a double-NUL-ended list; returns 0 when the buffer is full. */
static int list_add(char *buf, unsigned size, unsigned *pos, const char *s)
{
	size_t len = strlen(s);
	if (*pos + len + 2 > size) {
		size_t room = size - *pos >= 2 ? size - *pos - 2 : 0;
		memcpy(buf + *pos, s, room);
		*pos += room;
		buf[(*pos)++] = 0;
		buf[*pos] = 0;
		return 0;
	}
	memcpy(buf + *pos, s, len + 1);
	*pos += len + 1;
	return 1;
}

unsigned GetPrivateProfileString(const char *section, const char *key, const char *def,
	char *ret, unsigned size, const char *path)
{
	lines_t l;
	char name[1024], value[4096], file[4096];
	const char *v, *found = NULL;
	unsigned pos = 0;
	int in = 0, full = 0;
	if (!ret || size == 0)
		return 0;
	if (size == 1 && (!section || !key)) {
		ret[0] = 0;
		return 0;
	}
	read_lines(unix_path(path, file, sizeof file), &l);
	for (int i = 0; i < l.n && !found && !full; i++) {
		if (section_of(l.v[i], name, sizeof name)) {
			in = section && strcasecmp(name, section) == 0;
			if (!section)
				full = !list_add(ret, size, &pos, name);
		} else if (in && (v = key_of(l.v[i], name, sizeof name)) != NULL) {
			if (!key)
				full = !list_add(ret, size, &pos, name);
			else if (strcasecmp(name, key) == 0)
				found = v;
		}
	}
	if (!section || !key) {
		ret[pos] = 0;
		if (pos == 0 && size > 1)
			ret[1] = 0;
		free_lines(&l);
		return full ? size - 2 : pos;
	}
	if (found) {
		trim_copy(value, sizeof value, found, strlen(found));
		size_t n = strlen(value);
		if (n >= 2 && (value[0] == '"' || value[0] == '\'') && value[n - 1] == value[0]) {
			memmove(value, value + 1, n - 2);
			value[n - 2] = 0;
		}
	} else {
		trim_copy(value, sizeof value, def ? def : "", def ? strlen(def) : 0);
	}
	free_lines(&l);
	size_t n = strlen(value);
	if (n >= size)
		n = size - 1;
	memcpy(ret, value, n);
	ret[n] = 0;
	return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
	const char *path)
{
	lines_t l;
	char name[1024], keyname[1024], file[4096];
	int start = -1, end = -1, keyline = -1;
	if (!section || !path)
		return 0;
	read_lines(unix_path(path, file, sizeof file), &l);
	for (int i = 0; i < l.n; i++) {
		if (section_of(l.v[i], name, sizeof name)) {
			if (start >= 0 && end < 0)
				end = i;
			if (start < 0 && strcasecmp(name, section) == 0)
				start = i;
		} else if (start >= 0 && end < 0 && key && keyline < 0
				&& key_of(l.v[i], name, sizeof name) && strcasecmp(name, key) == 0) {
			keyline = i;
			strcpy(keyname, name);
		}
	}
	if (start >= 0 && end < 0)
		end = l.n;
	/* a new key goes after the last non-blank line of its section */
	int after = end;
	while (after > start + 1 && l.v[after - 1][strspn(l.v[after - 1], " \t")] == 0)
		after--;
	FILE *f = fopen(file, "wb");
	if (!f) {
		free_lines(&l);
		return 0;
	}
	for (int i = 0; i < l.n; i++) {
		if (i == start && !key) {
			i = end - 1;
			continue;
		}
		if (i == keyline) {
			if (val)
				fprintf(f, "%s=%s\r\n", keyname, val);
			continue;
		}
		if (start >= 0 && key && val && keyline < 0 && i == after)
			fprintf(f, "%s=%s\r\n", key, val);
		fprintf(f, "%s\r\n", l.v[i]);
	}
	if (start >= 0 && key && val && keyline < 0 && after == l.n)
		fprintf(f, "%s=%s\r\n", key, val);
	if (start < 0 && key && val)
		fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, val);
	free_lines(&l);
	return fclose(f) == 0;
}
