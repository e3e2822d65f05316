/*
 * Stand-in for the WebGL page's JavaScript function WebGLDownloadWord (the .jslib plugin that
 * WebGLDownLoadFile.cs reaches through [DllImport("__Internal")]): in the browser it takes the Word
 * report template and the report JSON and hands the file to the user as a download.
 * Here it does what the browser does with a download: it saves the bytes (report.docx) and the JSON
 * (report.json) into a "Downloads" folder, LABAPP_DOWNLOADS or ./Downloads, numbering the names
 * "report (1).docx"... when they exist. Built by stubs/Stubs.csproj into lib__Internal.so.
 *
 * C# side: static extern void WebGLDownloadWord(byte[] array, int size, string reportjson);
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>

static void make_dirs(const char *dir)
{
    char path[4096];
    snprintf(path, sizeof path, "%s", dir);
    for (char *p = path + 1; *p; p++) {
        if (*p == '/') {
            *p = '\0';
            mkdir(path, 0777);
            *p = '/';
        }
    }
    mkdir(path, 0777);
}

static int exists(const char *path)
{
    struct stat st;
    return stat(path, &st) == 0;
}

static int save(const char *path, const void *data, size_t size)
{
    FILE *f = fopen(path, "wb");
    if (!f) {
        fprintf(stderr, "WebGLDownloadWord: cannot write %s: %s\n", path, strerror(errno));
        return 0;
    }
    if (size > 0) fwrite(data, 1, size, f);
    fclose(f);
    return 1;
}

void WebGLDownloadWord(const unsigned char *array, int size, const char *reportjson)
{
    const char *dir = getenv("LABAPP_DOWNLOADS");
    if (!dir || !*dir) dir = "Downloads";
    make_dirs(dir);

    char docx[4096], json[4096];
    for (int n = 0;; n++) {
        if (n == 0) {
            snprintf(docx, sizeof docx, "%s/report.docx", dir);
            snprintf(json, sizeof json, "%s/report.json", dir);
        } else {
            snprintf(docx, sizeof docx, "%s/report (%d).docx", dir, n);
            snprintf(json, sizeof json, "%s/report (%d).json", dir, n);
        }
        if (!exists(docx) && !exists(json)) break;
    }

    if (save(docx, array, array && size > 0 ? (size_t)size : 0)) {
        printf("WebGLDownloadWord: saved %s (%d bytes)\n", docx, size);
        fflush(stdout);
    }
    if (reportjson) save(json, reportjson, strlen(reportjson));
}
