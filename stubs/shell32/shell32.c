/*
 * Stand-in for the Windows system library shell32.dll, for running the program under Mono on
 * Linux, where there is none. It holds only SHGetSpecialFolderPath, and of that only the two
 * folders the program asks for:
 *   CSIDL_COMMON_APPDATA (35):   $CSIDL_COMMON_APPDATA if set and not empty, else $HOME/.local/share
 *   CSIDL_COMMON_DOCUMENTS (46): $CSIDL_COMMON_DOCUMENTS if set and not empty, else $HOME/Documents
 * Mono maps the DllImport name "shell32.dll" to libshell32.so next to the program.
 *
 * The path is written as a NUL-terminated multibyte (UTF-8) string into a buffer of at least
 * MAX_PATH (260) bytes: that is how Mono on Linux marshals a StringBuilder declared with
 * CharSet.Auto or CharSet.Ansi. With fCreate non-zero a missing folder is created, with its
 * parents. The result is non-zero on success; on failure (another folder, no home, path too long,
 * folder cannot be created) it is zero and the buffer holds an empty string.
 */
#include <errno.h>
#include <pwd.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <unistd.h>

#define MAX_PATH 260
#define CSIDL_COMMON_APPDATA 35
#define CSIDL_COMMON_DOCUMENTS 46
/* The CSIDL_FLAG_* bits ride in the high byte of the folder number. */
#define CSIDL_FOLDER_MASK 0x00FF

static const char *home_dir(void)
{
    const char *home = getenv("HOME");
    if (home != NULL && home[0] != '\0')
        return home;
    struct passwd *pw = getpwuid(getuid());
    return (pw != NULL && pw->pw_dir != NULL && pw->pw_dir[0] != '\0') ? pw->pw_dir : NULL;
}

/* mkdir -p: creates path and its missing parents. Returns 0 on success. */
static int make_dirs(const char *path)
{
    char buf[MAX_PATH];
    size_t len = strlen(path);
    if (len == 0 || len >= sizeof(buf))
        return -1;
    memcpy(buf, path, len + 1);
    for (char *p = buf + 1; *p != '\0'; p++) {
        if (*p != '/')
            continue;
        *p = '\0';
        if (mkdir(buf, 0777) != 0 && errno != EEXIST)
            return -1;
        *p = '/';
    }
    if (mkdir(buf, 0777) != 0 && errno != EEXIST)
        return -1;
    struct stat st;
    return (stat(buf, &st) == 0 && S_ISDIR(st.st_mode)) ? 0 : -1;
}

int SHGetSpecialFolderPath(void *hwndOwner, char *lpszPath, int nFolder, int fCreate)
{
    const char *setting;
    const char *below_home;
    char path[MAX_PATH];
    int n;

    (void)hwndOwner;
    if (lpszPath == NULL)
        return 0;
    lpszPath[0] = '\0';

    switch (nFolder & CSIDL_FOLDER_MASK) {
    case CSIDL_COMMON_APPDATA:
        setting = getenv("CSIDL_COMMON_APPDATA");
        below_home = ".local/share";
        break;
    case CSIDL_COMMON_DOCUMENTS:
        setting = getenv("CSIDL_COMMON_DOCUMENTS");
        below_home = "Documents";
        break;
    default:
        return 0;
    }

    if (setting != NULL && setting[0] != '\0') {
        n = snprintf(path, sizeof(path), "%s", setting);
    } else {
        const char *home = home_dir();
        if (home == NULL)
            return 0;
        n = snprintf(path, sizeof(path), "%s/%s", home, below_home);
    }
    if (n < 0 || (size_t)n >= sizeof(path))
        return 0;
    /* No trailing separator, as on Windows. */
    while (n > 1 && path[n - 1] == '/')
        path[--n] = '\0';

    if (fCreate && make_dirs(path) != 0)
        return 0;

    memcpy(lpszPath, path, (size_t)n + 1);
    return 1;
}
