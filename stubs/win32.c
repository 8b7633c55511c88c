/*
 * Stand-in for the Windows calls that BrisaZo makes, for running it under Mono on Linux. It is
 * built into libkernel32.so, libshell32.so and libuser32.so, which Mono loads for the DllImport
 * names kernel32, shell32 and user32.
 *
 * WritePrivateProfileString writes the INI file for real. SHGetFileInfo hands back a blank
 * placeholder icon (a libgdiplus bitmap, Mono's form of an HICON) for a path that exists, and
 * DestroyIcon frees it.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

struct gdiplus_startup_input {
    unsigned version;
    void *debug_event_callback;
    int suppress_background_thread, suppress_external_codecs;
};

int GdiplusStartup(unsigned long *token, const struct gdiplus_startup_input *input, void *output);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipDisposeImage(void *image);

/* Backslashes in a Windows path are folder separators. */
static char *unix_path(const char *path)
{
    char *p = strdup(path);
    for (char *c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

/* Writes key=value under [section], adding the file and the section where they are missing and
   replacing the key's value where the key already stands in that section. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char *path = unix_path(file), *text = NULL, *line, *end;
    size_t size = 0, keylen = strlen(key), sectionlen = strlen(section);
    FILE *f = fopen(path, "rb");
    if (f) {
        fseek(f, 0, SEEK_END);
        size = ftell(f);
        rewind(f);
        text = malloc(size + 1);
        size = fread(text, 1, size, f);
        fclose(f);
    }
    text = realloc(text, size + 1);
    text[size] = '\0';

    /* Find the section, then the key's line in it, or the end of the section. */
    char *insert = NULL, *replace = NULL, *replace_end = NULL;
    int in_section = 0;
    for (line = text; *line; line = end) {
        end = strchr(line, '\n');
        end = end ? end + 1 : line + strlen(line);
        char *s = line;
        while (*s == ' ' || *s == '\t')
            s++;
        if (*s == '[') {
            if (in_section)
                break;
            in_section = strncasecmp(s + 1, section, sectionlen) == 0 && s[1 + sectionlen] == ']';
            if (in_section)
                insert = end;
        } else if (in_section) {
            char *eq = memchr(s, '=', end - s);
            if (eq) {
                char *k = eq;
                while (k > s && (k[-1] == ' ' || k[-1] == '\t'))
                    k--;
                if ((size_t)(k - s) == keylen && strncasecmp(s, key, keylen) == 0) {
                    replace = line;
                    replace_end = end;
                    break;
                }
            }
            if (*s != '\r' && *s != '\n' && *s != '\0')
                insert = end;
        }
    }

    f = fopen(path, "wb");
    free(path);
    if (!f) {
        free(text);
        return 0;
    }
    if (replace) {
        fwrite(text, 1, replace - text, f);
        fprintf(f, "%s=%s\r\n", key, value);
        fputs(replace_end, f);
    } else if (insert) {
        fwrite(text, 1, insert - text, f);
        if (insert > text && insert[-1] != '\n')
            fputs("\r\n", f);
        fprintf(f, "%s=%s\r\n", key, value);
        fputs(insert, f);
    } else {
        fputs(text, f);
        if (size > 0 && text[size - 1] != '\n')
            fputs("\r\n", f);
        fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
    }
    free(text);
    return fclose(f) == 0;
}

struct shfileinfo {
    void *hIcon; /* only the first field of SHFILEINFO is filled */
};

#define SHGFI_SMALLICON 0x1
#define SHGFI_ICON 0x100
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A
#define GDIPLUS_NOT_INITIALIZED 18

unsigned long SHGetFileInfo(const char *path, unsigned attributes, struct shfileinfo *info, unsigned size, unsigned flags)
{
    char *p = unix_path(path);
    int exists = access(p, F_OK) == 0;
    free(p);
    if (!exists)
        return 0;
    if (flags & SHGFI_ICON) {
        int side = (flags & SHGFI_SMALLICON) ? 16 : 32;
        int status = GdipCreateBitmapFromScan0(side, side, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &info->hIcon);
        if (status == GDIPLUS_NOT_INITIALIZED) {
            /* Mono starts GDI+ only when System.Drawing is first used, which may be later. */
            struct gdiplus_startup_input input = { 1, NULL, 0, 0 };
            unsigned long token;
            GdiplusStartup(&token, &input, NULL);
            status = GdipCreateBitmapFromScan0(side, side, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &info->hIcon);
        }
        if (status != 0)
            return 0;
    }
    return 1;
}

int DestroyIcon(void *icon)
{
    return GdipDisposeImage(icon) == 0;
}
