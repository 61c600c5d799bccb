/*
 * Lists the automation run states: started, paused, stopped, or mid-tick.
 */
namespace calsaRa.Controller
{
    public enum AutomatationState
    {
        START,
        PAUSE,
        STOP,
        PERFORMING_TICK
    }
}
