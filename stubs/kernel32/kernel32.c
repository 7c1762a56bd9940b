/* Stand-in for Windows' kernel32.dll: only the two calls that CCommandLine makes.
 * On Linux the program already writes to the terminal that started it, so attaching to
 * or allocating a console has nothing to do and both report success. */
int AttachConsole(int pid) { return 1; }
int AllocConsole(void) { return 1; }
