/* Stand-in for the profiler's stub DLL, logging each request. */
#include <stdio.h>
#include <iconv.h>

static void record(const char *request, char *name)
{
    char text[4096] = "", *to = text;
    size_t size = 0, room = sizeof text - 1;
    iconv_t utf8 = iconv_open("UTF-8", "UTF-16LE");
    while (name && (name[size] || name[size + 1]))
        size += 2;
    iconv(utf8, &name, &size, &to, &room);
    iconv_close(utf8);
    FILE *log = fopen("svlDNMVStub.log", "a");
    fprintf(log, name ? "%s %s\n" : "%s\n", request, text);
    fclose(log);
}

void startDataCollection() { record("startDataCollection", 0); }
void stopDataCollection() { record("stopDataCollection", 0); }
#define NAMED(entry) void entry(char *name) { record(#entry, name); }
NAMED(makeSnapshot) NAMED(setWatermark) NAMED(makeSnapshotComparison)
