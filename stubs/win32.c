/* Stand-in for the Win32 user32/kernel32 functions that src/ imports (WinHelper, WinMessage,
   ComboBoxTree, NoImplement): Mono has no such DLLs. Window functions answer as a plain
   stand-in; Get/WritePrivateProfileString read and write the INI file for real. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <stdint.h>

int IsIconic(void *hWnd) { return 0; }
void *LoadCursor(void *hInstance, int name) { return (void *)(intptr_t)name; }
static void *current_cursor;
void *SetCursor(void *hCursor) { void *old = current_cursor; current_cursor = hCursor; return old; }
int SetFocus(void *hWnd) { return 0; }
int SetForegroundWindow(void *hWnd) { return 1; }
int ShowWindow(void *hWnd, int cmd) { return 1; }
void *GetSystemMenu(void *hWnd, int revert) { return (void *)1; }
int EnableMenuItem(void *hMenu, int id, int enable) { return 1; }
int GetSystemMetrics(int index) { return index == 2 || index == 3 ? 17 : 0; }
int SendMessageW(void *hWnd, int msg, int wParam, int lParam) { return 0; }
unsigned MapVirtualKey(unsigned code, unsigned map) { return code; }
void keybd_event(unsigned char vk, unsigned char scan, unsigned flags, unsigned extra) { }
unsigned GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (unsigned)(ts.tv_sec * 1000 + ts.tv_nsec / 1000000);
}

static FILE *open_ini(const char *path, const char *mode)
{
    char buf[4096];
    size_t i;
    strncpy(buf, path, sizeof buf - 1);
    buf[sizeof buf - 1] = 0;
    for (i = 0; buf[i]; i++) if (buf[i] == '\\') buf[i] = '/';
    return fopen(buf, mode);
}

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t') s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == '\n' || e[-1] == '\r' || e[-1] == ' ' || e[-1] == '\t')) *--e = 0;
    return s;
}

/* Returns 1 when line is "[section]", and sets *in accordingly. */
static int section_line(char *line, const char *section, int *in)
{
    char *t = trim(line), *e;
    if (*t != '[' || !(e = strchr(t, ']'))) return 0;
    *e = 0;
    *in = strcasecmp(t + 1, section) == 0;
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char line[4096];
    int in = 0;
    const char *val = def ? def : "";
    FILE *f = open_ini(path, "r");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            char copy[4096], *eq;
            strcpy(copy, line);
            if (section_line(copy, section, &in) || !in || !(eq = strchr(line, '='))) continue;
            *eq = 0;
            if (strcasecmp(trim(line), key) == 0) { val = trim(eq + 1); break; }
        }
    }
    if (size > 0) { strncpy(ret, val, size - 1); ret[size - 1] = 0; }
    if (f) fclose(f);
    return size > 0 ? (int)strlen(ret) : 0;
}

long long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char line[4096], *out;
    size_t len = 0, cap = 65536;
    int in = 0, done = 0;
    FILE *f = open_ini(path, "r");
    out = malloc(cap);
    out[0] = 0;
    if (f) {
        while (fgets(line, sizeof line, f)) {
            char copy[4096], *eq;
            int was_in = in;
            strcpy(copy, line);
            if (section_line(copy, section, &in)) {
                if (was_in && !done && key && val) { len += snprintf(out + len, cap - len, "%s=%s\n", key, val); done = 1; }
            } else if (in && key && (eq = strchr(line, '='))) {
                char name[4096];
                strncpy(name, line, eq - line);
                name[eq - line] = 0;
                if (strcasecmp(trim(name), key) == 0) {
                    if (!done && val) len += snprintf(out + len, cap - len, "%s=%s\n", key, val);
                    done = 1;
                    continue;
                }
            }
            len += snprintf(out + len, cap - len, "%s", line);
        }
        fclose(f);
    }
    if (!done && key && val) {
        if (!in) len += snprintf(out + len, cap - len, "[%s]\n", section);
        len += snprintf(out + len, cap - len, "%s=%s\n", key, val);
    }
    f = open_ini(path, "w");
    if (f) { fputs(out, f); fclose(f); }
    free(out);
    return f != NULL;
}
