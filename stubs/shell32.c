/*
 * Stand-in for the Windows shell32.dll on Linux: only SHGetFolderPath, which
 * NortaTra.CommonFunc calls to find the startup folders. Built into libshell32.so.
 * The startup folders are those of the freedesktop autostart layout.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CSIDL_STARTUP 7
#define CSIDL_COMMON_STARTUP 24

int SHGetFolderPath(void *hwndOwner, int nFolder, void *hToken, unsigned int dwFlags, char *pszPath)
{
	const char *base;
	char dirs[4096];

	if (nFolder == CSIDL_STARTUP) {
		base = getenv("XDG_CONFIG_HOME");
		if (base != NULL && base[0] != '\0') {
			snprintf(pszPath, 256, "%s/autostart", base);
		} else {
			base = getenv("HOME");
			snprintf(pszPath, 256, "%s/.config/autostart", base != NULL ? base : "");
		}
		return 0;
	}
	if (nFolder == CSIDL_COMMON_STARTUP) {
		base = getenv("XDG_CONFIG_DIRS");
		snprintf(dirs, sizeof(dirs), "%s", (base != NULL && base[0] != '\0') ? base : "/etc/xdg");
		dirs[strcspn(dirs, ":")] = '\0';
		snprintf(pszPath, 256, "%s/autostart", dirs);
		return 0;
	}
	return -1;
}
