/*
 * Stand-in for the native library FLAXLibWrapper.dll, the maker's client of its licence and management
 * server, which cannot be had. Built with gcc into LETS-App's output folder as a shared object named
 * FLAXLibWrapper.dll. It has exactly the entry points that LETS-App/src/FLAXLibWrapper.cs imports.
 *
 * Licence part: always refuses (nothing makes it accept).
 * Management-server part: answers from UTF-8 text files (tab-separated fields) in the folder named by the
 * environment variable LETS_SERVER_DIR; with no such setting or file, a communication error (-3204).
 * This PC's part: checks on local font files; no program is started.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERR_COMMUNICATION (-3204)
#define ERR_LICENCE_REFUSED (-128)
#define ERR_NO_LICENCE (-38)
#define URL_SIZE 8192
#define LETS_URL_SIZE 1024
#define MAX_LINES 256
#define LINE_SIZE 4096

typedef struct { int64_t mTokenExpireInterval; unsigned char m_authToken[256]; } TOKEN;
typedef struct { int mLETS; int mLETS_ID; unsigned char mLicenseName[256]; unsigned char mAccountName[256]; } SLicenseInfo;
typedef struct { int mNo; int mLevel; int mYear; int mMonth; int mDay; unsigned char mInfo[256]; char mURL[256]; } SLETS_Notification;

typedef struct { int count; char line[MAX_LINES][LINE_SIZE]; } Answer;

/* Reads the server's answer file; 0 when LETS_SERVER_DIR is unset or the file is missing. */
static int readAnswer(const char *name, Answer *answer)
{
    const char *dir = getenv("LETS_SERVER_DIR");
    char path[LINE_SIZE];
    FILE *fp;
    if (dir == NULL || *dir == '\0') {
        return 0;
    }
    snprintf(path, sizeof(path), "%s/%s", dir, name);
    fp = fopen(path, "r");
    if (fp == NULL) {
        return 0;
    }
    answer->count = 0;
    while (answer->count < MAX_LINES && fgets(answer->line[answer->count], LINE_SIZE, fp) != NULL) {
        answer->line[answer->count][strcspn(answer->line[answer->count], "\r\n")] = '\0';
        answer->count++;
    }
    fclose(fp);
    return 1;
}

/* Splits a line in place at tabs; returns the number of fields. */
static int splitFields(char *line, char **fields, int max)
{
    int n = 0;
    fields[n++] = line;
    for (char *p = line; *p != '\0' && n < max; p++) {
        if (*p == '\t') {
            *p = '\0';
            fields[n++] = p + 1;
        }
    }
    return n;
}

static void appendField(char *buffer, size_t size, const char *text, int first)
{
    size_t used = strlen(buffer);
    snprintf(buffer + used, size - used, "%s%s", first ? "" : "\t", text);
}

/* UTF-16 (CharSet.Unicode) to UTF-8. */
static void toUtf8(const uint16_t *in, char *out, size_t size)
{
    size_t o = 0;
    for (; in != NULL && *in != 0 && o + 4 < size; in++) {
        uint32_t c = *in;
        if (c >= 0xD800 && c < 0xDC00 && in[1] >= 0xDC00 && in[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (*++in - 0xDC00);
        }
        if (c < 0x80) {
            out[o++] = (char)c;
        } else if (c < 0x800) {
            out[o++] = (char)(0xC0 | (c >> 6));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[o++] = (char)(0xE0 | (c >> 12));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[o++] = (char)(0xF0 | (c >> 18));
            out[o++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[o] = '\0';
}

/* ---- Licence part ---- */

int libExecFujin(void)
{
    /* status 3 (expired), LETS code 00, 00 days */
    return 30000;
}

int libExecRaiji4InstallByStealth(int *outLicenseError)
{
    *outLicenseError = 0;
    return ERR_LICENCE_REFUSED;
}

int libExecRaijin(int inApply, int inLETS, int *outLicenseError)
{
    (void)inLETS;
    *outLicenseError = 0;
    /* ActivateConfirmation (2): not active on this PC */
    return (inApply == 2) ? 0 : ERR_LICENCE_REFUSED;
}

int libGetLicenseInfo(int inLETS, SLicenseInfo *outLicenseeInfo)
{
    (void)inLETS;
    memset(outLicenseeInfo, 0, sizeof(*outLicenseeInfo));
    return ERR_NO_LICENCE;
}

int libGetGlyfPickLicense(TOKEN *ioToken)
{
    (void)ioToken;
    return 0;
}

/* ---- Management-server part ---- */

static int getSiteURL(int lineNo, char *outURL)
{
    static Answer answer;
    if (!readAnswer("site.txt", &answer) || answer.count <= lineNo) {
        return ERR_COMMUNICATION;
    }
    snprintf(outURL, LETS_URL_SIZE, "%s", answer.line[lineNo]);
    return 0;
}

int libGetLETSURL(TOKEN *ioToken, char *outURL)
{
    (void)ioToken;
    return getSiteURL(0, outURL);
}

int libGetLETSHelpURL(TOKEN *ioToken, char *outURL)
{
    (void)ioToken;
    return getSiteURL(1, outURL);
}

int libGetURL(TOKEN *ioToken, char *outURLs)
{
    static Answer answer;
    (void)ioToken;
    if (!readAnswer("urls.txt", &answer)) {
        return ERR_COMMUNICATION;
    }
    outURLs[0] = '\0';
    for (int i = 0; i < answer.count; i++) {
        appendField(outURLs, URL_SIZE, answer.line[i], i == 0);
    }
    return 0;
}

int libGetQuickMenuURL(TOKEN *ioToken, int quickMenuVersion, int fujinVersion, int raijinVersion, char *outURLs, int *outForced)
{
    static Answer answer;
    int myVersion[3] = { quickMenuVersion, fujinVersion, raijinVersion };
    (void)ioToken;
    if (!readAnswer("apps.txt", &answer)) {
        return ERR_COMMUNICATION;
    }
    outURLs[0] = '\0';
    *outForced = 0;
    for (int i = 0; i < 3; i++) {
        char *fields[3] = { "0", "", "0" };
        if (i < answer.count) {
            splitFields(answer.line[i], fields, 3);
        }
        int newer = atoi(fields[0]) > myVersion[i];
        appendField(outURLs, URL_SIZE, newer ? fields[1] : "", i == 0);
        if (newer && atoi(fields[2]) > *outForced) {
            *outForced = atoi(fields[2]);
        }
    }
    return 0;
}

int libGetURL2(TOKEN *ioToken, int inToolID, int inMyVersion, char *outURL, int *outForced)
{
    static Answer answer;
    (void)ioToken;
    if (!readAnswer("tools.txt", &answer)) {
        return ERR_COMMUNICATION;
    }
    outURL[0] = '\0';
    *outForced = 0;
    for (int i = 0; i < answer.count; i++) {
        char *fields[4] = { "", "0", "", "0" };
        splitFields(answer.line[i], fields, 4);
        if (atoi(fields[0]) == inToolID && atoi(fields[1]) > inMyVersion) {
            snprintf(outURL, URL_SIZE, "%s", fields[2]);
            *outForced = atoi(fields[3]);
        }
    }
    return 0;
}

static int compareNo(const void *a, const void *b)
{
    return ((const SLETS_Notification *)a)->mNo - ((const SLETS_Notification *)b)->mNo;
}

int libGetLETS_Notifications(TOKEN *ioToken, int inNo, int *out_nLETS_Notifications,
    SLETS_Notification *outNotification1, SLETS_Notification *outNotification2, SLETS_Notification *outNotification3,
    SLETS_Notification *outNotification4, SLETS_Notification *outNotification5)
{
    static Answer answer;
    static SLETS_Notification found[MAX_LINES];
    SLETS_Notification *out[5] = { outNotification1, outNotification2, outNotification3, outNotification4, outNotification5 };
    int count = 0;
    (void)ioToken;
    *out_nLETS_Notifications = 0;
    if (!readAnswer("notifications.txt", &answer)) {
        return ERR_COMMUNICATION;
    }
    for (int i = 0; i < answer.count; i++) {
        char *fields[5] = { "0", "0", "0/0/0", "", "" };
        if (splitFields(answer.line[i], fields, 5) < 5 || atoi(fields[0]) <= inNo) {
            continue;
        }
        SLETS_Notification *n = &found[count++];
        memset(n, 0, sizeof(*n));
        n->mNo = atoi(fields[0]);
        n->mLevel = atoi(fields[1]);
        sscanf(fields[2], "%d/%d/%d", &n->mYear, &n->mMonth, &n->mDay);
        snprintf((char *)n->mInfo, sizeof(n->mInfo), "%s", fields[3]);
        snprintf(n->mURL, sizeof(n->mURL), "%s", fields[4]);
    }
    qsort(found, count, sizeof(found[0]), compareNo);
    for (int i = 0; i < count && i < 5; i++) {
        *out[i] = found[i];
    }
    *out_nLETS_Notifications = count;
    return 0;
}

char *libGetFontVersionInfo(TOKEN *ioToken, int *outRet, int *outDatCount)
{
    static Answer answer;
    char *result = calloc(1, (size_t)MAX_LINES * LINE_SIZE);
    (void)ioToken;
    *outDatCount = 0;
    if (!readAnswer("fontversions.txt", &answer)) {
        *outRet = ERR_COMMUNICATION;
        return result;
    }
    for (int i = 0; i < answer.count; i++) {
        appendField(result, (size_t)MAX_LINES * LINE_SIZE, answer.line[i], i == 0);
    }
    *outDatCount = answer.count;
    *outRet = 0;
    return result;
}

int libGetSynchroFlag(TOKEN *ioToken)
{
    (void)ioToken;
    return 0;
}

int libGetInvisibleFlag(TOKEN *ioTOKEN, int inLETS)
{
    (void)ioTOKEN;
    (void)inLETS;
    return 0;
}

/* ---- This PC's part ---- */

int libCheckFontVersion(const uint16_t *inInvisFontFolder, const uint16_t *inFontCatPath, int inCount,
    const uint16_t **inFontName, const uint16_t **inVersion, int *ioInvalidFont)
{
    char folder[LINE_SIZE], name[LINE_SIZE], version[LINE_SIZE], path[LINE_SIZE * 2], line[LINE_SIZE];
    (void)inFontCatPath;
    toUtf8(inInvisFontFolder, folder, sizeof(folder));
    /* the folder arrives with a trailing backslash */
    size_t length = strlen(folder);
    if (length > 0 && folder[length - 1] == '\\') {
        folder[length - 1] = '\0';
    }
    for (int i = 0; i < inCount; i++) {
        toUtf8(inFontName[i], name, sizeof(name));
        toUtf8(inVersion[i], version, sizeof(version));
        snprintf(path, sizeof(path), "%s/%s", folder, name);
        ioInvalidFont[i] = 0;
        FILE *fp = fopen(path, "r");
        if (fp == NULL) {
            continue;
        }
        if (fgets(line, sizeof(line), fp) == NULL) {
            line[0] = '\0';
        }
        fclose(fp);
        line[strcspn(line, "\r\n")] = '\0';
        ioInvalidFont[i] = strcmp(line, version) != 0;
    }
    return 0;
}

int libCheckFixFonts(const uint16_t *inFontInfoPath, const uint16_t *inInvisFontInfoPath, const uint16_t *inInvisFontFolder,
    const uint16_t *inFontCatPath, int *outCheckedFont1)
{
    (void)inFontInfoPath; (void)inInvisFontInfoPath; (void)inInvisFontFolder; (void)inFontCatPath;
    *outCheckedFont1 = 0;
    return 0;
}

int libCheckSynchro(const uint16_t *inFontInfoPath, const uint16_t *inInvisFontInfoPath, const uint16_t *inInvisFontFolder,
    const uint16_t *inFontCatPath, int inLETS, int inInvisible, int *outCheckSynchro)
{
    (void)inFontInfoPath; (void)inInvisFontInfoPath; (void)inInvisFontFolder; (void)inFontCatPath; (void)inLETS; (void)inInvisible;
    *outCheckSynchro = 0;
    return 0;
}

int libSynchro(const uint16_t *inFontInfoPath, const uint16_t *inInvisFontInfoPath, const uint16_t *inInvisFontFolder,
    const uint16_t *inFontCatPath, int inLETS, int inInvisible)
{
    (void)inFontInfoPath; (void)inInvisFontInfoPath; (void)inInvisFontFolder; (void)inFontCatPath; (void)inLETS; (void)inInvisible;
    return 0;
}

void libOpenFontRes(const uint16_t *inInvisFontInfoPath, const uint16_t *inInvisFontFolder, int inAdd)
{
    (void)inInvisFontInfoPath; (void)inInvisFontFolder; (void)inAdd;
}

int libSetACL(const uint16_t *inFilePath)
{
    (void)inFilePath;
    return 0;
}

int libExecFontUninstaller(int inLETS, int inParam)
{
    (void)inLETS; (void)inParam;
    return 0;
}

int libExecNormalUser(const char *inPath)
{
    (void)inPath;
    /* 0: could not start as a normal user, so LETS-App starts the tool itself */
    return 0;
}
