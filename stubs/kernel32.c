/*
 * Stand-in for the Windows kernel32.dll on Linux: only GetWindowsDirectory, which
 * NortaTra.CommonFunc calls. Built into libkernel32.so.
 * Linux has no Windows folder, so it returns 0, CommonFunc.GetWindowsDirectory()
 * gives "", and the disabled-folder store "\pss" lands on /pss under MONO_IOMAP=all.
 */
unsigned int GetWindowsDirectory(char *buffer, unsigned int length)
{
	return 0;
}
