/*
 * Stand-in for the INI functions of the Windows kernel32 library, which INIDatei calls and which Mono
 * does not have on Linux: GetPrivateProfileString, WritePrivateProfileString and
 * GetPrivateProfileSectionNames, with the Windows rules. Sections and keys match without regard to case;
 * a missing key gives the default; writing creates the file and the section; a NULL value deletes the
 * key and a NULL key deletes the section. Built by the project file into libkernel32.so beside the exe.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

typedef struct { char **line; int count; } Ini;

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

static void ini_load(Ini *ini, const char *path)
{
    ini->line = NULL;
    ini->count = 0;
    FILE *f = fopen(path, "rb");
    if (!f) return;
    char buf[4096];
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = '\0';
        ini->line = realloc(ini->line, sizeof(char *) * (ini->count + 1));
        ini->line[ini->count++] = strdup(buf);
    }
    fclose(f);
}

static int ini_save(Ini *ini, const char *path)
{
    FILE *f = fopen(path, "wb");
    if (!f) return 0;
    for (int i = 0; i < ini->count; i++) fprintf(f, "%s\r\n", ini->line[i]);
    return fclose(f) == 0;
}

static void ini_free(Ini *ini)
{
    for (int i = 0; i < ini->count; i++) free(ini->line[i]);
    free(ini->line);
}

/* The section name of line i into name, or 0 when the line is no section header. */
static int section_of(Ini *ini, int i, char *name, size_t size)
{
    char copy[4096];
    snprintf(copy, sizeof copy, "%s", ini->line[i]);
    char *s = trim(copy);
    char *close = strchr(s, ']');
    if (s[0] != '[' || !close) return 0;
    *close = '\0';
    snprintf(name, size, "%s", trim(s + 1));
    return 1;
}

static int find_section(Ini *ini, const char *section)
{
    char name[4096];
    for (int i = 0; i < ini->count; i++)
        if (section_of(ini, i, name, sizeof name) && strcasecmp(name, section) == 0) return i;
    return -1;
}

/* The line of key inside the section that starts at line start, or -1; *end is the section's end. */
static int find_key(Ini *ini, int start, const char *key, int *end, char **value)
{
    char name[4096];
    int i;
    for (i = start + 1; i < ini->count && !section_of(ini, i, name, sizeof name); i++) {
        char *eq = strchr(ini->line[i], '=');
        if (!eq) continue;
        char copy[4096];
        snprintf(copy, sizeof copy, "%.*s", (int)(eq - ini->line[i]), ini->line[i]);
        if (strcasecmp(trim(copy), key) == 0) {
            if (value) *value = eq + 1;
            *end = i;
            return i;
        }
    }
    *end = i;
    return -1;
}

static void remove_lines(Ini *ini, int from, int to)
{
    for (int i = from; i < to; i++) free(ini->line[i]);
    memmove(ini->line + from, ini->line + to, sizeof(char *) * (ini->count - to));
    ini->count -= to - from;
}

static void insert_line(Ini *ini, int at, const char *text)
{
    ini->line = realloc(ini->line, sizeof(char *) * (ini->count + 1));
    memmove(ini->line + at + 1, ini->line + at, sizeof(char *) * (ini->count - at));
    ini->line[at] = strdup(text);
    ini->count++;
}

static int copy_out(char *buffer, unsigned size, const char *text)
{
    if (!buffer || size == 0) return 0;
    size_t n = strlen(text);
    if (n > size - 1) n = size - 1;
    memcpy(buffer, text, n);
    buffer[n] = '\0';
    return (int)n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, unsigned size, const char *path)
{
    Ini ini;
    ini_load(&ini, path);
    char result[4096];
    snprintf(result, sizeof result, "%s", def ? def : "");
    int start = find_section(&ini, section ? section : ""), end;
    char *value;
    if (start >= 0 && key && find_key(&ini, start, key, &end, &value) >= 0)
        snprintf(result, sizeof result, "%s", trim(value));
    ini_free(&ini);
    return copy_out(buffer, size, result);
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    if (!section) return 0;
    Ini ini;
    ini_load(&ini, path);
    int start = find_section(&ini, section), end, at = -1;
    if (start >= 0) at = key ? find_key(&ini, start, key, &end, NULL) : -1;
    char line[8192];
    if (!key) {
        if (start >= 0) {
            find_key(&ini, start, "", &end, NULL);
            remove_lines(&ini, start, end);
        }
    } else if (!value) {
        if (at >= 0) remove_lines(&ini, at, at + 1);
    } else {
        snprintf(line, sizeof line, "%s=%s", key, value);
        if (at >= 0) {
            free(ini.line[at]);
            ini.line[at] = strdup(line);
        } else {
            if (start < 0) {
                char header[4096];
                snprintf(header, sizeof header, "[%s]", section);
                insert_line(&ini, ini.count, header);
                start = ini.count - 1;
            }
            find_key(&ini, start, key, &end, NULL);
            while (end > start + 1 && ini.line[end - 1][strspn(ini.line[end - 1], " \t")] == '\0') end--;
            insert_line(&ini, end, line);
        }
    }
    int ok = ini_save(&ini, path);
    ini_free(&ini);
    return ok;
}

int GetPrivateProfileSectionNames(char *buffer, unsigned size, const char *path)
{
    if (!buffer || size < 2) return 0;
    Ini ini;
    ini_load(&ini, path);
    unsigned used = 0;
    char name[4096];
    for (int i = 0; i < ini.count; i++) {
        if (!section_of(&ini, i, name, sizeof name)) continue;
        size_t n = strlen(name);
        if (used + n + 2 > size) break;
        memcpy(buffer + used, name, n + 1);
        used += n + 1;
    }
    buffer[used] = '\0';
    ini_free(&ini);
    return (int)used;
}
