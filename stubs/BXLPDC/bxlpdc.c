/* Stand-in for BXLPDC.dll, the customer display's driver: each display's shown lines go to a text file,
 * $BXLPDC_OUT/<display name>.txt (default folder /tmp/customer-display), rewritten on every page. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <sys/stat.h>

static char display[256];
static FILE *page;

static const char *folder(void) {
    const char *dir = getenv("BXLPDC_OUT");
    return dir && *dir ? dir : "/tmp/customer-display";
}

/* UTF-16 from Mono's LPWStr marshalling to UTF-8. */
static void narrow(const uint16_t *w, char *out, size_t size) {
    size_t n = 0;
    for (; w && *w && n + 4 < size; w++) {
        uint16_t c = *w;
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = 0xC0 | (c >> 6); out[n++] = 0x80 | (c & 0x3F); }
        else { out[n++] = 0xE0 | (c >> 12); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
    }
    out[n] = 0;
}

int ConnectPrinter(const char *name) {
    snprintf(display, sizeof display, "%s", name ? name : "");
    mkdir(folder(), 0777);
    return display[0] != 0;
}

int ConnectPrinterW(const uint16_t *name) {
    char buf[256];
    narrow(name, buf, sizeof buf);
    return ConnectPrinter(buf);
}

void DisconnectPrinter(void) { display[0] = 0; }
int Start_Doc(const char *doc) { return display[0] != 0; }
int Start_DocW(const uint16_t *doc) { return display[0] != 0; }
void End_Doc(void) {}

int Start_Page(void) {
    char path[512];
    if (!display[0]) return 0;
    snprintf(path, sizeof path, "%s/%s.txt", folder(), display);
    page = fopen(path, "w");
    return page != NULL;
}

void End_Page(void) {
    if (page) fclose(page);
    page = NULL;
}

int PrintDeviceFont(int x, int y, const char *font, int size, const char *data) {
    if (!page) return 0;
    fprintf(page, "%s\n", data ? data : "");
    fflush(page);
    return 1;
}

int PrintDeviceFontW(int x, int y, const uint16_t *font, int size, const uint16_t *data) {
    char buf[4096];
    narrow(data, buf, sizeof buf);
    return PrintDeviceFont(x, y, NULL, size, buf);
}
