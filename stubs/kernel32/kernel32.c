/* Stand-in for Windows' kernel32.dll, for running under Mono on Linux: only GetVersionEx, the one
 * call that Intel.Deployment's OSInfo.GetCurrentOSInfo makes. It answers as a workstation. */
#include <stdint.h>

typedef struct
{
    int32_t dwOSVersionInfoSize;
    int32_t dwMajorVersion;
    int32_t dwMinorVersion;
    int32_t dwBuildNumber;
    int32_t dwPlatformId;
    char szCSDVersion[128];
    int16_t wServicePackMajor;
    int16_t wServicePackMinor;
    int16_t wSuiteMask;
    uint8_t wProductType;
    uint8_t wReserved;
} OSVERSIONINFOEX;

#define VER_NT_WORKSTATION 1

int32_t GetVersionEx(OSVERSIONINFOEX *osVersionInfo)
{
    /* Like the real call, a structure of another size than the one declared is refused. */
    if (osVersionInfo->dwOSVersionInfoSize != sizeof(OSVERSIONINFOEX))
    {
        return 0;
    }
    osVersionInfo->wSuiteMask = 0;
    osVersionInfo->wProductType = VER_NT_WORKSTATION;
    return 1;
}
