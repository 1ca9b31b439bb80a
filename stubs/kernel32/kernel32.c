/* Stand-in for the Windows kernel32.dll under Mono: the one call the forms make,
   SetThreadExecutionState, which keeps the system and the display awake on Windows. There is no
   such power setting here, so it keeps the state it is given and returns the previous one. */
static unsigned int executionState = 0x80000000u; /* ES_CONTINUOUS */

unsigned int SetThreadExecutionState(unsigned int esFlags)
{
    unsigned int previousState = executionState;
    executionState = esFlags;
    return previousState;
}
