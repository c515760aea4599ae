/*
 * Stand-in for kernel32's INI calls on Linux: GetPrivateProfileStringA/W, GetPrivateProfileSectionW
 * and WritePrivateProfileStringA, with Windows' behaviour for what TCoreAPI asks of them.
 * TCoreAPI.dll.config sends "kernel32" and "kernel32.dll" here under Mono.
 * Files are "[section]" and "key=value" lines in UTF-8; names match without regard to case.
 * The A entry points take bytes and a UTF-8 path, the W ones UTF-16 strings and buffers.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t wchar16;

/* A growing byte buffer. */
typedef struct
{
    char *data;
    size_t len;
    size_t cap;
} buffer;

static void append(buffer *b, const char *s, size_t n)
{
    if (b->len + n + 1 > b->cap)
    {
        b->cap = (b->len + n + 1) * 2;
        b->data = realloc(b->data, b->cap);
    }
    memcpy(b->data + b->len, s, n);
    b->len += n;
    b->data[b->len] = '\0';
}

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (f == NULL)
    {
        return NULL;
    }
    buffer b = { NULL, 0, 0 };
    char chunk[4096];
    size_t n;
    append(&b, "", 0);
    while ((n = fread(chunk, 1, sizeof chunk, f)) > 0)
    {
        append(&b, chunk, n);
    }
    fclose(f);
    return b.data;
}

/* Trims spaces, tabs and line ends from both sides, in place. */
static char *trim(char *s)
{
    char *end;
    while (*s == ' ' || *s == '\t' || *s == '\r')
    {
        s++;
    }
    end = s + strlen(s);
    while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r'))
    {
        *--end = '\0';
    }
    return s;
}

/*
 * Walks the lines of a file's text (which it splits in place). For each line it reports the
 * section the line belongs to, and for "[name]" lines the name, for "key=value" lines the key and
 * the value; other lines report neither.
 */
typedef struct
{
    char *next;
    char *line;
    char *section;
    char *header;
    char *key;
    char *value;
} line_walker;

static int next_line(line_walker *w)
{
    char *line, *eq;
    if (w->next == NULL || *w->next == '\0')
    {
        return 0;
    }
    line = w->next;
    w->next = strchr(line, '\n');
    if (w->next != NULL)
    {
        *w->next++ = '\0';
    }
    w->line = line = trim(line);
    w->header = w->key = w->value = NULL;
    if (line[0] == '[' && strchr(line, ']') != NULL)
    {
        *strchr(line, ']') = '\0';
        w->section = w->header = trim(line + 1);
    }
    else if (w->section != NULL && line[0] != ';' && (eq = strchr(line, '=')) != NULL)
    {
        *eq = '\0';
        w->key = trim(line);
        w->value = trim(eq + 1);
    }
    return 1;
}

/*
 * What a read returns in full, before it is fitted to the caller's buffer: a list of names
 * (section == NULL or key == NULL), the section's "key=value" lines (whole_section), or one value.
 * Returns 1 for a list, 0 for a value.
 */
static int read_profile(const char *section, const char *key, const char *def, int whole_section, const char *path, buffer *out)
{
    char *text = read_file(path);
    line_walker w = { text, NULL, NULL, NULL, NULL, NULL };
    int found = 0;
    while (next_line(&w))
    {
        if (section == NULL)
        {
            if (w.header != NULL)
            {
                append(out, w.header, strlen(w.header) + 1);
            }
        }
        else if (w.key != NULL && strcasecmp(w.section, section) == 0)
        {
            if (whole_section)
            {
                append(out, w.key, strlen(w.key));
                append(out, "=", 1);
                append(out, w.value, strlen(w.value) + 1);
            }
            else if (key == NULL)
            {
                append(out, w.key, strlen(w.key) + 1);
            }
            else if (!found && strcasecmp(w.key, key) == 0)
            {
                append(out, w.value, strlen(w.value));
                found = 1;
            }
        }
    }
    free(text);
    if (section == NULL || key == NULL || whole_section)
    {
        return 1;
    }
    if (!found && def != NULL)
    {
        append(out, def, strlen(def));
    }
    return 0;
}

/*
 * Fits a result of n units to a buffer of size units, as Windows does. A list keeps its closing
 * '\0' and returns its length without it, or size - 2 when cut; a value returns its length, or
 * size - 1 when cut.
 */
#define FIT(type)                                                       \
    static int fit_##type(const type *src, size_t n, int list, type *dst, size_t size) \
    {                                                                   \
        if (size == 0)                                                  \
        {                                                               \
            return 0;                                                   \
        }                                                               \
        if (list && size < 2)                                           \
        {                                                               \
            dst[0] = 0;                                                 \
            return 0;                                                   \
        }                                                               \
        if (list && n + 1 > size)                                       \
        {                                                               \
            memcpy(dst, src, (size - 2) * sizeof(type));                \
            dst[size - 2] = dst[size - 1] = 0;                          \
            return (int)size - 2;                                       \
        }                                                               \
        if (!list && n + 1 > size)                                      \
        {                                                               \
            n = size - 1;                                               \
        }                                                               \
        memcpy(dst, src, n * sizeof(type));                             \
        dst[n] = 0;                                                     \
        if (list && n == 0 && size > 1)                                 \
        {                                                               \
            dst[1] = 0;                                                 \
        }                                                               \
        return (int)n;                                                  \
    }
FIT(char)
FIT(wchar16)

/* UTF-16 to UTF-8; NULL stays NULL. The caller frees the result. */
static char *to_utf8(const wchar16 *s)
{
    buffer b = { NULL, 0, 0 };
    if (s == NULL)
    {
        return NULL;
    }
    append(&b, "", 0);
    for (; *s != 0; s++)
    {
        uint32_t c = *s;
        char u[4];
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        }
        if (c < 0x80)
        {
            u[0] = (char)c;
            append(&b, u, 1);
        }
        else if (c < 0x800)
        {
            u[0] = (char)(0xC0 | c >> 6);
            u[1] = (char)(0x80 | (c & 0x3F));
            append(&b, u, 2);
        }
        else if (c < 0x10000)
        {
            u[0] = (char)(0xE0 | c >> 12);
            u[1] = (char)(0x80 | (c >> 6 & 0x3F));
            u[2] = (char)(0x80 | (c & 0x3F));
            append(&b, u, 3);
        }
        else
        {
            u[0] = (char)(0xF0 | c >> 18);
            u[1] = (char)(0x80 | (c >> 12 & 0x3F));
            u[2] = (char)(0x80 | (c >> 6 & 0x3F));
            u[3] = (char)(0x80 | (c & 0x3F));
            append(&b, u, 4);
        }
    }
    return b.data;
}

/* UTF-8 (n bytes, '\0's kept) to UTF-16; returns the number of units written to out. */
static size_t to_utf16(const char *s, size_t n, wchar16 *out)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t i = 0, units = 0;
    while (i < n)
    {
        uint32_t c = p[i];
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra > 0)
        {
            c &= 0x3F >> extra;
        }
        for (i++; extra > 0 && i < n; extra--, i++)
        {
            c = c << 6 | (p[i] & 0x3F);
        }
        if (c >= 0x10000)
        {
            c -= 0x10000;
            out[units++] = (wchar16)(0xD800 + (c >> 10));
            c = 0xDC00 + (c & 0x3FF);
        }
        out[units++] = (wchar16)c;
    }
    return units;
}

static int read_profile_w(const wchar16 *section, const wchar16 *key, const wchar16 *def, int whole_section, wchar16 *dst, uint32_t size, const wchar16 *path)
{
    char *s = to_utf8(section), *k = to_utf8(key), *d = to_utf8(def), *p = to_utf8(path);
    buffer out = { NULL, 0, 0 };
    wchar16 *units;
    size_t n;
    int list, count;
    append(&out, "", 0);
    list = read_profile(s, k, d, whole_section, p, &out);
    units = malloc((out.len + 1) * sizeof(wchar16));
    n = to_utf16(out.data, out.len, units);
    count = fit_wchar16(units, n, list, dst, size);
    free(units);
    free(out.data);
    free(s);
    free(k);
    free(d);
    free(p);
    return count;
}

int GetPrivateProfileStringA(const char *section, const char *key, const char *def, char *dst, uint32_t size, const char *path)
{
    buffer out = { NULL, 0, 0 };
    int list, count;
    append(&out, "", 0);
    list = read_profile(section, key, def, 0, path, &out);
    count = fit_char(out.data, out.len, list, dst, size);
    free(out.data);
    return count;
}

int GetPrivateProfileStringW(const wchar16 *section, const wchar16 *key, const wchar16 *def, wchar16 *dst, uint32_t size, const wchar16 *path)
{
    return read_profile_w(section, key, def, 0, dst, size, path);
}

int GetPrivateProfileSectionW(const wchar16 *section, wchar16 *dst, uint32_t size, const wchar16 *path)
{
    return read_profile_w(section, NULL, NULL, 1, dst, size, path);
}

static void append_pair(buffer *out, const char *key, const char *value)
{
    append(out, key, strlen(key));
    append(out, "=", 1);
    append(out, value, strlen(value));
    append(out, "\n", 1);
}

/* Sets key=value in section, creating the file, the section or the key, or replacing the value. */
int WritePrivateProfileStringA(const char *section, const char *key, const char *value, const char *path)
{
    char *text;
    line_walker w = { NULL, NULL, NULL, NULL, NULL, NULL };
    buffer out = { NULL, 0, 0 };
    int in_section = 0, done = 0;
    FILE *f;
    if (section == NULL || key == NULL || value == NULL)
    {
        return 0;
    }
    w.next = text = read_file(path);
    append(&out, "", 0);
    while (next_line(&w))
    {
        if (w.header != NULL)
        {
            if (in_section && !done)
            {
                append_pair(&out, key, value);
                done = 1;
            }
            in_section = strcasecmp(w.header, section) == 0;
            append(&out, "[", 1);
            append(&out, w.header, strlen(w.header));
            append(&out, "]\n", 2);
        }
        else if (w.key == NULL)
        {
            append(&out, w.line, strlen(w.line));
            append(&out, "\n", 1);
        }
        else if (in_section && strcasecmp(w.key, key) == 0)
        {
            if (!done)
            {
                append_pair(&out, w.key, value);
                done = 1;
            }
        }
        else
        {
            append_pair(&out, w.key, w.value);
        }
    }
    if (!done)
    {
        if (!in_section)
        {
            append(&out, "[", 1);
            append(&out, section, strlen(section));
            append(&out, "]\n", 2);
        }
        append_pair(&out, key, value);
    }
    free(text);
    f = fopen(path, "wb");
    if (f == NULL)
    {
        free(out.data);
        return 0;
    }
    fwrite(out.data, 1, out.len, f);
    fclose(f);
    free(out.data);
    return 1;
}
