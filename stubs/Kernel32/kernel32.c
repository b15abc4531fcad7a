/* Stand-in for Windows' Kernel32 SetConsoleCtrlHandler, built as libKernel32.so beside Fta.exe:
   SIGINT and SIGTERM call the handler with CTRL_C_EVENT (0) from a thread of its own. */
#include <pthread.h>
#include <signal.h>
#include <unistd.h>

typedef int (*ctrl_handler)(int);

static ctrl_handler handler;
static int signal_pipe[2];

static void on_signal(int sig)
{
    char c = (char)sig;
    write(signal_pipe[1], &c, 1);
}

static void *wait_for_signal(void *arg)
{
    char c;
    while (read(signal_pipe[0], &c, 1) != 1)
    {
    }
    handler(0);
    return 0;
}

int SetConsoleCtrlHandler(ctrl_handler h, int add)
{
    pthread_t thread;
    handler = h;
    pipe(signal_pipe);
    pthread_create(&thread, 0, wait_for_signal, 0);
    signal(SIGINT, on_signal);
    signal(SIGTERM, on_signal);
    return 1;
}
