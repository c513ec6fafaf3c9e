/* Stand-in for the VIGIL server process (vigil.exe): it only keeps running, so that
 * Vigil.RestartServer finds it by the name "vigil", kills it and starts it again. */
#include <unistd.h>

int main(void)
{
    for (;;)
        pause();
}
