/* Stand-in for the hiraiea agent process: a native process named hiraiea.exe that only keeps
   running until it is ended, so that Core.AgentCheck sees an agent. */
#include <unistd.h>

int main(void)
{
    for (;;)
    {
        pause();
    }
}
